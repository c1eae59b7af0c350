/*
 * Builds the SQL for programming portal invoices: insertarProgramacion creates the factura_portal
 * row, actualizarProgramacion and selectFolioContpaqi give it its series and folio,
 * procesarInformacionElemento records the processed element and replaces its CONTPAQi product
 * rows, and buscarProgramacion, productosProgramacion and actualizarComentarios read or annotate
 * it. Most values travel as named parameters, but procesarInformacionElemento writes each
 * product's values straight into the text, escaping strings through texto and formatting numbers
 * with the invariant culture.
 */
using Common.Contpaqi;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de la programación de facturas del portal (tabla factura_portal y sus productos CONTPAQi)
    /// </summary>
    public class ConsultaFacturaPortal
    {
        /// <summary>
        /// Table names kept in this class; only the folio counter comes from Tablas.
        /// </summary>
        private const string FACTURA_PORTAL = "factura_portal";
        private const string PRODUCTO_CONTPAQI = "producto_contpaqi";

        /// <summary>
        /// Con código de facturación busca ese elemento; sin él, los de la sucursal @idSucursal. El estatus ninguno no filtra.
        /// </summary>
        public StringBuilder buscarProgramacion(string codigoFacturacion, EstatusCfdi estatus)
        {
            // The text ends in "where ", so one of the two filters below must always follow it.
            StringBuilder cadena = new StringBuilder(string.Format("select idFacturaPortal,codigoFacturacion,idDatosFiscales,idSucursal,serie,folio,total,comentarios,estatus,estatusElemento,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,idDocumento,formaPago,regimenFiscal,usoCfdi,fechaElemento,consecutivoElemento,tipoElemento,idElemento,contacto from {0} where ", FACTURA_PORTAL));
            // A null code searches by branch instead; each clause ends in a space so "and
            // estatus..." can be appended directly.
            cadena.Append(codigoFacturacion != null ? "codigoFacturacion=@codigoFacturacion " : "idSucursal=@idSucursal ");
            if (estatus != EstatusCfdi.ninguno)
            {
                cadena.Append("and estatus=@estatus ");
            }
            return cadena;
        }

        public StringBuilder selectFolioContpaqi()
        {
            // Two statements in one command: the counter is incremented first and then read, so
            // the caller gets the new value (stored 41 becomes 42 and 42 is returned). If no row
            // matches all four keys, nothing is updated and the select returns no rows.
            return new StringBuilder(string.Format("update {0} set folio=folio+1 where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto; select folio from {0} where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto;", Tablas.CONTPAQI_FOLIO));
        }

        public StringBuilder insertarProgramacion()
        {
            // idFacturaPortal is supplied by the caller; the element columns (estatusElemento,
            // idElemento, fechaElemento...) are left out here and filled in later by
            // procesarInformacionElemento.
            return new StringBuilder(string.Format("insert into {0} (idFacturaPortal,codigoFacturacion,idDatosFiscales,idSucursal,serie,folio,total,comentarios,estatus,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,usoCfdi,formaPago,regimenFiscal,tipoElemento,contacto) values (@idFacturaPortal,@codigoFacturacion,@idDatosFiscales,@idSucursal,@serie,@folio,@total,@comentarios,@estatus,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@usoCfdi,@formaPago,@regimenFiscal,@tipoElemento,@contacto)", FACTURA_PORTAL));
        }

        /// <summary>
        /// Deja en el portal la serie, el folio y el estatus asignados al elemento
        /// </summary>
        public StringBuilder actualizarProgramacion()
        {
            return new StringBuilder(string.Format("update {0} set serie=@serie,folio=@folio,estatus=@estatus,comentarios=@comentarios,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idFacturaPortal=@idFacturaPortal", FACTURA_PORTAL));
        }

        /// <summary>
        /// Actualiza el elemento procesado y reemplaza la relación de sus productos CONTPAQi
        /// </summary>
        public StringBuilder procesarInformacionElemento(List<ProductoContpaqi> productosContpaqi)
        {
            // The modification user takes the @usuarioCreacion parameter, the same one the product
            // inserts use.
            StringBuilder cadena = new StringBuilder(string.Format("update {0} set estatusElemento=@estatusElemento,estatus=@estatus,consecutivoElemento=@consecutivoElemento,fechaElemento=@fechaElemento,idElemento=@idElemento,usuarioModificacion=@usuarioCreacion,fechaModificacion=now() where idFacturaPortal=@idFacturaPortal; ", FACTURA_PORTAL));
            // The delete always runs, so a null or empty list leaves the programming with no
            // products.
            cadena.Append(string.Format("delete from {0} where idFacturaPortal=@idFacturaPortal; ", PRODUCTO_CONTPAQI));
            if (productosContpaqi != null && productosContpaqi.Count > 0)
            {
                cadena.Append(string.Format("insert into {0} (idFacturaPortal,idProducto,codigoProducto,codigoUnidadBase,controlExistencia,tipoProducto,fechaAltaProducto,codigoAlmacen,unidades,precio,usuarioCreacion,fechaCreacion) values ", PRODUCTO_CONTPAQI));
                // Each row reuses @idFacturaPortal and @usuarioCreacion; the invariant culture
                // keeps a decimal point whatever the machine's locale (a price of 12.5 is written
                // 12.5, never 12,5), and the registration date is written as yyyy-MM-dd HH:mm:ss.
                cadena.Append(string.Join(",", productosContpaqi.Select(x => string.Format(CultureInfo.InvariantCulture,
                    "(@idFacturaPortal,{0},'{1}','{2}',{3},{4},'{5:yyyy-MM-dd HH:mm:ss}','{6}',{7},{8},@usuarioCreacion,now())",
                    x.idProducto, texto(x.codigoProducto), texto(x.codigoUnidadBase), x.controlExistencia, x.tipoProducto, x.fechaAltaProducto, texto(x.codigoAlmacen), x.unidades, x.precio))));
                cadena.Append(";");
            }
            return cadena;
        }

        public StringBuilder productosProgramacion()
        {
            return new StringBuilder(string.Format("select idProductoContpaqi,idFacturaPortal,idProducto,codigoProducto,codigoUnidadBase,controlExistencia,tipoProducto,fechaAltaProducto,codigoAlmacen,unidades,precio,usuarioCreacion,fechaCreacion from {0} where idFacturaPortal=@idFacturaPortal order by idProductoContpaqi", PRODUCTO_CONTPAQI));
        }

        /// <summary>
        /// Actualiza los comentarios; el estatus solo cuando no es ninguno
        /// </summary>
        public StringBuilder actualizarComentarios(EstatusCfdi estatus)
        {
            // With estatus ninguno only the comments change; otherwise ",estatus=@estatus" is
            // added. The row must match both the id and the billing code.
            return new StringBuilder(string.Format("update {0} set comentarios=@comentarios{1} where idFacturaPortal=@idFacturaPortal and codigoFacturacion=@codigoFacturacion", FACTURA_PORTAL, estatus != EstatusCfdi.ninguno ? ",estatus=@estatus" : ""));
        }

        private static string texto(string valor)
        {
            // Null becomes empty text, and every backslash and single quote is doubled so the
            // value fits inside a quoted SQL literal: a'b\c becomes a''b\\c.
            return (valor ?? "").Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
