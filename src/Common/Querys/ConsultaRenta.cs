/*
 * Builds the SQL text that reads one renta and its product lines. The caller binds @idRenta, or
 * @consecutivo and @idSucursal, to match the filter that the DTO selected.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaRenta
    {
        /// <summary>
        /// Renta por su consecutivo en la sucursal actual o, sin consecutivo, por su id
        /// </summary>
        public StringBuilder buscarRenta(RentaDTO rentaDTO)
        {
            // A consecutivo of 0 or less switches the filter to idRenta, so the caller must bind
            // the parameters of whichever filter was chosen here.
            return new StringBuilder(string.Format(@"select idRenta,consecutivo,dias,secciones,tipo,idCliente,idDomicilio,fechaInicio,fechaFin,idSucursal,recibe,estatus,monto,iva,total,impreso,
                atiende,fechaPago,usuarioPago,sucursalPago,motivoCancelacion,llaveComprobante,fleteDomingo,pagado,envioExpress,numeroImpresion,usuarioCreacion,fechaCreacion,
                usuarioCancelacion,fechaCancelacion,comentarios,esTransferencia from {0} where {1}", Tablas.RENTA,
                rentaDTO.consecutivo > 0 ? "consecutivo=@consecutivo and idSucursal=@idSucursal" : "idRenta=@idRenta"));
        }

        public StringBuilder buscarProductosRenta()
        {
            // The inner join drops lines whose product row is missing. Lines come back in
            // idProductoRenta order.
            return new StringBuilder(string.Format(@"select pr.idProductoRenta,pr.idProducto,pr.cantidad,pr.precio,pr.importe,pr.iva,pr.subtotal,pr.descuento,pr.total,
                p.codigoInterno,p.descripcion,pr.idIncidenciaCliente
                from {0} pr inner join {1} p on p.idProducto=pr.idProducto where pr.idRenta=@idRenta order by pr.idProductoRenta", Tablas.PRODUCTO_RENTA, Tablas.PRODUCTO));
        }
    }
}
