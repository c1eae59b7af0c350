/*
 * Declares the warehouse-adjustment repository on top of the generic one. It has one
 * guardarMovimientos member per source document (ticket, remision, traspaso, orden, devolucion,
 * vale, consumo, produccion and others). Each takes that document or its lines and, in most cases,
 * the TipoConexion to run on, and returns an int.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioAjustesAlmacen : IRepositorioGenerico<AjustesAlmacen>
    {
        /// <summary>
        /// Unlike most members, this one and guardarMovimientosUsoInterno take no TipoConexion, so
        /// the connection is left to the implementation.
        /// </summary>
        int guardarMovimientosTicket(TicketDTO ticketDTO, IEnumerable<ProductoTicket> productosTicket);
        /// <summary>
        /// vieneDeModificacion defaults to false, so callers that omit it get the plain case. The
        /// NoEntregado variant below has the same flag but takes ProductoEnvio lines instead of
        /// ProductoRemision.
        /// </summary>
        int guardarMovimientosRemision(RemisionDTO remisionDTO, IEnumerable<ProductoRemision> productoRemision, TipoConexion tipoConexion, bool vieneDeModificacion = false);
        int guardarMovimientosRemisionNoEntregado(RemisionDTO remisionDTO, IEnumerable<ProductoEnvio> productoEnvio, TipoConexion tipoConexion, bool vieneDeModificacion = false);
        int guardarMovimientosFrente(Envio envio, TipoEnvio tipoEnvio, TipoConexion tipoConexion);
        int guardarMovimientosTraspaso(TraspasoDTO traspasoDTO, IEnumerable<ProductoTraspaso> productoTraspaso, TipoConexion tipoConexion);
        int guardarMovimientosTraspasoUniforme(TraspasoDTO traspasoDTO, IEnumerable<UniformeTraspaso> productosTraspaso, TipoConexion tipoConexion);
        int guardarMovimientosOrdenSurtida(Orden orden, TipoConexion tipoConexion);
        int guardarMovimientosOrdenSurtidaUniforme(Orden orden, TipoConexion tipoConexion);
        int guardarMovimientosDevolucion(Devolucion devolucion, TipoConexion tipoConexion);
        int guardarMovimientosAjustesAlmacen(AjustesAlmacen ajustesAlmacen, TipoConexion tipoConexion);
        int guardarMovimientosUsoInterno(UsoInterno usoInterno);
        int guardarMovimientosMaterialDaniado(MaterialDaniado materialDaniado, TipoConexion tipoConexion);
        int guardarMovimientosAdquisicion(AdquisicionEmpleado adquisicionEmpleado, TipoConexion tipoConexion);
        int guardarMovimientosVale(Vale vale, TipoConexion tipoConexion);
        int guardarMovimientosConsumo(Consumo consumo, TipoConexion tipoConexion);
        int guardarMovimientosProduccion(Produccion produccion, TipoConexion tipoConexion);
        /// <summary>
        /// Takes an already prepared list of MovimientoContrarioDTO rather than a source document.
        /// </summary>
        int guardarMovimientosContrarios(List<MovimientoContrarioDTO> movimientosContrarios, TipoConexion tipoConexion);
        /// <summary>
        /// These are the quitar-surtido counterparts of guardarMovimientosOrdenSurtida and its
        /// Uniforme variant, and they take the same Orden.
        /// </summary>
        int guardarMovimientosOrdenQuitarSurtido(Orden orden, TipoConexion tipoConexion);
        int guardarMovimientosOrdenQuitarSurtidoUniforme(Orden orden, TipoConexion tipoConexion);
        /// <summary>
        /// validarAjusteMovimiento only answers yes or no, while insertarAjusteMovimiento hands
        /// back an AjusteAlmacenElemento instead of a count.
        /// </summary>
        bool validarAjusteMovimiento(AjusteAlmacenElemento ajusteAlmacenElemento);
        AjusteAlmacenElemento insertarAjusteMovimiento(AjusteAlmacenElemento ajusteAlmacenElemento);
    }
}
