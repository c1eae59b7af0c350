/*
 * Mirrors the Traspaso repository for TraspasoUniforme. Saving returns the same TraspasoDTO type,
 * and trips are tracked as FlujoTraspasoUniforme records keyed by transfer id and numeroViaje.
 * Those records are registered, read, updated, replicated, rolled back and listed. Printing
 * differs from the Traspaso version, as noted below.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioTraspasoUniforme : IRepositorioGenerico<TraspasoUniforme>
    {
        TraspasoDTO guardar(TraspasoUniforme traspaso, TipoConexion tipoConexion);

        TraspasoUniforme buscar(TraspasoDTO traspasoDTO, TipoConexion tipoConexion);

        int generarTraspaso(long idTraspaso);

        /// <summary>
        /// Unlike the Traspaso version, this takes an EstatusVentas status and no numeroViaje, so
        /// printing is not tied to a trip.
        /// </summary>
        void actualizarNumeroImpresion(long idTraspaso, string impresora, EstatusVentas estatusTraspaso);

        long cancelar(TraspasoUniforme traspaso);

        int validarOrden(long numeroOrden, long idSucursalDestino);

        int asignarChofer(TraspasoUniforme traspaso, TipoConexion tipoConexion);

        FlujoTraspasoUniforme obtenerFlujoTraspaso(long idTraspaso, int numeroViaje, TipoConexion tipoConexion);

        FlujoTraspasoUniforme registrarFlujo(TraspasoUniforme traspaso, TipoConexion tipoConexion);

        FlujoTraspasoUniforme updateFlujoTraspaso(FlujoTraspasoUniforme flujoTraspaso, TipoConexion tipoConexion);

        int numeroViajesActual(long idTraspaso, TipoConexion tipoConexion);

        FlujoTraspasoUniforme replicarFlujo(FlujoTraspasoUniforme flujoTraspaso, bool esFaltante, TipoConexion tipoConexion);

        /// <summary>
        /// Rollback still uses FlujoPedido, the same status type as the Traspaso repository, even
        /// though printing here takes EstatusVentas.
        /// </summary>
        int regresarFlujoTraspasos(long idTraspaso, FlujoPedido estatus, int numeroViaje, TipoConexion tipoConexion);

        List<FlujoTraspasoUniforme> obtenerFlujosTraspaso(long idTraspaso, TipoConexion tipoConexion);
    }
}
