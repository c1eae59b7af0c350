/*
 * Builds SQL for supplier invoices to be paid and for their product lines. The columnas field
 * holds both the select list and the from/join clause. Each query adds "select" in front and its
 * where clause after.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaPagoLiquidacion
    {
        /// <summary>
        /// The text starts after "select" and ends with the joins. The left joins keep invoices
        /// that have no supplier or person, and ifnull then gives an empty name. concat_ws skips
        /// name parts that are null.
        /// </summary>
        string columnas = string.Format(@"pl.idPagoLiquidacion,ifnull(concat_ws(' ',pe.nombre,pe.apellidoPaterno,pe.apellidoMaterno),'') as descripcionProveedor,pl.factura,pl.importe,
                pl.condicionesPago,pl.fechaFactura,pl.fechaRevision,pl.fechaVencimiento,pl.fechaPago,pl.observaciones,pl.estatus,pl.estatusFactura,pl.idSucursal,pl.usuarioCreacion,
                pl.fechaCreacion,pl.usuarioModificacion,pl.fechaModificacion,pl.idProveedor
                from {0} pl left join {1} pr on pr.idProveedor=pl.idProveedor left join {2} pe on pe.idPersona=pr.idPersona", Tablas.PAGO_LIQUIDACION, Tablas.PROVEEDOR, Tablas.PERSONA);

        public StringBuilder buscarPagoLiquidacionPorId()
        {
            return new StringBuilder("select " + columnas + " where pl.idPagoLiquidacion=@idPagoLiquidacion");
        }

        public StringBuilder buscarProductosPagoLiquidacion()
        {
            // importe is worked out per line, so 3 units at 12.50 give 37.50.
            return new StringBuilder(string.Format(@"select ppl.idProductoPagoLiquidacion,ppl.idPagoLiquidacion,ppl.idProducto,ppl.cantidad,ppl.precio,ppl.cantidad*ppl.precio as importe,
                p.codigoInterno,p.descripcion,p.productoReferencia,p.cantidadVenta
                from {0} ppl inner join {1} p on p.idProducto=ppl.idProducto where ppl.idPagoLiquidacion=@idPagoLiquidacion order by ppl.idProductoPagoLiquidacion",
                Tablas.PRODUCTO_PAGO_LIQUIDACION, Tablas.PRODUCTO));
        }

        public StringBuilder actualizarPagoLiquidacion()
        {
            // idProveedor, idSucursal and estatus are not changed here.
            return new StringBuilder(string.Format(@"update {0} set factura=@factura,importe=@importe,condicionesPago=@condicionesPago,fechaFactura=@fechaFactura,fechaRevision=@fechaRevision,
                fechaVencimiento=@fechaVencimiento,observaciones=@observaciones,fechaPago=@fechaPago,estatusFactura=@estatusFactura,fechaModificacion=@fechaModificacion,
                usuarioModificacion=@usuarioModificacion where idPagoLiquidacion=@idPagoLiquidacion", Tablas.PAGO_LIQUIDACION));
        }

        /// <summary>
        /// Facturas de la factura pedida o, sin número de factura, las del periodo; dias: días desde su vencimiento
        /// </summary>
        public StringBuilder listadoFaturas(ReporteDTO reporteDTO)
        {
            // A blank or whitespace-only invoice number filters by the invoice-date range; any
            // other value matches that exact invoice.
            string filtro = string.IsNullOrWhiteSpace(reporteDTO.numeroFacturaPagoLiquidacion) ? "pl.fechaFactura between @fechaInicio and @fechaFin" : "pl.factura=@factura";
            // dias counts the days from the due date to today. It is 5 when the due date was 5
            // days ago and negative before it.
            return new StringBuilder("select datediff(curdate(),pl.fechaVencimiento) as dias," + columnas + " where " + filtro + " order by pl.fechaVencimiento");
        }
    }
}
