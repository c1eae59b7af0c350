/*
 * Builds the SQL text for supplier queries as StringBuilder values, using MySQL functions such as
 * ifnull and concat_ws, and leaves @-named parameters for the caller to bind. The supplier list
 * changes both its columns and its filter on a single flag. The update writes every editable
 * supplier column by id. The product query lists one supplier's products in one branch, together
 * with that branch's stock.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaProveedor
    {
        /// <summary>
        /// Proveedores con su nombre (persona); para exportar van todos con todos sus datos, para el catálogo solo los activos
        /// </summary>
        public StringBuilder listaProveedor(bool esExportacion)
        {
            // The flag fills two placeholders: {0} adds the export-only columns and {3} removes
            // the active-only filter, so an export also returns inactive suppliers. concat_ws
            // skips null name parts, and the left join keeps suppliers that have no person row.
            return new StringBuilder(string.Format("select A.idProveedor, concat_ws(' ', B.nombre, B.apellidoPaterno, B.apellidoMaterno) as proveedor, A.telefono, A.contacto, A.condicion, " +
                "A.correo, A.idPersona, A.areaProveedor, A.modoContacto{0} from {1} A left join {2} B on (A.idPersona=B.idPersona){3} order by proveedor",
                esExportacion ? ", A.telefono2, A.observaciones, A.fax, A.contactoCompra, A.contactoPago, A.metodoEnvio, A.diasEntrega, A.metodoSurtido, A.formaPago, A.estatus" : "",
                Tablas.PROVEEDOR, Tablas.PERSONA, esExportacion ? "" : " where A.estatus=1"));
        }

        public StringBuilder actualizarProveedor()
        {
            // Every listed column is overwritten, so the caller must bind all parameters,
            // including estatus and the modification user and date; a value that should not change
            // has to be passed back as it is stored.
            return new StringBuilder(string.Format("update {0} set idPersona=@idPersona, telefono=@telefono, telefono2=@telefono2, observaciones=@observaciones, contacto=@contacto, fax=@fax, " +
                "condicion=@condicion, correo=@correo, contactoCompra=@contactoCompra, contactoPago=@contactoPago, metodoEnvio=@metodoEnvio, estatus=@estatus, fechaModificacion=@fechaModificacion, " +
                "usuarioModificacion=@usuarioModificacion, diasEntrega=@diasEntrega, areaProveedor=@areaProveedor, modoContacto=@modoContacto, metodoSurtido=@metodoSurtido, formaPago=@formaPago " +
                "where idProveedor=@idProveedor", Tablas.PROVEEDOR));
        }

        /// <summary>
        /// Productos de @idProveedor en la sucursal @idSucursal con su existencia en ella
        /// </summary>
        public StringBuilder productosProveedor()
        {
            // E is left-joined on both the product and the supplier-product row's own branch, so a
            // product with no stock row there shows 0 instead of dropping out. The inner joins
            // drop links whose product or supplier row is missing.
            return new StringBuilder(string.Format("select B.idProducto, B.codigoInterno, B.descripcion, A.idProveedor, concat_ws(' ', D.nombre, D.apellidoPaterno, D.apellidoMaterno) as proveedor, " +
                "ifnull(E.existencia, 0) as existencia from {0} A inner join {1} B on (A.idProducto=B.idProducto) inner join {2} C on (A.idProveedor=C.idProveedor) " +
                "left join {3} D on (C.idPersona=D.idPersona) left join {4} E on (A.idProducto=E.idProducto and E.idSucursal=A.idSucursal) " +
                "where A.idProveedor=@idProveedor and A.idSucursal=@idSucursal order by B.descripcion",
                Tablas.PROVEEDOR_PRODUCTO, Tablas.PRODUCTO, Tablas.PROVEEDOR, Tablas.PERSONA, Tablas.PRODUCTO_SUCURSAL));
        }
    }
}
