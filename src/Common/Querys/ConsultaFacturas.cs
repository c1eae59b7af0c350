/*
 * Builds SQL text for invoicing through CONTPAQi documents. It covers control records that group
 * the elements to invoice, the sections an invoice is split into with their products, consolidated
 * invoices that cover several elements, and the stored SDK configuration. Most methods leave @
 * parameters to bind. guardarcontrolFacturaElemento instead writes element values into the text,
 * escaping strings through texto, and obtenerElementosFactura returns text that still needs a
 * string.Format. Shared column lists keep the document, section and product selects in the same
 * shape.
 */
using Common.FacturacionCommon;
using Common.Objetos;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de las facturas CONTPAQi: control de factura, sus elementos, secciones y documentos
    /// </summary>
    public class ConsultaFacturas
    {
        /// <summary>
        /// One row per invoicing control. Its elements go in CONTROL_FACTURA_ELEMENTO, linked by
        /// idControlFactura.
        /// </summary>
        public const string CONTROL_FACTURA = "control_factura";
        public const string CONTROL_FACTURA_ELEMENTO = "control_factura_elemento";

        /// <summary>
        /// timbrado+0 turns the stored flag into a number, and a null fechaTimbrado comes back as
        /// an empty string.
        /// </summary>
        private const string COLUMNAS_DOCUMENTO = "idDocumentoContpaqi,elemento,idElemento,serie,folio,codigoConcepto,idSucursal,idDocumento,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,timbrado+0 as timbrado,ifnull(fechaTimbrado,'') as fechaTimbrado,usuarioTimbrado,moneda,formaPago,metodoPago,regimenFiscal,usoCfdi,documentosGenerados,idEmpresaContpaq,rutaDocumentos,idDatosFiscales,consecutivoElemento,razonSocialGenerica,correoGenerico,mensaje,observaciones,seccionada,numeroSeccion,idSeccionFactura,monto,sucursalElemento,fechaElemento,seccionadaLibre,nuevoProceso";
        private const string COLUMNAS_SECCION = "idSeccionFactura,elemento,idElemento,numeroSeccion,serie,folio,monto,idDocumentoContpaq,timbrado,fechaCreacion,usuarioCreacion";
        /// <summary>
        /// Uses the alias A, so it only fits selects that name the section product table A.
        /// </summary>
        private const string COLUMNAS_PRODUCTO = "A.idProductoSeccionFactura,A.idSeccionFactura,A.idProducto,A.cantidad,A.precio,A.iva,A.total,A.numeroSeccion,A.codigoInterno,A.descripcion,A.productoReferencia,A.cantidadVenta,A.considerar";

        /// <summary>
        /// Documentos timbrados del elemento (@idElemento, @elemento) con el cliente y el correo de sus datos fiscales
        /// </summary>
        public StringBuilder comprobanteElementoReporte()
        {
            // For elemento 2 the mail is the document's correoGenerico; for any other element it
            // is the fiscal data mail, and '' when missing. Only stamped documents return, in
            // section order. idCliente is 0 when no fiscal data matches.
            return new StringBuilder(string.Format("select A.serie,A.folio,A.rutaDocumentos,A.numeroSeccion,A.monto,ifnull(B.idCliente,0) as idCliente,ifnull(case when A.elemento=2 then A.correoGenerico else B.correo end,'') as correo from {0} A left join {1} B on (A.idDatosFiscales=B.idDatosFiscales) where A.idElemento=@idElemento and A.elemento=@elemento and A.timbrado=1 order by A.numeroSeccion", Tablas.CONTPAQI_DOCUMENTO, Tablas.DATOS_FISCALES));
        }

        public StringBuilder consultaElementosFactura()
        {
            return new StringBuilder(string.Format("select idElementoFactura,idElementoConsolidado,idElemento,fechaElemento,tipoElemento,esPrincipal from {0} where idElementoConsolidado=@idElementoConsolidado order by esPrincipal desc, fechaElemento", Tablas.CFDI_ELEMENTO_FACTURA));
        }

        public StringBuilder guardarcontrolFactura()
        {
            // fechaCreacion comes from the database clock through now(), while the id is supplied
            // by the caller.
            return new StringBuilder(string.Format("insert into {0} (idControlFactura,tipoElemento,usuarioCreacion,fechaCreacion,codigoFacturacion) values (@idControlFactura,@tipoElemento,@usuarioCreacion,now(),@codigoFacturacion)", CONTROL_FACTURA));
        }

        public StringBuilder guardarcontrolFacturaElemento(List<ControlFacturaElemento> elementos)
        {
            // Builds one multi-row insert with a values tuple per element, all sharing
            // @idControlFactura.
            StringBuilder cadena = new StringBuilder(string.Format("insert into {0} (idControlFactura,idElemento,folio,fechaElemento,tipoElemento,codigoFacturacion,esPrincipal,monto) values ", CONTROL_FACTURA_ELEMENTO));
            // Values are written as literals. Strings go through texto, dates use the yyyy-MM-dd
            // HH:mm:ss form, and the invariant culture keeps a decimal point in monto, so 1234.5
            // is written as 1234.5 and not 1234,5.
            cadena.Append(string.Join(",", elementos.Select(x => string.Format(CultureInfo.InvariantCulture, "(@idControlFactura,{0},'{1}','{2:yyyy-MM-dd HH:mm:ss}',{3},'{4}',{5},{6})",
                x.idElemento, texto(x.folio), x.fechaElemento, (int)x.tipoElemento, texto(x.codigoFacturacion), x.esPrincipal, x.monto))));
            cadena.Append(";");
            return cadena;
        }

        /// <summary>
        /// Configuración CONTPAQi activa del tipo (@tipo) y la sucursal (@idSucursal)
        /// </summary>
        public StringBuilder obtenerConfiguracionContpaqi()
        {
            // Returns only the active configuration rows (estatus 1), including the SDK paths,
            // user and key columns.
            return new StringBuilder(string.Format("select idConfiguracionContpaq,SdkRutaEjecutables,SdkSistema,SdkUsuario,SdkClave,SdkRutaEmpresa,SdkRutaReporte,SdkRutaComprobantes,sistemaOrigen,codigoConcepto,serie,passwordEmisor,maquina,idSucursal,tipo,sistema,url,estatus,idEmpresaContpaq from {0} where tipo=@tipo and idSucursal=@idSucursal and estatus=1", Tablas.CONTPAQI_CONFIGURACION));
        }

        /// <summary>
        /// Control de factura: con porElemento, el que contiene al elemento @idElemento (en la libre, el elemento es el propio control);
        /// sin él, los elementos del control @idControlFactura (en la libre, el propio control)
        /// </summary>
        public StringBuilder obtenerControlFactura(bool porElemento, bool esLibre)
        {
            // The two flags give four cases: lookup by element or by control, and free invoicing
            // or not.
            if (porElemento)
            {
                if (esLibre)
                {
                    // In free invoicing the element id is the control id itself, so the lookup
                    // goes straight to the control table.
                    return new StringBuilder(string.Format("select idControlFactura,tipoElemento as tipoElementoControl,fechaCreacion,usuarioCreacion,codigoFacturacion from {0} where idControlFactura=@idElemento", CONTROL_FACTURA));
                }
                // An element can belong to several controls, and fechaCreacion desc lists the
                // newest first.
                return new StringBuilder(string.Format("select A.idControlFactura,A.tipoElemento as tipoElementoControl,A.fechaCreacion,A.usuarioCreacion,A.codigoFacturacion from {0} A inner join {1} B on (A.idControlFactura=B.idControlFactura) where B.idElemento=@idElemento order by A.fechaCreacion desc", CONTROL_FACTURA, CONTROL_FACTURA_ELEMENTO));
            }
            if (esLibre)
            {
                // Returns only the id, so an empty result shows that the control does not exist.
                return new StringBuilder(string.Format("select idControlFactura from {0} where idControlFactura=@idControlFactura", CONTROL_FACTURA));
            }
            return new StringBuilder(string.Format("select idControlFacturaElemento,idControlFactura,idElemento,folio,fechaElemento,tipoElemento,codigoFacturacion,esPrincipal,monto from {0} where idControlFactura=@idControlFactura order by esPrincipal desc, idControlFacturaElemento", CONTROL_FACTURA_ELEMENTO));
        }

        /// <summary>
        /// Documento CONTPAQi de la sección (@idSeccionFactura) del control (@idElemento)
        /// </summary>
        public StringBuilder obtenerDocumentoControlFactura()
        {
            // Matches on both the section and the element, so a section id under another element
            // returns nothing.
            return new StringBuilder(string.Format("select {1} from {0} where idSeccionFactura=@idSeccionFactura and idElemento=@idElemento", Tablas.CONTPAQI_DOCUMENTO, COLUMNAS_DOCUMENTO));
        }

        /// <summary>
        /// Elementos de la factura consolidada; el id se da con string.Format en {0}
        /// </summary>
        public StringBuilder obtenerElementosFactura()
        {
            // Formatting the string "{0}" into position {1} puts a placeholder back into the text.
            // The result ends in 'idElementoConsolidado={0}' and must go through string.Format
            // again before it runs; for example, 42 makes it '=42'.
            return new StringBuilder(string.Format("select idElementoFactura,idElementoConsolidado,idElemento,fechaElemento,tipoElemento,esPrincipal from {0} where idElementoConsolidado={1}", Tablas.CFDI_ELEMENTO_FACTURA, "{0}"));
        }

        public StringBuilder obtenerProductosSeccionesFactura(long idSeccionFactura)
        {
            // The section id is written into the text as a number rather than bound.
            return new StringBuilder(string.Format("select {2} from {0} A where A.idSeccionFactura={1} order by A.idProductoSeccionFactura", ConsultaComprobantes.PRODUCTO_SECCION_FACTURA, idSeccionFactura, COLUMNAS_PRODUCTO));
        }

        public StringBuilder obtenerSeccionesFactura(long idElemento)
        {
            return new StringBuilder(string.Format("select {2} from {0} where idElemento={1} order by numeroSeccion", ConsultaComprobantes.SECCION_FACTURA, idElemento, COLUMNAS_SECCION));
        }

        public StringBuilder obtenerSeccionesFacturaDocumentoControlFactura()
        {
            return new StringBuilder(string.Format("select {1} from {0} where idElemento=@idElemento order by numeroSeccion", ConsultaComprobantes.SECCION_FACTURA, COLUMNAS_SECCION));
        }

        public StringBuilder obtenerSeccionesFacturaDocumentoControlFacturaProductos()
        {
            // The join requires the section to belong to @idElemento, so products of a section
            // under another element do not return. B.idElemento is added after the product
            // columns.
            return new StringBuilder(string.Format("select {2},B.idElemento from {0} A inner join {1} B on (A.idSeccionFactura=B.idSeccionFactura) where A.idSeccionFactura=@idSeccionFactura and B.idElemento=@idElemento order by A.idProductoSeccionFactura", ConsultaComprobantes.PRODUCTO_SECCION_FACTURA, ConsultaComprobantes.SECCION_FACTURA, COLUMNAS_PRODUCTO));
        }

        /// <summary>
        /// Documento del elemento (@idElemento, @tipoElemento), facturado solo o dentro de una consolidada; el timbrado primero
        /// </summary>
        public StringBuilder validarElementoExistenteTimbrado()
        {
            StringBuilder cadena = new StringBuilder();
            // The first branch finds documents issued directly for the element.
            cadena.Append($"select A.idElemento,A.serie,A.folio,A.timbrado+0 as timbrado,0 as consolidado,0 as idElementoConsolidado from {Tablas.CONTPAQI_DOCUMENTO} A where A.idElemento=@idElemento and A.elemento=@tipoElemento ");
            cadena.Append("union all ");
            // The second branch finds the element inside a consolidated invoice, whose document
            // has the consolidated id as idElemento and elemento 3. The consolidado column tells
            // which branch produced each row.
            cadena.Append($"select B.idElemento,A.serie,A.folio,A.timbrado+0 as timbrado,1 as consolidado,B.idElementoConsolidado from {Tablas.CFDI_ELEMENTO_FACTURA} B inner join {Tablas.CONTPAQI_DOCUMENTO} A on (A.idElemento=B.idElementoConsolidado and A.elemento=3) where B.idElemento=@idElemento and B.tipoElemento=@tipoElemento ");
            // The order applies to the whole union, so a stamped document (timbrado 1) comes
            // before unstamped ones, whichever branch found it.
            cadena.Append("order by timbrado desc");
            return cadena;
        }

        /// <summary>
        /// Documentos del elemento (@idElemento, @elemento); si no es consolidado, también las consolidadas que lo contienen
        /// </summary>
        public StringBuilder validarExistenciaFactura(bool consolidado)
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append($"select A.idDocumentoContpaqi,A.idElemento,A.elemento,A.idElemento as idElementoConsolidado,A.elemento as tipoElemento,A.timbrado+0 as timbrado,A.codigoConcepto,A.serie,A.folio from {Tablas.CONTPAQI_DOCUMENTO} A where A.idElemento=@idElemento and A.elemento=@elemento ");
            // An element that is itself consolidated is looked up only directly. Otherwise the
            // union also finds the consolidated invoices that include it, and reports the
            // consolidated document's elemento as tipoElemento.
            if (!consolidado)
            {
                cadena.Append("union all ");
                cadena.Append($"select A.idDocumentoContpaqi,B.idElemento,B.tipoElemento as elemento,B.idElementoConsolidado,A.elemento as tipoElemento,A.timbrado+0 as timbrado,A.codigoConcepto,A.serie,A.folio from {Tablas.CFDI_ELEMENTO_FACTURA} B inner join {Tablas.CONTPAQI_DOCUMENTO} A on (A.idElemento=B.idElementoConsolidado and A.elemento=3) where B.idElemento=@idElemento and B.tipoElemento=@elemento ");
            }
            return cadena;
        }

        /// <summary>
        /// La forma de pago (@formaPago) existe en el catálogo del SAT y, si hay lista, es una de las de los elementos
        /// </summary>
        public StringBuilder validarFormaPago(List<string> validacionElementos)
        {
            StringBuilder cadena = new StringBuilder("select formaPago from cfdi_forma_pago where formaPago=@formaPago ");
            // A null or empty list adds no restriction, so any form of payment in the catalogue
            // passes.
            if (validacionElementos != null && validacionElementos.Count > 0)
            {
                // Each allowed code is escaped and quoted; for example, 01 and 03 give "and
                // formaPago in ('01','03')". The space before "and" comes from the base text.
                cadena.Append(string.Format("and formaPago in ({0})", string.Join(",", validacionElementos.Select(x => "'" + texto(x) + "'"))));
            }
            return cadena;
        }

        private static string texto(string valor)
        {
            // Turns null into an empty string and doubles each single quote, so it's becomes it''s
            // and the value stays inside its quoted SQL literal.
            return (valor ?? "").Replace("'", "''");
        }
    }
}
