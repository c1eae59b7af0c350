/*
 * Holds database column names as string constants grouped by table in nested static classes, so
 * query code refers to a column without retyping the literal.
 */
namespace Common.Objetos
{
    /// <summary>
    /// Nombres de las columnas de las tablas de la base de datos
    /// </summary>
    public static class Columnas
    {
        /// <summary>
        /// Each constant's value equals its own name; the table links idProducto and idProveedor,
        /// with idSucursal and creation and modification audit columns.
        /// </summary>
        public static class PROVEEDOR_PRODUCTO
        {
            public const string idProveedorProducto = "idProveedorProducto";
            public const string idProducto = "idProducto";
            public const string idProveedor = "idProveedor";
            public const string usuarioCreacion = "usuarioCreacion";
            public const string fechaCreacion = "fechaCreacion";
            public const string usuarioModificacion = "usuarioModificacion";
            public const string fechaModificacion = "fechaModificacion";
            public const string idSucursal = "idSucursal";
        }
    }
}
