/*
 * Builds SQL for orders: it finds an order by branch, consecutive number and type, lists its
 * products, clears what was supplied, sets a negotiated price, checks that an order belongs to a
 * branch, and lists requesters. Each method returns a new StringBuilder, and the caller binds the
 * @ parameters.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaOrden
    {
        public StringBuilder buscarOrden()
        {
            // An order is identified by idSucursal, consecutivo and tipoOrden together.
            return new StringBuilder(string.Format(@"select idOrden,consecutivo,tipoOrden,idProveedor,idSucursal,fechaEntrega,estatus,metodoSurtido,comentarios,maquina,referenciaOrden,
                solicitante,usuarioSurtido,fechaSurtido,motivoCancelacion,usuarioCancelacion,fechaCancelacion,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,vale,idSolicitaOrden
                from {0} where idSucursal=@idSucursal and consecutivo=@consecutivo and tipoOrden=@tipoOrden", Tablas.ORDEN));
        }

        /// <summary>
        /// Productos de la orden; en una solicitud se muestra la descripción capturada en la orden
        /// </summary>
        public StringBuilder buscarProductosOrden(TipoOrden tipoOrden)
        {
            // For a Solicitud the description typed on the order line is used unless it is '', in
            // which case the catalog description is used. Other types always use the catalog
            // description.
            string descripcion = tipoOrden == TipoOrden.Solicitud ? "if(po.descripcion='',p.descripcion,po.descripcion)" : "p.descripcion";
            return new StringBuilder(string.Format(@"select po.idProductoOrden,po.idOrden,po.idProducto,po.cantidadSolicitada,po.cantidadSurtida,po.precioCompraActual,po.precioCompraOrden,
                po.idSucursal,{2} as descripcion,p.codigoInterno,po.productoReferencia,po.estatusProducto,p.cantidadVenta,p.precioVenta,p.peso
                from {0} po inner join {1} p on p.idProducto=po.idProducto where po.idOrden=@idOrden order by po.idProductoOrden", Tablas.PRODUCTO_ORDEN, Tablas.PRODUCTO, descripcion));
        }

        public StringBuilder quitarSurtido()
        {
            // This multi-table update sets the supplied quantity and product status to 0 on every
            // line of the order, but only when the order has @tipoOrden.
            return new StringBuilder(string.Format(@"update {0} po inner join {1} o on o.idOrden=po.idOrden set po.cantidadSurtida=0,po.estatusProducto=0
                where po.idOrden=@idOrden and o.tipoOrden=@tipoOrden", Tablas.PRODUCTO_ORDEN, Tablas.ORDEN));
        }

        public StringBuilder actualizarPrecioNegociado()
        {
            return new StringBuilder(string.Format("update {0} set precioCompraOrden=@precioCompraOrden where idOrden=@idOrden and idProducto=@idProducto", Tablas.PRODUCTO_ORDEN));
        }

        public StringBuilder validarOrdenInternet()
        {
            // It returns the idOrden when the order is in that branch and no row otherwise.
            return new StringBuilder(string.Format("select idOrden from {0} where idOrden=@idOrden and idSucursal=@idSucursal", Tablas.ORDEN));
        }

        public StringBuilder listaOrdenSolicita()
        {
            return new StringBuilder("select idSolicitaOrden,solicita,idSucursal from solicita_orden where idSucursal=@idSucursal order by solicita");
        }
    }
}
