/*
 * Builds SQL for the invoicing tables: CFDI comprobantes and emisores, CONTPAQi configuration and
 * documents, invoice schedules, and invoices split into sections with their products. Most methods
 * return fixed text with @ parameters for the caller to bind; some vary the text by an argument
 * (insert or update, which filter, which table). guardarFolioComprobante and
 * guardarProductosSeccionFactura write values straight into the text after escaping quotes.
 * Sections and documents are linked: guardarSeccionFactura stores a section,
 * insertarDocumentoContpaqi a document carrying its idSeccionFactura, and the Documento overload
 * of obtenerDocumentoPrincipal writes the stamping result to both.
 */
using Common.Contpaqi;
using Common.FacturacionCommon;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los comprobantes CFDI, sus emisores, los documentos CONTPAQi, la programación y las secciones de factura
    /// </summary>
    public class ConsultaComprobantes
    {
        /// <summary>
        /// Section table names, used by the section methods and by the second statement of the
        /// Documento overload of obtenerDocumentoPrincipal.
        /// </summary>
        public const string SECCION_FACTURA = "seccion_factura";
        public const string PRODUCTO_SECCION_FACTURA = "producto_seccion_factura";

        /// <summary>
        /// Comprobantes creados entre @fechaInicio y @fechaFin, con su receptor y la remisión que facturan
        /// </summary>
        public StringBuilder obtenerComprobantes()
        {
            StringBuilder cadena = new StringBuilder();
            // elemento is the constant 1 on every row, and the remision's consecutivo is returned
            // twice, as consecutivoElemento and as consecutivo, with 0 when no remision matches.
            cadena.Append("select A.idComprobante, A.idRemision as idElemento, 1 as elemento, B.nombre, ifnull(C.consecutivo,0) as consecutivoElemento, ifnull(C.consecutivo,0) as consecutivo, ");
            cadena.Append("A.serie, A.folio, A.fechaCreacion, ifnull(A.UUID,'') as UUID, A.estatus, ");
            // The mail comes from tax data with the receptor's RFC; with several rows max takes
            // the greatest address text, and with none the result is ''.
            cadena.Append($"ifnull((select max(D.correo) from {Tablas.DATOS_FISCALES} D where D.rfc=B.rfc),'') as correo ");
            cadena.Append($"from {Tablas.CFDI_COMPROBANTE} A ");
            // Inner join, so a comprobante with no receptor row is left out of the listing.
            cadena.Append($"inner join {Tablas.CFDI_COMPROBANTE_RECEPTOR} B on (A.idComprobante=B.idComprobante) ");
            cadena.Append($"left join {Tablas.REMISION} C on (A.idRemision=C.idRemision) ");
            // Compares the creation date as 'yyyy-MM-dd' text, so both parameters must use that
            // form; only the day part counts, so a row created late on the @fechaFin day still
            // matches.
            cadena.Append("where DATE_FORMAT(A.fechaCreacion,'%Y-%m-%d') between @fechaInicio and @fechaFin ");
            cadena.Append("order by A.fechaCreacion");
            return cadena;
        }

        public StringBuilder obtenerComprobantePorId()
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append("select A.idComprobante, A.idRemision, A.idEmisor, A.version, A.serie, A.folio, A.fecha, A.formaPago, A.moneda, A.tipoDeComprobante, A.metodoPago, A.lugarExpedicion, ");
            // Left joins: with no receptor or emisor row the comprobante is still returned, those
            // names and RFCs coming back null.
            cadena.Append("A.usoCFDI, A.total, A.estatus, ifnull(A.UUID,'') as UUID, B.rfc as receptorRfc, B.nombre as nombreReceptor, C.rfc as emisorRfc, C.nombre as nombreEmisor ");
            cadena.Append($"from {Tablas.CFDI_COMPROBANTE} A ");
            cadena.Append($"left join {Tablas.CFDI_COMPROBANTE_RECEPTOR} B on (A.idComprobante=B.idComprobante) ");
            cadena.Append($"left join {Tablas.CFDI_COMPROBANTE_EMISOR} C on (A.idComprobante=C.idComprobante) ");
            cadena.Append("where A.idComprobante=@idComprobante");
            return cadena;
        }

        public StringBuilder guardarCfdiEmisor()
        {
            return new StringBuilder(string.Format("insert into {0} (idSucursal,rfc,nombre,regimen,version,monedaDefault,lugarExpedicionCp,lugarExpedicion,serie,rutaComprobantes,rutaCsdCer,rutaCsdKey,clavePrivada,apiKey,urlServicio,usuarioCreacion,fechaCreacion) values (@idSucursal,@rfc,@nombre,@regimen,@version,@monedaDefault,@lugarExpedicionCp,@lugarExpedicion,@serie,@rutaComprobantes,@rutaCsdCer,@rutaCsdKey,@clavePrivada,@apiKey,@urlServicio,@usuarioCreacion,@fechaCreacion)", Tablas.CFDI_EMISOR));
        }

        /// <summary>
        /// Serie del emisor, con el folio en cero
        /// </summary>
        public StringBuilder guardarFolioComprobante(int idEmisor, string serie)
        {
            // idEmisor goes in as digits; serie goes in as a quoted literal with each ' doubled
            // and null turned into '', so O'A becomes 'O''A'. The folio always starts at 0.
            return new StringBuilder(string.Format("insert into {0} (idEmisor,serie,folio) values ({1},'{2}',0)", Tablas.CFDI_FOLIO_COMPROBANTE, idEmisor, (serie ?? "").Replace("'", "''")));
        }

        public StringBuilder actualizarCfdiEmisor()
        {
            return new StringBuilder(string.Format("update {0} set idSucursal=@idSucursal,rfc=@rfc,nombre=@nombre,regimen=@regimen,version=@version,monedaDefault=@monedaDefault,lugarExpedicionCp=@lugarExpedicionCp,lugarExpedicion=@lugarExpedicion,serie=@serie,rutaComprobantes=@rutaComprobantes,rutaCsdCer=@rutaCsdCer,rutaCsdKey=@rutaCsdKey,clavePrivada=@clavePrivada,apiKey=@apiKey,urlServicio=@urlServicio,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idEmisor=@idEmisor", Tablas.CFDI_EMISOR));
        }

        /// <summary>
        /// Alta de la configuración cuando no tiene id, si no, su actualización
        /// </summary>
        public StringBuilder guardarConfiguracionContpaq(int idConfiguracionContpaq)
        {
            // 0 means the configuration has no row yet and gets an insert; any other value updates
            // the row with that id.
            if (idConfiguracionContpaq == 0)
            {
                return new StringBuilder(string.Format("insert into {0} (SdkRutaEjecutables,SdkSistema,SdkUsuario,SdkClave,SdkRutaEmpresa,SdkRutaReporte,SdkRutaComprobantes,sistemaOrigen,codigoConcepto,serie,passwordEmisor,maquina,idSucursal,tipo,sistema,url,estatus,idEmpresaContpaq) values (@SdkRutaEjecutables,@SdkSistema,@SdkUsuario,@SdkClave,@SdkRutaEmpresa,@SdkRutaReporte,@SdkRutaComprobantes,@sistemaOrigen,@codigoConcepto,@serie,@passwordEmisor,@maquina,@idSucursal,@tipo,@sistema,@url,@estatus,@idEmpresaContpaq)", Tablas.CONTPAQI_CONFIGURACION));
            }
            return new StringBuilder(string.Format("update {0} set SdkRutaEjecutables=@SdkRutaEjecutables,SdkSistema=@SdkSistema,SdkUsuario=@SdkUsuario,SdkClave=@SdkClave,SdkRutaEmpresa=@SdkRutaEmpresa,SdkRutaReporte=@SdkRutaReporte,SdkRutaComprobantes=@SdkRutaComprobantes,sistemaOrigen=@sistemaOrigen,codigoConcepto=@codigoConcepto,serie=@serie,passwordEmisor=@passwordEmisor,maquina=@maquina,idSucursal=@idSucursal,tipo=@tipo,sistema=@sistema,url=@url,estatus=@estatus,idEmpresaContpaq=@idEmpresaContpaq where idConfiguracionContpaq=@idConfiguracionContpaq", Tablas.CONTPAQI_CONFIGURACION));
        }

        /// <summary>
        /// Documentos CONTPAQi: por folio (@consecutivo) o creados entre @fechaInicio y @fechaFin (desde inicio: hasta @fechaFin), de unos datos fiscales si se indican
        /// </summary>
        public StringBuilder obtenerComprobantesContpaq(bool buscarFolio, long idDatosFiscales, bool desdeInicio)
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append("select A.idDocumentoContpaqi, A.idElemento, A.elemento, A.consecutivoElemento, A.serie, A.folio, A.fechaCreacion, ifnull(A.fechaElemento,'') as fechaElemento, A.monto, A.formaPago, ");
            cadena.Append("A.timbrado, A.idDocumento, A.rutaDocumentos, ifnull(A.mensaje,'') as mensaje, A.seccionada, A.usuarioCreacion, A.idDatosFiscales, A.nuevoProceso, A.idSucursal as idSucursalOrigen, ");
            // Elemento 2 takes its name and mail from the document's generic fields; other
            // elements take them from the linked tax data, '' when there is none.
            cadena.Append("ifnull(case when A.elemento=2 then A.razonSocialGenerica else B.nombreRazonSocial end,'') as nombre, ");
            cadena.Append("ifnull(case when A.elemento=2 then A.correoGenerico else B.correo end,'') as correo, ifnull(B.idCliente,0) as idCliente, ifnull(C.abreviatura,'') as abreviatura ");
            cadena.Append($"from {Tablas.CONTPAQI_DOCUMENTO} A ");
            cadena.Append($"left join {Tablas.DATOS_FISCALES} B on (A.idDatosFiscales=B.idDatosFiscales) ");
            cadena.Append($"left join {Tablas.SUCURSAL} C on (A.sucursalElemento=C.idSucursal) ");
            // buscarFolio wins: when true the date range and desdeInicio are ignored and only the
            // folio filters.
            if (buscarFolio)
            {
                cadena.Append("where A.folio=@consecutivo ");
            }
            else if (desdeInicio)
            {
                // Date filters compare 'yyyy-MM-dd' text, as in obtenerComprobantes; desdeInicio
                // keeps only the upper bound.
                cadena.Append("where DATE_FORMAT(A.fechaCreacion,'%Y-%m-%d')<=@fechaFin ");
            }
            else
            {
                cadena.Append("where DATE_FORMAT(A.fechaCreacion,'%Y-%m-%d') between @fechaInicio and @fechaFin ");
            }
            // Zero or negative leaves every tax data; the clause starts with and because one of
            // the three where clauses above is always present.
            if (idDatosFiscales > 0)
            {
                cadena.Append("and A.idDatosFiscales=@idDatosFiscales ");
            }
            cadena.Append("order by A.fechaCreacion, A.folio");
            return cadena;
        }

        public StringBuilder registrarProgramacionFactura()
        {
            // Both the id and fechaCreacion are bound from the caller; neither is generated by the
            // server here.
            return new StringBuilder(string.Format("insert into {0} (idProgramacionFactura,elemento,idElemento,idDatosFiscales,estatus,idSucursal,intentos,enviarCorreo,mensaje,usuarioCreacion,fechaCreacion,regimenFiscal,usoCfdi,metodoPago,formaPago,codigoPostal,codigoFacturacion,moneda,programacionCliente) values (@idProgramacionFactura,@elemento,@idElemento,@idDatosFiscales,@estatus,@idSucursal,@intentos,@enviarCorreo,@mensaje,@usuarioCreacion,@fechaCreacion,@regimenFiscal,@usoCfdi,@metodoPago,@formaPago,@codigoPostal,@codigoFacturacion,@moneda,@programacionCliente)", Tablas.PROGRAMACION_FACTURA));
        }

        /// <summary>
        /// Programación del elemento (@elemento, @idElemento), con el consecutivo y la fecha del ticket (elemento 0) o de la remisión
        /// </summary>
        public StringBuilder validarElementoProgramacionFactura()
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append("select A.idProgramacionFactura,A.elemento,A.idElemento,A.idDatosFiscales,A.estatus,A.idSucursal,A.intentos,A.enviarCorreo,ifnull(A.mensaje,'') as mensaje,A.usuarioCreacion,A.fechaCreacion, ");
            cadena.Append("ifnull(A.fechaModificacion,'') as fechaModificacion,ifnull(A.usuarioModificacion,'') as usuarioModificacion,A.regimenFiscal,A.usoCfdi,A.metodoPago,A.formaPago,A.codigoPostal,A.codigoFacturacion,A.moneda, ");
            // The two left joins try the same idElemento against remisiones and tickets; the case
            // picks the ticket for elemento 0 and the remision otherwise, with 0 when that row is
            // missing.
            cadena.Append("ifnull((case A.elemento when 0 then E.consecutivo else D.consecutivo end),0) as consecutivo, ");
            cadena.Append("ifnull((case A.elemento when 0 then E.fechaCreacion else D.fechaCreacion end),A.fechaCreacion) as fechaElemento ");
            cadena.Append($"from {Tablas.PROGRAMACION_FACTURA} A ");
            cadena.Append($"left join {Tablas.REMISION} D on (A.idElemento=D.idRemision) ");
            cadena.Append($"left join {Tablas.TICKET} E on (A.idElemento=E.idTicket) ");
            // Newest schedule first, so the first row is the latest one for that element.
            cadena.Append("where A.elemento=@elemento and A.idElemento=@idElemento order by A.fechaCreacion desc");
            return cadena;
        }

        public StringBuilder buscarProgramacionCodigoFactura()
        {
            // Also newest first; the same code may match several schedules.
            return new StringBuilder(string.Format("select idProgramacionFactura,elemento,idElemento,estatus from {0} where codigoFacturacion=@codigoFacturacion order by fechaCreacion desc", Tablas.PROGRAMACION_FACTURA));
        }

        public StringBuilder guardarSeccionFactura()
        {
            return new StringBuilder(string.Format("insert into {0} (idSeccionFactura,elemento,idElemento,numeroSeccion,serie,folio,monto,timbrado,fechaCreacion,usuarioCreacion) values (@idSeccionFactura,@elemento,@idElemento,@numeroSeccion,@serie,@folio,@monto,@timbrado,@fechaCreacion,@usuarioCreacion)", SECCION_FACTURA));
        }

        public StringBuilder guardarSeccionFacturaDocumento()
        {
            // The columns of guardarSeccionFactura plus idDocumentoContpaq.
            return new StringBuilder(string.Format("insert into {0} (idSeccionFactura,elemento,idElemento,numeroSeccion,serie,folio,monto,idDocumentoContpaq,timbrado,fechaCreacion,usuarioCreacion) values (@idSeccionFactura,@elemento,@idElemento,@numeroSeccion,@serie,@folio,@monto,@idDocumentoContpaq,@timbrado,@fechaCreacion,@usuarioCreacion)", SECCION_FACTURA));
        }

        public StringBuilder actualizarSeccionFactura()
        {
            // Changes only the amount and the creation data; folio, document and stamping are set
            // by actualizarDatosSeccionFactura.
            return new StringBuilder(string.Format("update {0} set monto=@monto,fechaCreacion=@fechaCreacion,usuarioCreacion=@usuarioCreacion where idSeccionFactura=@idSeccionFactura", SECCION_FACTURA));
        }

        public StringBuilder actualizarDatosSeccionFactura()
        {
            return new StringBuilder(string.Format("update {0} set folio=@folio,idDocumentoContpaq=@idDocumentoContpaq,timbrado=@timbrado where idSeccionFactura=@idSeccionFactura", SECCION_FACTURA));
        }

        /// <summary>
        /// Productos de las secciones; al actualizar se reemplazan los que la sección tenía
        /// </summary>
        public StringBuilder guardarProductosSeccionFactura(List<ProductoSeccionFactura> productos, bool actualizar)
        {
            StringBuilder cadena = new StringBuilder();
            if (actualizar)
            {
                // Each section id appears once thanks to Distinct; a section absent from the list
                // keeps its stored products.
                cadena.Append(string.Format("delete from {0} where idSeccionFactura in ({1}); ", PRODUCTO_SECCION_FACTURA, string.Join(",", productos.Select(x => x.idSeccionFactura).Distinct())));
            }
            cadena.Append(string.Format("insert into {0} (idSeccionFactura,idProducto,cantidad,precio,iva,total,numeroSeccion,codigoInterno,descripcion,productoReferencia,cantidadVenta,considerar,consecutivoPromocion,idIncidenciaCliente,idRemisionTicket) values ", PRODUCTO_SECCION_FACTURA));
            // Numbers are formatted with InvariantCulture, so decimals always print with a dot:
            // precio 12.5 stays 12.5 and never 12,5 under a comma culture. Text fields pass
            // through texto and are then quoted.
            cadena.Append(string.Join(",", productos.Select(x => string.Format(CultureInfo.InvariantCulture,
                "({0},{1},{2},{3},{4},{5},{6},'{7}','{8}',{9},{10},'{11}',{12},{13},{14})",
                x.idSeccionFactura, x.idProducto, x.cantidad, x.precio, x.iva, x.total, x.numeroSeccion, texto(x.codigoInterno), texto(x.descripcion),
                x.productoReferencia, x.cantidadVenta, texto(x.considerar), x.consecutivoPromocion, x.idIncidenciaCliente, x.idRemisionTicket))));
            // The result is one text: an optional delete, then one multi-row insert. The list must
            // not be empty, since with none the in list and the values list come out empty.
            cadena.Append(";");
            return cadena;
        }

        /// <summary>
        /// Quita el elemento (@idElemento) de las facturas consolidadas, o lo desliga de su documento CONTPAQi
        /// </summary>
        public StringBuilder desligarFacturaElemento(TipoElemento tipoElemento)
        {
            // Ninguno deletes the element's rows from the consolidated table whatever their type;
            // any other type keeps the documents and only sets idElemento to 0 on rows of that
            // type.
            if (tipoElemento == TipoElemento.Ninguno)
            {
                return new StringBuilder(string.Format("delete from {0} where idElemento=@idElemento", Tablas.CFDI_ELEMENTO_FACTURA));
            }
            return new StringBuilder(string.Format("update {0} set idElemento=0 where idElemento=@idElemento and elemento={1}", Tablas.CONTPAQI_DOCUMENTO, (int)tipoElemento));
        }

        /// <summary>
        /// Productos guardados en las secciones de la factura libre del elemento (@idElemento)
        /// </summary>
        public StringBuilder obtenerProductosOriginalesFacturaLibre()
        {
            // Ordered by section number, then by product row id inside each section.
            return new StringBuilder(string.Format("select A.idProducto,A.codigoInterno,A.cantidad,A.descripcion,A.precio,A.iva,A.total,A.productoReferencia,A.cantidadVenta,A.consecutivoPromocion,A.idIncidenciaCliente,A.considerar,A.idRemisionTicket from {0} A inner join {1} B on (A.idSeccionFactura=B.idSeccionFactura) where B.idElemento=@idElemento order by B.numeroSeccion, A.idProductoSeccionFactura", PRODUCTO_SECCION_FACTURA, SECCION_FACTURA));
        }

        public StringBuilder insertarDocumentoContpaqi()
        {
            // idDocumentoContpaqi is bound from the caller; both audit dates use now(), while
            // fechaElemento is bound.
            return new StringBuilder(string.Format("insert into {0} (idDocumentoContpaqi,elemento,idElemento,serie,folio,codigoConcepto,idSucursal,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,moneda,formaPago,metodoPago,regimenFiscal,usoCfdi,idEmpresaContpaq,rutaDocumentos,idDatosFiscales,consecutivoElemento,observaciones,seccionada,numeroSeccion,idSeccionFactura,monto,sucursalElemento,fechaElemento,seccionadaLibre,nuevoProceso) values (@idDocumentoContpaqi,@elemento,@idElemento,@serie,@folio,@codigoConcepto,@idSucursal,now(),@usuarioCreacion,now(),@usuarioModificacion,@moneda,@formaPago,@metodoPago,@regimenFiscal,@usoCfdi,@idEmpresaContpaq,@rutaDocumentos,@idDatosFiscales,@consecutivoElemento,@observaciones,@seccionada,@numeroSeccion,@idSeccionFactura,@monto,@sucursalElemento,@fechaElemento,@seccionadaLibre,@nuevoProceso)", Tablas.CONTPAQI_DOCUMENTO));
        }

        /// <summary>
        /// Liga el documento CONTPAQi (@idDocumentoContpaqi) con su elemento (@idElemento)
        /// </summary>
        public StringBuilder actualizarIdDocumento()
        {
            // Also sets an idElemento back after desligarFacturaElemento set it to 0.
            return new StringBuilder(string.Format("update {0} set idElemento=@idElemento where idDocumentoContpaqi=@idDocumentoContpaqi", Tablas.CONTPAQI_DOCUMENTO));
        }

        /// <summary>
        /// Control de factura que contiene al elemento (@idElemento) del tipo indicado
        /// </summary>
        public StringBuilder obtenerDocumentoPrincipal(TipoElemento tipoElemento)
        {
            // Rows with the higher esPrincipal come first, so a caller reading the first row gets
            // the principal link when one exists.
            return new StringBuilder(string.Format("select A.idControlFactura, B.idElemento, B.tipoElemento, A.tipoElemento as elementoFacturado from {0} A inner join {1} B on (A.idControlFactura=B.idControlFactura) where B.idElemento=@idElemento and B.tipoElemento={2} order by B.esPrincipal desc", ConsultaFacturas.CONTROL_FACTURA, ConsultaFacturas.CONTROL_FACTURA_ELEMENTO, (int)tipoElemento));
        }

        /// <summary>
        /// Resultado del proceso del documento: sus datos y su timbrado, y el timbrado de la sección (@idSeccionFactura)
        /// </summary>
        public StringBuilder obtenerDocumentoPrincipal(Documento documento)
        {
            StringBuilder cadena = new StringBuilder();
            // This overload builds two updates, not a select.
            cadena.Append($"update {Tablas.CONTPAQI_DOCUMENTO} set idDocumento=@idDocumento,usuarioModificacion=@usuarioModificacion,fechaModificacion=now(),moneda=@moneda,formaPago=@formaPago,metodoPago=@metodoPago,");
            cadena.Append("regimenFiscal=@regimenFiscal,usoCfdi=@usoCfdi,idDatosFiscales=@idDatosFiscales,observaciones=@observaciones,timbrado=@timbrado,documentosGenerados=@documentosGenerados,mensaje=@mensaje");
            // Only a stamped result writes the stamping user and time, so an unstamped run leaves
            // any earlier values.
            if (documento.timbrado)
            {
                cadena.Append(",usuarioTimbrado=@usuarioTimbrado,fechaTimbrado=now()");
            }
            cadena.Append(" where idDocumentoContpaqi=@idDocumentoContpaqi; ");
            // Copies the same @timbrado to the section and links it to the document; one set of
            // bound parameters serves both statements.
            cadena.Append($"update {SECCION_FACTURA} set timbrado=@timbrado,idDocumentoContpaq=@idDocumentoContpaqi where idSeccionFactura=@idSeccionFactura;");
            return cadena;
        }

        private static string texto(string valor)
        {
            // Backslashes are doubled first, then each ' becomes ''; null becomes ''. For example
            // O'Neil\x turns into O''Neil\\x.
            return (valor ?? "").Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
