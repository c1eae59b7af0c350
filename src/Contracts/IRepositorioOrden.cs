using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Métodos de la clase repositorio de ordenes
    /// </summary>
    public interface IRepositorioOrden : IRepositorioGenerico<Orden>
    {
        /// <summary>
        /// Genera la orden
        /// </summary>
        /// <param name="orden">Información de la orden</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>0: Fallido; otro valor: Exitoso</returns>
        OrdenDTO guardar(Orden orden, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene el número generado en la orden
        /// </summary>
        /// <param name="ordenDTO">Información de la orden</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>Número de la orden</returns>
        Orden buscar(OrdenDTO ordenDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Cancela/descontinua la orden
        /// </summary>
        /// <param name="orden">Información de la orden a cancelar</param>
        /// <returns>Número de la orden</returns>
        long cancelarDescontinuar(Orden orden);

        /// <summary>
        /// Genera el surtido
        /// </summary>
        /// <param name="orden">Todo la orden en realidad se usa el surtido</param>
        /// <param name="tipoConexion">Tipo de conexión</param>
        /// <returns>Número de la nota concentradora!!!</returns>
        long surtirOrden(Orden orden, TipoConexion tipoConexion);

        /// <summary>
        /// Haga lo que haga el surtido segun los detalles mandados
        /// </summary>
        /// <param name="orden">Toda la orden para meter los productos!</param>
        /// <returns>Número de la nota concentradora (Número de la orden? c:)</returns>
        long surtirProductosOrden(Orden orden, TipoConexion tipoConexion);

        /// <summary>
        /// Returns int, unlike the long returned by surtirOrden and surtirProductosOrden. An int
        /// result widens to long implicitly, but going the other way needs a cast.
        /// </summary>
        int quitarSurtido(Orden orden, TipoConexion tipoConexion);

        /// <summary>
        /// One product inside one order is targeted, so idOrden and idProducto are both needed to
        /// locate it. The new price travels as a double.
        /// </summary>
        int actualizarPrecioNegociado(long idOrden, long idProducto, double precioCompraOrden, TipoConexion tipoConexion);

        /// <summary>
        /// Takes no TipoConexion, so the implementation alone picks the database and callers cannot
        /// send this check to branch or central. The order is matched by idOrden together with
        /// idSucursal.
        /// </summary>
        bool validarOrdenInternet(long idOrden, long idSucursal);

        /// <summary>
        /// Also has no TipoConexion parameter, so results depend only on idSucursal and on whatever
        /// connection the implementation uses.
        /// </summary>
        List<SolicitaOrden> listaOrdenSolicita(long idSucursal);
    }
}
