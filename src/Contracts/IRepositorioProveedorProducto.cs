using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones de la clase repositorio del proveedor del producto
    /// </summary>
    public interface IRepositorioProveedorProducto : IRepositorioGenerico<ProveedorProducto>
    {
        /// <summary>
        /// esCombo is the same flag the catalogo methods take. Results are scoped by product and by
        /// branch on the chosen connection.
        /// </summary>
        IEnumerable<CatalogoProveedor> proveedoresProducto(long idProducto, bool esCombo, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que valida si el proveedor ya esta agregado a un producto
        /// </summary>
        /// <param name="idProductoProveedor">Identificador del registro del proveedor producto</param>
        /// <param name="idProveedor">Identificador del proveedor</param>
        /// <param name="idProducto">Identificador del producto</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        long validarProveedorExistente(long idProductoProveedor, long idProveedor, long idProducto, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Carga los datos de un proveedor_producto por medio de su identificador
        /// </summary>
        /// <param name="idProveedorProducto">Identificador del proveedor_producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si el proveedor_producto no fue encontrado; De lo contrario regresa los datos del proveedor_producto</returns>
        ProveedorProducto proveedorProductoPorId(long idProveedorProducto, TipoConexion tipoConexion);
    }
}
