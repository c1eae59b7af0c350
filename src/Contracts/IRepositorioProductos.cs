using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using Common.Views;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio de los productos
    /// </summary>
    public interface IRepositorioProductos : IRepositorioGenerico<Producto>
    {
        /// <summary>
        /// Cargar el catalogo de los productos
        /// </summary>
        /// <param name="esCombo">Identifica si el catalogo es para un control combo</param>
        IEnumerable<CatalogoProducto> catalogo(bool esCombo);

        /// <summary>
        /// Buscar el producto y llenar la vista
        /// </summary>
        /// <param name="codigoBarra"> Codigo de busqueda del producto </param>
        /// <param name="tipoConexion">Conexion donde realiza la busqueda</param>
        ProductoVenta productoVenta(string codigoBarra, TipoConexion tipoConexion);

        /// <summary>
        /// Carga los datos de un producto por medio de su identificador
        /// </summary>
        /// <param name="idProducto">Identificador del producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <param name="idSucursalOrigen">Sucursal base para la existencia de los productos</param>
        /// <returns>'Null' si el producto no fue encontrado; De lo contrario regresa los datos del producto</returns>
        Producto productoPorId(long idProducto, TipoConexion tipoConexion, long idSucursalOrigen);

        /// <summary>
        /// Actualiza los datos del producto sucursal
        /// </summary>
        /// <param name="productoSucursal">Objeto de que contiene los datos del producto sucursal</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se actualizo el producto sucursal; de lo contrario regresa el identificador del producto sucursal</returns>
        long actualizarProductoSucursal(ProductoSucursal productoSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda los datos del producto sucursal
        /// </summary>
        /// <param name="productoSucursal">Objeto de que contiene los datos del producto sucursal</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se guardo el producto sucursal; de lo contrario regresa el identificador del producto sucursal</returns>
        long guardarProductoSucursal(ProductoSucursal productoSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza los precios de los productos
        /// </summary>
        /// <param name="idProducto">Identificador del producto</param>
        /// <param name="precioVenta">Nuevo precio de venta del producto</param>
        /// <param name="precioCompra">Nuevo precio de compra del producto</param>
        /// <param name="fechaModificacion">Fecha en la que modifico el producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        void actualizarPrecioProducto(long idProducto, double precioVenta, double precioCompra, System.DateTime fechaModificacion, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza los precios de los productos
        /// </summary>
        /// <param name="idProducto">Identificador del producto</param>
        /// <param name="precioCompra">Nuevo precio de compra del producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        void actualizarPrecioCompraProducto(long idProducto, double precioCompra, TipoConexion tipoConexion);

        /// <summary>
        /// Buscar el producto por su codigo si hay un registro lo regresa y no se puede utilizar ese codigo
        /// </summary>
        /// <param name="codigoInternoBarra">Codigo del producto</param>
        /// <param name="validarCodigoInterno">Determina si de debe validar::: El codigo interno de los productos debe ser unicos por cada empresa!</param>
        /// <param name="tipoConexion">Conexion donde realiza la busqueda</param>
        bool buscarProductoCodigo(string codigoInternoBarra, bool validarCodigoInterno, TipoConexion tipoConexion);

        /// <summary>
        /// Stores the unit as an int and the fiscal code as a string for one product. Returns an
        /// int, not the long identifiers returned by the product sucursal writes above.
        /// </summary>
        int actualizarProductoContpaqi(long idProducto, int idUnidad, string codigoFiscal, TipoConexion tipoConexion);

        /// <summary>
        /// Busca productos que no se encuentran en el rango de precios, para mandarlo en el correo electrónico
        /// </summary>
        /// <param name="idProductos">Lista de productos</param>
        /// <param name="tipoConexion">Conexión a la base de datos</param>
        /// <returns>Lista de productos</returns>
        List<CatalogoProducto> validacionPrecios(List<string> idProductos, TipoConexion tipoConexion);

        /// <summary>
        /// Comments are read per product on the chosen connection, the same connection parameter
        /// used by the save and delete members below.
        /// </summary>
        List<ComentarioProducto> comentariosProducto(long idProducto, TipoConexion tipoConexion);

        /// <summary>
        /// Returns a long, the same type that eliminarComentarioProducto takes as
        /// idComentarioProducto.
        /// </summary>
        long guardarComentarioProducto(ComentarioProducto comentarioProducto, TipoConexion tipoConexion);

        /// <summary>
        /// Deletes by comment id alone, so the product is not part of the key. The int result is
        /// the only feedback the caller gets.
        /// </summary>
        int eliminarComentarioProducto(long idComentarioProducto, TipoConexion tipoConexion);

        /// <summary>
        /// Returns void, so the caller gets no count or id back to confirm the weight change.
        /// </summary>
        void actualizarPesoProducto(long idProducto, double peso, TipoConexion tipoConexion);
        /// <summary>
        /// Common.Objetos is not imported in this file, so the type name is fully qualified. Adding
        /// that using would allow the short name.
        /// </summary>
        List<Common.Objetos.EntregaPendiente> entregasPendientes(long idProducto, TipoConexion tipoConexion);
    }
}
