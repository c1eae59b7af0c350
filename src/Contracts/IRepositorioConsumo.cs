/*
 * Declares data access for Consumo records and for the MovimientoConsumo and ProductoConsumo rows
 * tied to them by idConsumo. A Consumo is found by id or by int consecutivo. Movements are written
 * singly, returning a long, or in bulk from a whole Consumo, returning a bool.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioConsumo : IRepositorioGenerico<Consumo>
    {
        /// <summary>
        /// Filters by idEmpleado, idSucursal and a Nomina, with mostrarTerminados as a switch and
        /// the caller's UsuarioConcepto list as a further filter.
        /// </summary>
        List<Consumo> listadoConsumos(long idEmpleado, long idSucursal, Nomina nomina, bool mostrarTerminados, List<UsuarioConcepto> conceptos, TipoConexion tipoConexion);
        Consumo consumoPorId(long idConsumo, TipoConexion tipoConexion);
        bool procesarMovimiento(MovimientoConsumo movimientoConsumo, TipoConexion tipoConexion);
        MovimientoConsumo obtenerMovimientosPorIds(long idConsumo, long idMovimientoConsumo, TipoConexion tipoConexion);
        long guardarMovimiento(MovimientoConsumo movimientoConsumo, TipoConexion tipoConexion);
        /// <summary>
        /// Productos are read per idConsumo and narrowed by a string codigoConcepto.
        /// </summary>
        List<ProductoConsumo> productosConsumo(long idConsumo, string codigoConcepto, TipoConexion tipoConexion);
        void guardarProductosConsumo(Consumo consumo, TipoConexion tipoConexion);
        bool guardarMovimientos(Consumo consumo, TipoConexion tipoConexion);
        bool eliminarMovimientos(long idConsumo, TipoConexion tipoConexion);
        Consumo consumoPorConsecutivo(int consecutivo, TipoConexion tipoConexion);
        /// <summary>
        /// Works on a batch of idConsumo values plus a usuario string, and takes no TipoConexion,
        /// unlike the other members declared here.
        /// </summary>
        bool terminarConsumos(List<long> idsConsumoTerminar, string usuarioTerminado);
        /// <summary>
        /// Removes by idConsumo but only for one EstatusMovimientoPrestamoAhorro, while
        /// eliminarMovimientos takes no estatus.
        /// </summary>
        bool eliminarMovimientosporEstatus(long idConsumo, EstatusMovimientoPrestamoAhorro estatus, TipoConexion tipoConexion);
        long actualizarMovimiento(MovimientoConsumo movimientoConsumo, TipoConexion tipoConexion);
    }
}
