using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio del proveedor
    /// </summary>
    public interface IRepositorioProveedor : IRepositorioGenerico<Proveedor>
    {
        /// <summary>
        /// Cargar el catalogo de proveedor
        /// </summary>
        /// <param name="esCombo">Identifica si el catalogo es para un control combo</param>
        IEnumerable<CatalogoProveedor> catalogo(bool esCombo);

        /// <summary>
        /// Carga los datos de un proveedor por su id
        /// </summary>
        /// <param name="idProveedor">Identificador del producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si el proveedor del producto no fue encontrado; De lo contrario regresa los datos del proveedor</returns>
        Proveedor proveedorPorId(long idProveedor, TipoConexion tipoConexion);

        /// <summary>
        /// Carga los productos de un proveedor
        /// </summary>
        /// <param name="idProveedor">Identificador del proveedor</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="regresaTabla">Determina si los productos se regresan en una tabla</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        object productosProveedor(long idProveedor, long idSucursal, bool regresaTabla, TipoConexion tipoConexion);

        /// <summary>
        /// Exportar el catalogo de los proveedores
        /// </summary>
        DataTable exportarCatalogo();
    }
}
