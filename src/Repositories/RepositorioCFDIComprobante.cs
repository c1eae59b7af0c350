using Common.Catalogs;
using Common.Contpaqi;
using Common.Entities;
using Common.Facturacion40;
using Common.FacturacionCommon;
using Common.Objetos;
using Common.Querys;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Objetos = Common.Objetos;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioCFDIComprobante on top of RepositorioMaestro, which supplies the
    /// parameters and sqlParameters lists and the Execute helpers. The Execute helpers receive only
    /// SQL text and a connection type, so every placeholder has to be in the shared list before the
    /// call. Most lookups here return null when no row matches. The element-based
    /// buscarCodigoFactura is the exception: it returns an empty CodigoFactura instead. entityList
    /// and entityRemove always throw NotSupportedException.
    /// </summary>
    public class RepositorioCFDIComprobante : RepositorioMaestro, IRepositorioCFDIComprobante
    {
        /* CONSULTAS QUE INTERACTUAN CON LA BD */
        /* SELECTS */
        private StringBuilder selectObtenerId;
        /// <summary>
        /// Not assigned by the constructor. procesarElementosFactura rebuilds it on every call with
        /// the consolidated id written into the text, so it only ever holds the statement from the
        /// latest call.
        /// </summary>
        private StringBuilder insertarElementoConsolidado;
        private StringBuilder selectIdElementoConsolidado;

        /* INSERTS */
        private StringBuilder insert;
        /// <summary>
        /// This builder and the next four start out null. entityAdd assigns them on every insert,
        /// because their VALUES lists depend on how many concepts and transferred taxes the
        /// comprobante carries.
        /// </summary>
        private StringBuilder insertConceptos;
        /// <summary>
        /// Multi-row insert for the transferred taxes of all concepts. It is added to the batch
        /// only when at least one tax tuple was collected, because an empty VALUES list would leave
        /// the statement incomplete.
        /// </summary>
        private StringBuilder insertImpuestosTraslado;
        /// <summary>
        /// The emisor and receptor inserts are single-row statements. They travel in the same
        /// ExecuteNonQuery batch as the concept and tax inserts, so all detail rows of a
        /// comprobante are sent in one command.
        /// </summary>
        private StringBuilder insertEmisor;
        private StringBuilder insertReceptor;
        private StringBuilder insertExtras;

        /* SELECTS */
        private StringBuilder selectFolio;
        /// <summary>
        /// Marks a comprobante as stamped by storing its UUID. actualizarUuidComprobante uses it.
        /// </summary>
        private StringBuilder updateUuid;
        /// <summary>
        /// Finds a comprobante by remision and status. The SQL has no ORDER BY, so with several
        /// matches the caller gets whichever row the server returns first.
        /// </summary>
        private StringBuilder selectComprobante;
        /// <summary>
        /// entityUpdate runs the header update first and the receptor update second. The receptor
        /// update runs only when the header update matched a row.
        /// </summary>
        private StringBuilder updateComprobante;
        /// <summary>
        /// Keeps the usoCFDI copy in CFDI_COMPROBANTE_RECEPTOR in step with the header after an
        /// edit.
        /// </summary>
        private StringBuilder updateComprobanteReceptor;

        /* PROGRAMACION DE FACTURAS */
        /* INSERT */
        private StringBuilder insertMensajes;
        /// <summary>
        /// Stores only the cancellation detail. The status change lives in
        /// updateComprobanteCancelacion, so a full cancellation needs both guardarCancelacion and
        /// cancelarComprobante.
        /// </summary>
        private StringBuilder insertCancelacion;

        /* 	UPDATES */
        private StringBuilder updateComprobanteCancelacion;

        /* SELECTS */
        private StringBuilder selectComprobanteCancelacion;
        /// <summary>
        /// After construction the SQL still ends in a literal {0}. obtenerConfiguracionContpaqi
        /// fills it with an optional machine filter or an empty string.
        /// </summary>
        private StringBuilder selectConfiguracionContpaqi;
        /// <summary>
        /// After construction the SQL keeps two format slots: {1} in front for an optional counter
        /// increment and {0} inside obtenerSecuencia for the folio-type key.
        /// </summary>
        private StringBuilder selectFolioContpaqi;

        /* INSERTS */
        private StringBuilder insertarDocumentoContpaqi;

        /* UPDATES */
        private StringBuilder updateDocumentoContpaqi;
        /// <summary>
        /// Sets the stamp flag, date and user on a document row. The row is located by serie,
        /// folio, branch and elemento rather than by its id.
        /// </summary>
        private StringBuilder updateTimbradoDocumentoContpaqi;

        /* SELECTS */
        private StringBuilder selectValidarDocumentoContpaqi;
        /// <summary>
        /// Reads only stamped documents of an element. comprobanteElemento turns each row into a
        /// '#'-separated descriptor.
        /// </summary>
        private StringBuilder selectComprobanteContpaqi;

        /* UPDATES */
        private StringBuilder updateGeneracionDocumentosContpaqi;

        /* SELECTS */
        private StringBuilder selectValidarSerieContpaq;

        /* INSERTS */
        private StringBuilder insertarSerieContpaq;
        /// <summary>
        /// Inserts the invoice code for an element. guardarCodigoFactura then reads the row back to
        /// obtain its generated id.
        /// </summary>
        private StringBuilder insertarCodigoFactura;

        /* SELECTS */
        private StringBuilder selectCodigoFactura;

        /* UPDATES */
        private StringBuilder updateProgramacion;
        /// <summary>
        /// Links a client schedule to an element once that element exists. The schedule is updated
        /// by its id only.
        /// </summary>
        private StringBuilder updateProgramacionIdElementoCliente;
        /// <summary>
        /// Looks an invoice code up by its text alone, without element or branch, so the first
        /// matching row is returned.
        /// </summary>
        private StringBuilder selectCodigoFacturaPorCodigo;

        /* UPDATE */
        private StringBuilder updateDatosGenericos;

        /* UPDATE */
        private StringBuilder updateMensaje;

        /* CONSTRUCTOR */
        public RepositorioCFDIComprobante()
        {
            // The outer Format puts the literal text "{0}" where the alias goes, and callers later
            // fill it with the id column name: idComprobante, idProgramacionFactura or
            // idSeccionFactura. The value is @CODIGO_MODELO followed by the first 16 characters of
            // NOW(3) formatted as year, month, day, hour, minute, second and microseconds. That is
            // 14 digits down to the second plus the first two fractional digits, so the id
            // advances every hundredth of a second.
            selectObtenerId = new StringBuilder(string.Format("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as {0}", "{0}"));
            // Header insert for CFDI_COMPROBANTE. idComprobante is in the column list, so the
            // value must already be in @idComprobante, either from the caller or from
            // selectObtenerId in entityAdd.
            insert = new StringBuilder(string.Format("insert into {0} (idComprobante,idRemision,idEmisor,version,serie,folio,fecha,formaPago,subtotal,descuento,moneda,tipoCambio,total,tipoDeComprobante,metodoPago,lugarExpedicion,noCertificado,confirmacion,estatus,usoCFDI,fechaCreacion,exportacion,regimenFiscalReceptor) values (@idComprobante,@idRemision,@idEmisor,@version,@serie,@folio,@fecha,@formaPago,@subtotal,@descuento,@moneda,@tipoCambio,@total,@tipoDeComprobante,@metodoPago,@lugarExpedicion,@noCertificado,@confirmacion,@estatus,@usoCFDI,@fechaCreacion,@exportacion,@regimenFiscalReceptor)", Objetos.Tablas.CFDI_COMPROBANTE));
            // Two statements in one command: the folio of the emisor and serie is incremented,
            // then read back, so the caller always receives the advanced number. Example: a stored
            // folio of 41 becomes 42, and 42 is returned. If no row matches, the update changes
            // nothing and the select returns no rows.
            selectFolio = new StringBuilder(string.Format("update {0} set folio=folio+1 where idEmisor=@idEmisor and serie=@serie; select folio from {0} where idEmisor=@idEmisor and serie=@serie;", Objetos.Tablas.CFDI_FOLIO_COMPROBANTE));
            // The caller binds estatus and fechaModificacion together with the UUID, so the status
            // and the stamp identifier change in a single statement.
            updateUuid = new StringBuilder(string.Format("update {0} set UUID=@UUID,estatus=@estatus,fechaModificacion=@fechaModificacion where idComprobante=@idComprobante", Objetos.Tablas.CFDI_COMPROBANTE));
            // Returns only the columns that obtenerComprobante maps, filtered by remision and
            // status. Amounts are selected but not copied into the entity by that method.
            selectComprobante = new StringBuilder(string.Format("select idComprobante,idRemision,idEmisor,version,serie,folio,fecha,formaPago,subtotal,descuento,moneda,tipoCambio,total,tipoDeComprobante,metodoPago,lugarExpedicion,noCertificado,confirmacion,UUID,estatus,usoCFDI,exportacion,regimenFiscalReceptor from {0} where idRemision=@idRemision and estatus=@estatus", Objetos.Tablas.CFDI_COMPROBANTE));
            // Only the date, CFDI use, export code and receiver regime of a header can change
            // through this statement. Amounts, serie and folio stay as inserted.
            updateComprobante = new StringBuilder(string.Format("update {0} set fecha=@fecha,usoCFDI=@usoCFDI,fechaModificacion=@fechaModificacion,exportacion=@exportacion,regimenFiscalReceptor=@regimenFiscalReceptor where idComprobante=@idComprobante", Objetos.Tablas.CFDI_COMPROBANTE));
            // Updates the receptor row of the same comprobante so its usoCFDI matches the header
            // edit.
            updateComprobanteReceptor = new StringBuilder(string.Format("update {0} set usoCFDI=@usoCFDI where idComprobante=@idComprobante", Objetos.Tablas.CFDI_COMPROBANTE_RECEPTOR));
            // Inserts one message row. The date and user come from the CfdiMensajes object, not
            // from the server clock.
            insertMensajes = new StringBuilder(string.Format("insert into {0} (idComprobante,idRemision,serie,folio,codigoMensaje,mensaje,fecha,usuario) values (@idComprobante,@idRemision,@serie,@folio,@codigoMensaje,@mensaje,@fecha,@usuario)", Objetos.Tablas.CFDI_MENSAJES));
            // Inserts one cancellation detail row with reason key, comments, user and date.
            insertCancelacion = new StringBuilder(string.Format("insert into {0} (idComprobante,claveMotivo,comentariosCancelacion,usuarioCancelacion,fechaCancelacion) values (@idComprobante,@claveMotivo,@comentariosCancelacion,@usuarioCancelacion,@fechaCancelacion)", Objetos.Tablas.CFDI_COMPROBANTE_CANCELACION));
            // Changes the header status and modification date. cancelarComprobante binds
            // EstatusCfdi.Cancelada for the status.
            updateComprobanteCancelacion = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion where idComprobante=@idComprobante", Objetos.Tablas.CFDI_COMPROBANTE));
            // Reads the cancellation detail of a comprobante. obtenerComprobanteCancelacion maps
            // only the first row.
            selectComprobanteCancelacion = new StringBuilder(string.Format("select idComprobanteCancelacion,idComprobante,claveMotivo,comentariosCancelacion,usuarioCancelacion,fechaCancelacion from {0} where idComprobante=@idComprobante", Objetos.Tablas.CFDI_COMPROBANTE_CANCELACION));
            // The constructor's Format writes in the table name and turns {1} into a literal {0}
            // for the extra filter. The SQL itself only accepts rows with estatus=1 for the given
            // sistema and branch.
            selectConfiguracionContpaqi = new StringBuilder(
                string.Format("select idConfiguracionContpaq, SdkRutaEjecutables, SdkSistema, SdkUsuario, SdkClave, SdkRutaEmpresa, SdkRutaReporte,SdkRutaComprobantes,sistemaOrigen,codigoConcepto,serie,passwordEmisor,maquina,idSucursal,tipo,sistema,url,estatus,idEmpresaContpaq from {0} where sistema=@sistema and estatus=1 and idSucursal=@idSucursal {1}", Objetos.Tablas.CONTPAQI_CONFIGURACION, "{0}"));
            // After the first Format, the template starts with a {1} slot and has a {0} slot
            // inside obtenerSecuencia('...'). Callers Format it again with the folio-type key and
            // an optional increment statement. Because the increment comes before the select in
            // the same batch, the folio read back is the advanced one. The same row returns three
            // new ids, each built from a different model-code parameter plus the 16-character
            // timestamp, and consecutivoElemento, which becomes 0 when obtenerSecuencia yields
            // NULL. No row comes back when CONTPAQI_FOLIO lacks that branch, serie, company and
            // concept.
            selectFolioContpaqi = new StringBuilder(string.Format(@"{2} select folio, CONCAT(@CODIGO_MODELO_SECCION_FACTURA,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idSeccionFactura, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDocumentoContpaqi,CONCAT(@CODIGO_MODELO_CONSOLIDADO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idElementoConsolidado,ifnull(obtenerSecuencia('{1}',@idSucursal),0) as consecutivoElemento from {0} where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto;", Objetos.Tablas.CONTPAQI_FOLIO, "{0}", "{1}"));
            // Built without string.Format, so the SQL has no format slots and can be run as is.
            // Only @CODIGO_MODELO_CONSOLIDADO must be bound.
            selectIdElementoConsolidado = new StringBuilder(@"select CONCAT(@CODIGO_MODELO_CONSOLIDADO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idElementoConsolidado ");
            // Document insert with 26 placeholders. Callers must bind every one of them, including
            // the section fields, sucursalElemento, fechaElemento and seccionadaLibre, even for
            // documents that are not sectioned.
            insertarDocumentoContpaqi = new StringBuilder(string.Format("insert into {0} (idDocumentoContpaqi,elemento,idElemento,serie,folio,codigoConcepto,idSucursal,fechaCreacion,usuarioCreacion,moneda,formaPago,metodoPago,regimenFiscal,usoCfdi,idEmpresaContpaq,rutaDocumentos,idDatosFiscales,consecutivoElemento,observaciones,seccionada,numeroSeccion,idSeccionFactura,monto,sucursalElemento,fechaElemento,seccionadaLibre) values(@idDocumentoContpaqi,@elemento,@idElemento,@serie,@folio,@codigoConcepto,@idSucursal,@fechaCreacion,@usuarioCreacion,@moneda,@formaPago,@metodoPago,@regimenFiscal,@usoCfdi,@idEmpresaContpaq,@rutaDocumentos,@idDatosFiscales,@consecutivoElemento,@observaciones,@seccionada,@numeroSeccion,@idSeccionFactura,@monto,@sucursalElemento,@fechaElemento,@seccionadaLibre)", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Located by serie, folio, branch and elemento, so documento.folio must be the stored
            // folio for the update to match anything.
            updateDocumentoContpaqi = new StringBuilder(string.Format("update {0} set idDocumento=@idDocumento,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion,moneda=@moneda,formaPago=@formaPago,metodoPago=@metodoPago,regimenFiscal=@regimenFiscal,usoCfdi=@usoCfdi,idDatosFiscales=@idDatosFiscales,observaciones=@observaciones where serie=@serie and folio=@folio and idSucursal=@idSucursal and elemento=@elemento", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Uses the same composite key as updateDocumentoContpaqi, so a document whose folio
            // changed after loading would not be matched.
            updateTimbradoDocumentoContpaqi = new StringBuilder(string.Format("update {0} set timbrado=@timbrado,fechaTimbrado=@fechaTimbrado,usuarioTimbrado=@usuarioTimbrado where serie=@serie and folio=@folio and idSucursal=@idSucursal and elemento=@elemento", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // The constructor turns {1} into a literal {0}. Callers fill it with a section filter,
            // an idDocumentoContpaqi filter or an empty string, which decides whether sectioned
            // rows are told apart.
            selectValidarDocumentoContpaqi = new StringBuilder(string.Format("select idDocumentoContpaqi, elemento, idElemento, serie, folio, codigoConcepto, idSucursal, idDocumento, fechaCreacion, usuarioCreacion, fechaModificacion, usuarioModificacion, timbrado, fechaTimbrado, usuarioTimbrado, moneda, formaPago, metodoPago, regimenFiscal, usoCfdi, documentosGenerados,idEmpresaContpaq,idDatosFiscales,consecutivoElemento,razonSocialGenerica,correoGenerico,observaciones,seccionada,numeroSeccion,idSeccionFactura,monto,seccionadaLibre,mensaje from {0} where elemento=@elemento and idElemento=@idElemento and serie=@serie and idSucursal=@idSucursal and codigoConcepto=@codigoConcepto {1}", Objetos.Tablas.CONTPAQI_DOCUMENTO, "{0}"));
            // Returns the serie, folio, path, section number and amount of each stamped document
            // of an element, one row per stamped section.
            selectComprobanteContpaqi = new StringBuilder(string.Format("select serie,folio,rutaDocumentos,numeroSeccion,monto from {0} where idElemento=@idElemento and elemento=@elemento and timbrado=1", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Records whether the output documents were generated, together with a message, using
            // the serie, folio, branch and elemento key.
            updateGeneracionDocumentosContpaqi = new StringBuilder(string.Format("update {0} set documentosGenerados=@documentosGenerados,mensaje=@mensaje where serie=@serie and folio=@folio and idSucursal=@idSucursal and elemento=@elemento", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Checks whether a folio counter exists for a branch, serie, company and concept
            // before any folio is drawn.
            selectValidarSerieContpaq = new StringBuilder(string.Format("select serie,folio from {0} where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto", Objetos.Tablas.CONTPAQI_FOLIO));
            // A new counter row starts at folio 0, so the first increment in selectFolioContpaqi
            // gives folio 1.
            insertarSerieContpaq = new StringBuilder(string.Format("insert into {0}(serie, folio, idSucursal, idEmpresaContpaq, codigoConcepto) values (@serie, 0, @idSucursal, @idEmpresaContpaq, @codigoConcepto);", Objetos.Tablas.CONTPAQI_FOLIO));
            // The estatus written here is the caller's value, not a fixed one.
            insertarCodigoFactura = new StringBuilder(string.Format("insert into {0}(elemento,idElemento,codigoFacturacion,idSucursal,estatus) values (@elemento,@idElemento,@codigoFacturacion,@idSucursal,@estatus);", Objetos.Tablas.CODIGO_FACTURA));
            // Looks the code up by element type, element id and branch. buscarCodigoFactura maps
            // only the first row.
            selectCodigoFactura = new StringBuilder(string.Format("select idCodigoFactura,elemento,idElemento,codigoFacturacion,idSucursal,estatus from {0} where elemento=@elemento and idElemento=@idElemento and idSucursal=@idSucursal", Objetos.Tablas.CODIGO_FACTURA));
            // Adds one to intentos on every execution, so each call counts as one more attempt.
            // listadoProgramacion can leave out rows whose count has passed 4.
            updateProgramacion = new StringBuilder(string.Format("update {0} set idDocumentoContpaq=@idDocumentoContpaq,estatus=@estatus,mensaje=@mensaje,usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion,intentos=intentos+1 where elemento=@elemento and idElemento=@idElemento and idSucursal=@idSucursal and idProgramacionFactura=@idProgramacionFactura", Objetos.Tablas.PROGRAMACION_FACTURA));
            // Reads a code by its text only. The trailing space has no effect on the SQL.
            selectCodigoFacturaPorCodigo = new StringBuilder(string.Format("select idCodigoFactura,elemento,idElemento,codigoFacturacion,idSucursal,estatus from {0} where codigoFacturacion=@codigoFacturacion ", Objetos.Tablas.CODIGO_FACTURA));
            // Stores the generic business name and email for a counter document, using the same
            // composite key as the other document updates.
            updateDatosGenericos = new StringBuilder(string.Format("update {0} set razonSocialGenerica=@razonSocialGenerica,correoGenerico=@correoGenerico where serie=@serie and folio=@folio and idSucursal=@idSucursal and elemento=@elemento", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Updates only the message, and locates the row by serie, folio and
            // idDocumentoContpaqi rather than by branch and elemento.
            updateMensaje = new StringBuilder(string.Format("update {0} set mensaje=@mensaje where serie=@serie and folio=@folio and idDocumentoContpaqi=@idDocumentoContpaqi", Objetos.Tablas.CONTPAQI_DOCUMENTO));
            // Sets the element id, message and status of one schedule, located by its own id only.
            updateProgramacionIdElementoCliente = new StringBuilder(string.Format("update {0} set idElemento=@idElemento,mensaje=@mensaje,estatus=@estatus where idProgramacionFactura=@idProgramacionFactura", Objetos.Tablas.PROGRAMACION_FACTURA));
        }

        /* FIN CONSTRUCTOR */
        public int actualizarUuidComprobante(long idComprobante, string UUID, TipoConexion tipoConexion)
        {
            int resultado = 0;

            // A fresh list per call keeps parameters from an earlier method out of this update.
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idComprobante", idComprobante));
            parameters.Add(new MySqlParameter("@UUID", UUID));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            // The status is always EstatusCfdi.Timbrada, whatever the comprobante held before. The
            // return is the affected row count: 0 when no comprobante has that id.
            parameters.Add(new MySqlParameter("@estatus", EstatusCfdi.Timbrada));

            //ejecutamos comando
            resultado = ExecuteNonQuery(updateUuid.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Lists every stamped document of one element as a '#'-separated string with six fields.
        /// </summary>
        public List<string> comprobanteElemento(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            List<string> comprobantes = new List<string>();
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", tipoElemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectComprobanteContpaqi.ToString(), tipoConexion);
            // Returns null, not an empty list, when the element has no stamped document, so
            // callers must test for null before iterating.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return null;

            }
            else
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // The fields are serie+folio, rutaDocumentos, serie, folio, "Sección n" and
                    // monto. Example: serie A, folio 15, section 2 and monto 100 give
                    // "A15#<ruta>#A#15#Sección 2#100".
                    comprobantes.Add(row["serie"].ToString() + row["folio"].ToString() + "#" + row["rutaDocumentos"].ToString() + "#" + row["serie"].ToString() + "#" + row["folio"].ToString() + "#Sección " + row["numeroSeccion"].ToString() + "#" + row["monto"].ToString());
                }

                return comprobantes;
            }
        }

        /// <summary>
        /// Inserts a comprobante header and then, in one batch, its concepts, transferred taxes,
        /// emisor and receptor. Returns the comprobante id when the header insert affected a row,
        /// and 0 when id generation or the header insert fails. An id is generated only when it is
        /// 0 and the connection is Local. On Remota the caller's id is used as given.
        /// </summary>
        public long entityAdd(Comprobante40 comprobante, TipoConexion tipoConexion)
        {
            long resultado = 0;

            parameters = new List<MySqlParameter>();

            if (comprobante.idComprobante == 0 && tipoConexion == TipoConexion.Local)
            {
                // The entity's CODIGO_MODELO becomes the id prefix in selectObtenerId, and the
                // column alias is set to idComprobante just below.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", comprobante.CODIGO_MODELO));

                //obtenemos id
                DataTable dt = ExecuteReaderParameters(String.Format(selectObtenerId.ToString(), "idComprobante"), tipoConexion);

                // No row means no id could be produced. Nothing is inserted and 0 is returned.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return resultado;
                }

                DataRow dr = dt.Rows[0];

                // The new id is written back to the entity, so the detail rows share it and the
                // caller can reuse it, for example for a later insert on the Remota connection.
                comprobante.idComprobante = long.Parse(dr["idComprobante"].ToString());
            }

            // Removes the @CODIGO_MODELO binding so the header insert binds only its own
            // placeholders.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idComprobante", comprobante.idComprobante));
            parameters.Add(new MySqlParameter("@idRemision", comprobante.idRemision));
            // Emisor and Receptor must be non-null. The header takes idEmisor from Emisor, and
            // usoCFDI and regimenFiscalReceptor from Receptor.
            parameters.Add(new MySqlParameter("@idEmisor", comprobante.Emisor.idEmisor));
            parameters.Add(new MySqlParameter("@version", comprobante.Version));
            parameters.Add(new MySqlParameter("@serie", comprobante.Serie));
            parameters.Add(new MySqlParameter("@folio", comprobante.Folio));
            parameters.Add(new MySqlParameter("@fecha", comprobante.Fecha));
            parameters.Add(new MySqlParameter("@formaPago", comprobante.FormaPago));
            parameters.Add(new MySqlParameter("@subtotal", comprobante.SubTotal));
            parameters.Add(new MySqlParameter("@descuento", comprobante.Descuento));
            parameters.Add(new MySqlParameter("@moneda", comprobante.Moneda));
            parameters.Add(new MySqlParameter("@tipoCambio", comprobante.TipoCambio));
            parameters.Add(new MySqlParameter("@total", comprobante.Total));
            parameters.Add(new MySqlParameter("@tipoDeComprobante", comprobante.TipoDeComprobante));
            parameters.Add(new MySqlParameter("@metodoPago", comprobante.MetodoPago));
            parameters.Add(new MySqlParameter("@lugarExpedicion", comprobante.LugarExpedicion));
            parameters.Add(new MySqlParameter("@noCertificado", comprobante.NoCertificado));
            parameters.Add(new MySqlParameter("@confirmacion", comprobante.Confirmacion));
            parameters.Add(new MySqlParameter("@estatus", comprobante.estatus));
            parameters.Add(new MySqlParameter("@usoCFDI", comprobante.Receptor.UsoCFDI));
            // The creation time is the application clock at the moment of the insert, not a value
            // carried by the entity.
            parameters.Add(new MySqlParameter("@fechaCreacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@exportacion", comprobante.Exportacion));
            parameters.Add(new MySqlParameter("@regimenFiscalReceptor", comprobante.Receptor.RegimenFiscalReceptor));

            //ejecutamos comando
            int resultadoInsert = ExecuteNonQuery(insert.ToString(), tipoConexion);

            // Detail rows are written only after the header insert affected at least one row, so
            // no detail ever exists without its header.
            if (resultadoInsert > 0)
            {
                // Both builders are recreated on every call, so tuples from a previous comprobante
                // never leak into this batch.
                insertConceptos = new StringBuilder(string.Format("insert into {0} (idComprobante,consecutivo,claveProdServ,noIdentificacion,cantidad,claveUnidad,unidad,valorUnitario,importe,descuento) values ", Objetos.Tablas.CFDI_COMPROBANTE_CONCEPTO));
                insertImpuestosTraslado = new StringBuilder(string.Format(" insert into {0} (idComprobante,consecutivo,base,impuesto,tipoFactor,tasaCuota,importe) values ", Objetos.Tablas.CFDI_COMPROBANTE_IMPUESTO_TRASLADO));

                List<string> valoresConceptos = new List<string>();
                List<string> valoresTraslados = new List<string>();

                parameters.Clear();
                // A single @idComprobante binding serves every VALUES tuple of all four detail
                // inserts.
                parameters.Add(new MySqlParameter("@idComprobante", comprobante.idComprobante));

                // Separate counters name concept placeholders C0, C1, … and tax placeholders T0,
                // T1, … across all concepts, keeping names unique within the single batch.
                // Example: two concepts, the first with two taxes and the second with one, produce
                // C0 and C1 for concepts and T0, T1 and T2 for taxes.
                int indiceConcepto = 0;
                int indiceTraslado = 0;

                foreach (var concepto in comprobante.Conceptos)
                {
                    valoresConceptos.Add(string.Format("(@idComprobante,@consecutivoC{0},@claveProdServC{0},@noIdentificacionC{0},@cantidadC{0},@claveUnidadC{0},@unidadC{0},@valorUnitarioC{0},@importeC{0},@descuentoC{0})", indiceConcepto));
                    parameters.Add(new MySqlParameter("@consecutivoC" + indiceConcepto, concepto.consecutivo));
                    parameters.Add(new MySqlParameter("@claveProdServC" + indiceConcepto, concepto.ClaveProdServ));
                    parameters.Add(new MySqlParameter("@noIdentificacionC" + indiceConcepto, concepto.NoIdentificacion));
                    parameters.Add(new MySqlParameter("@cantidadC" + indiceConcepto, concepto.Cantidad));
                    parameters.Add(new MySqlParameter("@claveUnidadC" + indiceConcepto, concepto.ClaveUnidad));
                    parameters.Add(new MySqlParameter("@unidadC" + indiceConcepto, concepto.Unidad));
                    parameters.Add(new MySqlParameter("@valorUnitarioC" + indiceConcepto, concepto.ValorUnitario));
                    parameters.Add(new MySqlParameter("@importeC" + indiceConcepto, concepto.Importe));
                    parameters.Add(new MySqlParameter("@descuentoC" + indiceConcepto, concepto.Descuento));
                    indiceConcepto++;

                    // A concept with no Impuestos object adds no tax tuples. If Impuestos is set
                    // but its Traslados list is null, the foreach throws a NullReferenceException.
                    if (concepto.Impuestos != null)
                    {
                        foreach (var traslado in concepto.Impuestos.Traslados)
                        {
                            valoresTraslados.Add(string.Format("(@idComprobante,@consecutivoT{0},@baseT{0},@impuestoT{0},@tipoFactorT{0},@tasaOCuotaT{0},@importeT{0})", indiceTraslado));
                            parameters.Add(new MySqlParameter("@consecutivoT" + indiceTraslado, traslado.consecutivo));
                            parameters.Add(new MySqlParameter("@baseT" + indiceTraslado, traslado.Base));
                            parameters.Add(new MySqlParameter("@impuestoT" + indiceTraslado, traslado.Impuesto));
                            parameters.Add(new MySqlParameter("@tipoFactorT" + indiceTraslado, traslado.TipoFactor));
                            parameters.Add(new MySqlParameter("@tasaOCuotaT" + indiceTraslado, traslado.TasaOCuota));
                            parameters.Add(new MySqlParameter("@importeT" + indiceTraslado, traslado.Importe));
                            indiceTraslado++;
                        }
                    }
                }
                // Tuples are comma-joined and each statement ends with ';' so the four inserts can
                // be concatenated into one command text.
                insertConceptos.Append(string.Join(",", valoresConceptos));
                insertConceptos.Append(";");
                insertImpuestosTraslado.Append(string.Join(",", valoresTraslados));
                insertImpuestosTraslado.Append(";");

                // The emisor placeholders use the emisor prefix and the receptor ones the receptor
                // prefix, so both rows bind in one batch without name clashes.
                insertEmisor = new StringBuilder(string.Format(" insert into {0} (idComprobante,rfc,nombre,regimenFiscal) values ", Objetos.Tablas.CFDI_COMPROBANTE_EMISOR));
                insertEmisor.Append("(@idComprobante,@emisorRfc,@emisorNombre,@emisorRegimenFiscal);");
                parameters.Add(new MySqlParameter("@emisorRfc", comprobante.Emisor.Rfc));
                parameters.Add(new MySqlParameter("@emisorNombre", comprobante.Emisor.Nombre));
                parameters.Add(new MySqlParameter("@emisorRegimenFiscal", comprobante.Emisor.RegimenFiscal));

                insertReceptor = new StringBuilder(string.Format(" insert into {0} (idComprobante,rfc,nombre,residenciaFiscal,numRegIdTrib,usoCFDI) values ", Objetos.Tablas.CFDI_COMPROBANTE_RECEPTOR));
                insertReceptor.Append("(@idComprobante,@receptorRfc,@receptorNombre,@receptorResidenciaFiscal,@receptorNumRegIdTrib,@receptorUsoCFDI);");
                parameters.Add(new MySqlParameter("@receptorRfc", comprobante.Receptor.Rfc));
                parameters.Add(new MySqlParameter("@receptorNombre", comprobante.Receptor.Nombre));
                parameters.Add(new MySqlParameter("@receptorResidenciaFiscal", comprobante.Receptor.ResidenciaFiscal));
                parameters.Add(new MySqlParameter("@receptorNumRegIdTrib", comprobante.Receptor.NumRegIdTrib));
                parameters.Add(new MySqlParameter("@receptorUsoCFDI", comprobante.Receptor.UsoCFDI));

                //ejecutamos comando
                int resultadoComplementos = ExecuteNonQuery(insertConceptos.ToString() + (valoresTraslados.Count > 0 ? insertImpuestosTraslado.ToString() : "") + insertEmisor.ToString() + insertReceptor.ToString(), tipoConexion);

                // The returned value is the comprobante id, decided by the header insert alone.
                resultado = comprobante.idComprobante;
            }

            return resultado;

        }

        public IEnumerable<Comprobante40> entityList()
        {
            // Not supported by this repository. Calling entityList or entityRemove always throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Comprobante40 comprobante, TipoConexion tipoConexion)
        {
            long resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idComprobante", comprobante.idComprobante));
            parameters.Add(new MySqlParameter("@usoCFDI", comprobante.Receptor.UsoCFDI));
            parameters.Add(new MySqlParameter("@fecha", comprobante.Fecha));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@exportacion", comprobante.Exportacion));
            parameters.Add(new MySqlParameter("@regimenFiscalReceptor", comprobante.Receptor.RegimenFiscalReceptor));

            //ejecutamos comando
            resultado = ExecuteNonQuery(updateComprobante.ToString(), tipoConexion);

            // The receptor row is touched only after the header update matched a row, so an
            // unknown id changes nothing.
            if (resultado > 0)
            {
                //ejecutamos comando
                resultado = ExecuteNonQuery(updateComprobanteReceptor.ToString(), tipoConexion);

                // The id replaces the receptor row count, so callers get the id whether or not a
                // receptor row existed.
                resultado = comprobante.idComprobante;
            }

            return resultado;

        }

        /// <summary>
        /// Returns the next folio for an emisor and serie, advancing the counter on every call. It
        /// returns 0 when no counter row exists for that pair. Two calls in a row give consecutive
        /// numbers, and a folio drawn but never used is not given back.
        /// </summary>
        public int obtenerFolioFiscal(string serie, int idEmisor, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idEmisor", idEmisor));
            parameters.Add(new MySqlParameter("@serie", serie));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectFolio.ToString(), tipoConexion);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return resultado;

            }
            else
            {
                DataRow row = dataTable.Rows[0];

                // int.Parse throws if the stored folio is not an integer that fits in an int.
                resultado = int.Parse(row["folio"].ToString());

                return resultado;
            }
        }

        /// <summary>
        /// Builds a partial Comprobante40 from the first row with the given remision and status. It
        /// fills ids, version, serie, folio, payment, currency, type, place, export code, and a
        /// Receptor holding only usoCFDI and regimen. Amounts, Emisor, Conceptos and the stamp are
        /// left unset. Returns null when no row matches.
        /// </summary>
        public Comprobante40 obtenerComprobante(long idRemision, EstatusCfdi estatus, TipoConexion tipoConexion)
        {
            Comprobante40 comprobante = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@estatus", estatus));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectComprobante.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                comprobante = new Comprobante40();

                comprobante.idComprobante = long.Parse(row["idComprobante"].ToString());
                comprobante.idRemision = long.Parse(row["idRemision"].ToString());
                comprobante.Version = row["version"].ToString();
                comprobante.Serie = row["serie"].ToString();
                comprobante.Folio = row["folio"].ToString();
                comprobante.FormaPago = row["formaPago"].ToString();
                comprobante.Moneda = row["moneda"].ToString();
                comprobante.TipoDeComprobante = row["tipoDeComprobante"].ToString();
                comprobante.MetodoPago = row["metodoPago"].ToString();
                comprobante.LugarExpedicion = row["lugarExpedicion"].ToString();

                comprobante.Receptor = new ComprobanteReceptor40()
                {
                    UsoCFDI = row["usoCFDI"].ToString(),
                    RegimenFiscalReceptor = row["regimenFiscalReceptor"].ToString()
                };
                comprobante.Exportacion = row["exportacion"].ToString();
            }

            return comprobante;

        }

        /// <summary>
        /// Inserts one message row for a comprobante and returns the affected count. The message
        /// date and user are taken from cfdiMensajes as given.
        /// </summary>
        public int guardarMensaje(CfdiMensajes cfdiMensajes, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idComprobante", cfdiMensajes.idComprobante));
            parameters.Add(new MySqlParameter("@idRemision", cfdiMensajes.idRemision));
            parameters.Add(new MySqlParameter("@serie", cfdiMensajes.serie));
            parameters.Add(new MySqlParameter("@folio", cfdiMensajes.folio));
            parameters.Add(new MySqlParameter("@codigoMensaje", cfdiMensajes.codigoMensaje));
            parameters.Add(new MySqlParameter("@mensaje", cfdiMensajes.mensaje));
            parameters.Add(new MySqlParameter("@fecha", cfdiMensajes.fecha));
            parameters.Add(new MySqlParameter("@usuario", cfdiMensajes.usuario));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(insertMensajes.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Lists comprobantes created in a date range. The bounds are sent as yyyy-MM-dd text, so
        /// only the calendar day of each DateTime matters. Returns an empty list, never null, when
        /// nothing matches.
        /// </summary>
        public IEnumerable<CatalogoComprobantes> obtenerComprobantes(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().obtenerComprobantes().ToString(), tipoConexion);

            List<CatalogoComprobantes> listado = new List<CatalogoComprobantes>();

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // filtro joins nombre, the consecutivo column, serie, folio and UUID in upper
                    // case for text search. The query must return both consecutivo and
                    // consecutivoElemento: the filter reads the first and the field reads the
                    // second. estatus and elemento are cast from their stored integer codes.
                    listado.Add(new CatalogoComprobantes()
                    {
                        idElemento = long.Parse(dataRow["idElemento"].ToString()),
                        nombre = dataRow["nombre"].ToString(),
                        consecutivoElemento = int.Parse(dataRow["consecutivoElemento"].ToString()),
                        serie = dataRow["serie"].ToString(),
                        folio = int.Parse(dataRow["folio"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString()),
                        UUID = dataRow["UUID"].ToString(),
                        filtro = $"{dataRow["nombre"].ToString()} {dataRow["consecutivo"].ToString()} {dataRow["serie"].ToString()} {dataRow["folio"].ToString()} {dataRow["UUID"].ToString()}".ToUpper(),
                        correo = dataRow["correo"].ToString(),
                        estatus = (EstatusCfdi)int.Parse(dataRow["estatus"].ToString()),
                        idComprobante = long.Parse(dataRow["idComprobante"].ToString()),
                        elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString())

                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Loads one comprobante by id, with enough data to display it: the header fields, Receptor
        /// and Emisor with RFC and name, the UUID inside TimbreFiscalDigital, the total and the
        /// status. Returns null when the id is unknown.
        /// </summary>
        public Comprobante40 obtenerComprobantePorId(long idComprobante, TipoConexion tipoConexion)
        {
            Comprobante40 comprobante = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idComprobante", idComprobante));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().obtenerComprobantePorId().ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                comprobante = new Comprobante40();

                comprobante.idComprobante = long.Parse(row["idComprobante"].ToString());
                comprobante.idRemision = long.Parse(row["idRemision"].ToString());
                comprobante.Version = row["version"].ToString();
                comprobante.Serie = row["serie"].ToString();
                comprobante.Folio = row["folio"].ToString();
                comprobante.FormaPago = row["formaPago"].ToString();
                comprobante.Moneda = row["moneda"].ToString();
                comprobante.TipoDeComprobante = row["tipoDeComprobante"].ToString();
                comprobante.MetodoPago = row["metodoPago"].ToString();
                comprobante.LugarExpedicion = row["lugarExpedicion"].ToString();

                comprobante.Receptor = new ComprobanteReceptor40()
                {
                    UsoCFDI = row["usoCFDI"].ToString(),
                    Rfc = row["receptorRfc"].ToString(),
                    Nombre = row["nombreReceptor"].ToString(),
                };

                comprobante.TimbreFiscalDigital = new TimbreFiscalDigital40()
                {
                    UUID = row["UUID"].ToString()
                };

                comprobante.Emisor = new ComprobanteEmisor40()
                {
                    idEmisor = int.Parse(row["idEmisor"].ToString()),
                    Rfc = row["emisorRfc"].ToString(),
                    Nombre = row["nombreEmisor"].ToString()
                };

                // Fecha stays as the text returned by the database, while Total is parsed with
                // decimal.Parse under the current culture.
                comprobante.Fecha = row["fecha"].ToString();
                comprobante.Total = decimal.Parse(row["total"].ToString());
                comprobante.estatus = (EstatusCfdi)int.Parse(row["estatus"].ToString());

            }

            return comprobante;

        }

        /// <summary>
        /// Inserts the cancellation detail only; the header status is left as it was.
        /// motivoCancelacion must be non-null because its claveMotivo is bound.
        /// </summary>
        public int guardarCancelacion(CfdiComprobanteCancelacion cfdiComprobanteCancelacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idComprobante", cfdiComprobanteCancelacion.idComprobante));
            parameters.Add(new MySqlParameter("@claveMotivo", cfdiComprobanteCancelacion.motivoCancelacion.claveMotivo));
            parameters.Add(new MySqlParameter("@comentariosCancelacion", cfdiComprobanteCancelacion.comentariosCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", cfdiComprobanteCancelacion.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", cfdiComprobanteCancelacion.fechaCancelacion));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(insertCancelacion.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Sets the header status to EstatusCfdi.Cancelada and stamps fechaModificacion with the
        /// current time. Returns the affected row count.
        /// </summary>
        public int cancelarComprobante(Comprobante40 comprobante, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idComprobante", comprobante.idComprobante));
            parameters.Add(new MySqlParameter("@estatus", EstatusCfdi.Cancelada));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));

            //ejecutamos comando
            resultado = ExecuteNonQuery(updateComprobanteCancelacion.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Reads the cancellation detail of a comprobante into a new object whose motivoCancelacion
        /// carries only claveMotivo. Returns null when no cancellation row exists.
        /// </summary>
        public CfdiComprobanteCancelacion obtenerComprobanteCancelacion(long idComprobante, TipoConexion tipoConexion)
        {
            CfdiComprobanteCancelacion comprobanteCancelacion = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idComprobante", idComprobante));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectComprobanteCancelacion.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                comprobanteCancelacion = new CfdiComprobanteCancelacion();

                comprobanteCancelacion.idComprobanteCancelacion = int.Parse(row["idComprobanteCancelacion"].ToString());
                comprobanteCancelacion.idComprobante = long.Parse(row["idComprobante"].ToString());

                comprobanteCancelacion.motivoCancelacion = new CfdiMotivoCancelacion()
                {
                    claveMotivo = row["claveMotivo"].ToString()
                };
                comprobanteCancelacion.comentariosCancelacion = row["comentariosCancelacion"].ToString();
                comprobanteCancelacion.usuarioCancelacion = row["usuarioCancelacion"].ToString();
                comprobanteCancelacion.fechaCancelacion = Convert.ToDateTime(row["fechaCancelacion"].ToString());

            }

            return comprobanteCancelacion;

        }

        /// <summary>
        /// Inserts an emisor, takes the highest idEmisor of its branch as the new id, and writes
        /// that id back into cfdiEmisor. It then creates the CFDI_FOLIO_COMPROBANTE counter for its
        /// serie when none exists. Returns the emisor insert count, or the counter insert count
        /// when that insert runs.
        /// </summary>
        public int guardarCfdiEmisor(CfdiEmisor cfdiEmisor, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idSucursal", cfdiEmisor.idSucursal));
            parameters.Add(new MySqlParameter("@rfc", cfdiEmisor.rfc));
            parameters.Add(new MySqlParameter("@nombre", cfdiEmisor.nombre));
            parameters.Add(new MySqlParameter("@regimen", cfdiEmisor.regimen));
            parameters.Add(new MySqlParameter("@version", cfdiEmisor.version));
            parameters.Add(new MySqlParameter("@monedaDefault", cfdiEmisor.monedaDefault));
            parameters.Add(new MySqlParameter("@lugarExpedicionCp", cfdiEmisor.lugarExpedicionCp));
            parameters.Add(new MySqlParameter("@lugarExpedicion", cfdiEmisor.lugarExpedicion));
            parameters.Add(new MySqlParameter("@serie", cfdiEmisor.serie));
            parameters.Add(new MySqlParameter("@rutaComprobantes", cfdiEmisor.rutaComprobantes));
            parameters.Add(new MySqlParameter("@rutaCsdCer", cfdiEmisor.rutaCsdCer));
            parameters.Add(new MySqlParameter("@rutaCsdKey", cfdiEmisor.rutaCsdKey));
            parameters.Add(new MySqlParameter("@clavePrivada", cfdiEmisor.clavePrivada));
            parameters.Add(new MySqlParameter("@apiKey", cfdiEmisor.apiKey));
            parameters.Add(new MySqlParameter("@urlServicio", cfdiEmisor.urlServicio));
            parameters.Add(new MySqlParameter("@usuarioCreacion", cfdiEmisor.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", cfdiEmisor.fechaCreacion));

            //ejecutamos comando
            resultado = ExecuteNonQuery(new ConsultaComprobantes().guardarCfdiEmisor().ToString(), tipoConexion);

            if (resultado > 0)
            {
                // This read assumes the new emisor has the highest id in its branch. It reuses the
                // parameter list, which still holds @idSucursal from the insert.
                DataTable data = ExecuteReaderParameters(String.Format($"select max(idEmisor) as idEmisor from {Objetos.Tablas.CFDI_EMISOR} where idSucursal=@idSucursal "), tipoConexion);

                if (data.Rows.Count > 0)
                {
                    DataRow row = data.Rows[0];
                    cfdiEmisor.idEmisor = int.Parse(row["idEmisor"].ToString());

                    // @idEmisor is added to the existing list, so the next select can bind it
                    // together with @serie, which is already there.
                    parameters.Add(new MySqlParameter("@idEmisor", cfdiEmisor.idEmisor));

                    data = ExecuteReaderParameters(String.Format($"select serie from {Objetos.Tablas.CFDI_FOLIO_COMPROBANTE} where idEmisor=@idEmisor and serie=@serie "), tipoConexion);

                    // A counter is created only when the emisor and serie pair has none, so
                    // re-saving an emisor never resets its folio.
                    if (data.Rows.Count == 0)
                    {
                        // guardarFolioComprobante receives the emisor id and serie as arguments
                        // instead of reading them from the parameter list.
                        resultado = ExecuteNonQuery(new ConsultaComprobantes().guardarFolioComprobante(cfdiEmisor.idEmisor, cfdiEmisor.serie).ToString(), tipoConexion);
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Updates an existing emisor by idEmisor with every configurable field and returns the
        /// affected row count. It does not create or touch the folio counter.
        /// </summary>
        public int actualizarCfdiEmisor(CfdiEmisor cfdiEmisor, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idEmisor", cfdiEmisor.idEmisor));
            parameters.Add(new MySqlParameter("@idSucursal", cfdiEmisor.idSucursal));
            parameters.Add(new MySqlParameter("@rfc", cfdiEmisor.rfc));
            parameters.Add(new MySqlParameter("@nombre", cfdiEmisor.nombre));
            parameters.Add(new MySqlParameter("@regimen", cfdiEmisor.regimen));
            parameters.Add(new MySqlParameter("@version", cfdiEmisor.version));
            parameters.Add(new MySqlParameter("@monedaDefault", cfdiEmisor.monedaDefault));
            parameters.Add(new MySqlParameter("@lugarExpedicionCp", cfdiEmisor.lugarExpedicionCp));
            parameters.Add(new MySqlParameter("@lugarExpedicion", cfdiEmisor.lugarExpedicion));
            parameters.Add(new MySqlParameter("@serie", cfdiEmisor.serie));
            parameters.Add(new MySqlParameter("@rutaComprobantes", cfdiEmisor.rutaComprobantes));
            parameters.Add(new MySqlParameter("@rutaCsdCer", cfdiEmisor.rutaCsdCer));
            parameters.Add(new MySqlParameter("@rutaCsdKey", cfdiEmisor.rutaCsdKey));
            parameters.Add(new MySqlParameter("@clavePrivada", cfdiEmisor.clavePrivada));
            parameters.Add(new MySqlParameter("@apiKey", cfdiEmisor.apiKey));
            parameters.Add(new MySqlParameter("@urlServicio", cfdiEmisor.urlServicio));
            parameters.Add(new MySqlParameter("@usuarioModificacion", cfdiEmisor.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", cfdiEmisor.fechaModificacion));

            //ejecutamos comando
            resultado = ExecuteNonQuery(new ConsultaComprobantes().actualizarCfdiEmisor().ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Reads the active configuration for a sistema and branch. The machine name is always
        /// bound but only used for one branch. For every other branch the first active row for the
        /// sistema is returned whatever machine is asking. Returns null when nothing matches.
        /// </summary>
        public ConfiguracionContpaqi obtenerConfiguracionContpaqi(string sistema, string maquina, long idSucursal, TipoConexion tipoConexion)
        {
            string qWhere = "";
            ConfiguracionContpaqi configuracionContpaqi = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@sistema", sistema));
            parameters.Add(new MySqlParameter("@maquina", maquina));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            // Example: idSucursal 100010 makes qWhere " and maquina=@maquina". Any other id leaves
            // qWhere empty, and the template's {0} disappears.
            if (idSucursal == 100010)
            {
                qWhere = " and maquina=@maquina";
            }

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(String.Format(selectConfiguracionContpaqi.ToString(), qWhere), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                configuracionContpaqi = new ConfiguracionContpaqi();
                configuracionContpaqi.idConfiguracionContpaq = int.Parse(row["idConfiguracionContpaq"].ToString());
                configuracionContpaqi.SdkRutaEjecutables = row["SdkRutaEjecutables"].ToString();
                configuracionContpaqi.SdkSistema = row["SdkSistema"].ToString();
                configuracionContpaqi.SdkUsuario = row["SdkUsuario"].ToString();
                configuracionContpaqi.SdkClave = row["SdkClave"].ToString();
                configuracionContpaqi.SdkRutaEmpresa = row["SdkRutaEmpresa"].ToString();
                configuracionContpaqi.SdkRutaReporte = row["SdkRutaReporte"].ToString();
                configuracionContpaqi.SdkRutaComprobantes = row["SdkRutaComprobantes"].ToString();
                configuracionContpaqi.sistemaOrigen = int.Parse(row["sistemaOrigen"].ToString());
                configuracionContpaqi.codigoConcepto = row["codigoConcepto"].ToString();
                configuracionContpaqi.serie = row["serie"].ToString();
                configuracionContpaqi.passwordEmisor = row["passwordEmisor"].ToString();
                configuracionContpaqi.maquina = row["maquina"].ToString();
                configuracionContpaqi.idSucursal = long.Parse(row["idSucursal"].ToString());
                configuracionContpaqi.tipo = row["tipo"].ToString();
                configuracionContpaqi.sistema = row["sistema"].ToString();
                configuracionContpaqi.url = row["url"].ToString();
                // Convert.ToBoolean on a string accepts only "True" or "False". This relies on
                // estatus reaching the DataTable as a boolean value; the text "1" would throw a
                // FormatException.
                configuracionContpaqi.estatus = Convert.ToBoolean(row["estatus"].ToString());
                configuracionContpaqi.idEmpresaContpaq = int.Parse(row["idEmpresaContpaq"].ToString());

            }

            return configuracionContpaqi;

        }

        /// <summary>
        /// Finds or creates the document row for one element. Returns the Documento filled with its
        /// stored folio and ids, or null when the folio read or the insert fails. Existing rows are
        /// matched on elemento, idElemento, serie, branch and concept, plus section number and
        /// section id for sectioned documents. A new row gets a folio from CONTPAQI_FOLIO unless
        /// the caller supplied one. For consolidated documents (elemento Ninguno) the element list
        /// is rewritten on both paths.
        /// </summary>
        public Documento registrarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            // The caller's folio is kept aside. A non-zero value is used as is, and zero means a
            // folio must be drawn from the counter.
            int folio = documento.folio;
            int resultado = 0;
            bool actualizado = false;
            // tipoFolio is the key placed inside obtenerSecuencia('...') in selectFolioContpaqi.
            // It stays "-1" for any element type other than the two handled further down.
            string tipoFolio = "-1";

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@codigoConcepto", documento.codigoConcepto));
            parameters.Add(new MySqlParameter("@idEmpresaContpaq", documento.idEmpresaContpaq));
            // The three ids in selectFolioContpaqi use three prefixes: the entity's CODIGO_MODELO
            // for idDocumentoContpaqi, and the fixed strings 85 and 24 for the consolidated and
            // section ids.
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", documento.CODIGO_MODELO));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO_CONSOLIDADO", "85"));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO_SECCION_FACTURA", "24"));
            parameters.Add(new MySqlParameter("@idDocumentoContpaqi", documento.idDocumentoContpaqi));
            parameters.Add(new MySqlParameter("@numeroSeccion", documento.numeroSeccion));
            parameters.Add(new MySqlParameter("@idSeccionFactura", documento.idSeccionFactura));
            parameters.Add(new MySqlParameter("@monto", documento.monto));
            parameters.Add(new MySqlParameter("@sucursalElemento", documento.sucursalElemento));
            parameters.Add(new MySqlParameter("@fechaElemento", documento.fechaElemento));
            parameters.Add(new MySqlParameter("@usuarioModificacion", documento.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", documento.fechaModificacion));

            // An existing consolidated document with idElemento -1 gets a fresh consolidated id
            // here, and the existing row is moved to that id further down.
            if (documento.idElemento == -1 && documento.elemento == TipoElemento.Ninguno && documento.idDocumentoContpaqi > 0)
            {
                DataTable dt2 = ExecuteReaderParameters(selectIdElementoConsolidado.ToString(), tipoConexion);

                if (dt2.Rows.Count > 0)
                {
                    documento.idElemento = long.Parse(dt2.Rows[0]["idElementoConsolidado"].ToString());
                    actualizado = true;
                }
            }
            else if (documento.idElemento == -1 && documento.elemento == TipoElemento.Ninguno)
            {
                // A new consolidated document starts with idElemento 0. The consolidated id
                // generated with the folio replaces it after the folio read.
                documento.idElemento = 0;
            }

            string qWhere = "";
            // Each section of one element has its own document row, so sectioned lookups must add
            // section number and section id or they would match the first section.
            if (documento.seccionada)
            {
                qWhere = " and numeroSeccion=@numeroSeccion and idSeccionFactura=@idSeccionFactura ";
            }

            // @idElemento is bound only now, after the -1 cases above have replaced it, so every
            // later statement sees the final value.
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
            if (actualizado)
            {
                // Moves the existing row, found by idDocumentoContpaqi, serie and branch, to the
                // new consolidated id and the current amount. This happens before the lookup
                // below, so the lookup finds the row under its new key.
                ExecuteNonQuery(String.Format($"update {Objetos.Tablas.CONTPAQI_DOCUMENTO} set elemento=@elemento, idElemento=@idElemento,monto=@monto where idDocumentoContpaqi=@idDocumentoContpaqi and serie=@serie and idSucursal=@idSucursal"), tipoConexion);
            }
            // An existing generic counter document gets its amount, modification data, element
            // date, generic name and email refreshed on every call, before the lookup reads it
            // back.
            if (documento.elemento == TipoElemento.GenericaMostrador && documento.idDocumentoContpaqi > 0)
            {
                parameters.Add(new MySqlParameter("@razonSocialGenerica", documento.razonSocialGenerica));
                parameters.Add(new MySqlParameter("@correoGenerico", documento.correoGenerico));
                ExecuteNonQuery(String.Format($"update {Objetos.Tablas.CONTPAQI_DOCUMENTO} set monto=@monto,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion,fechaElemento=@fechaElemento,razonSocialGenerica=@razonSocialGenerica,correoGenerico=@correoGenerico where idDocumentoContpaqi=@idDocumentoContpaqi and serie=@serie and idSucursal=@idSucursal"), tipoConexion);
            }

            DataTable dt = ExecuteReaderParameters(String.Format(selectValidarDocumentoContpaqi.ToString(), qWhere), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // When the row exists, its stored folio, idDocumento, stamp flag, concept,
                // generation flag and id overwrite the caller's values, so repeated calls for the
                // same element keep the same folio.
                documento.folio = int.Parse(dr["folio"].ToString());
                documento.idDocumento = int.Parse(dr["idDocumento"].ToString());
                documento.timbrado = Convert.ToBoolean(dr["timbrado"].ToString());
                documento.codigoConcepto = dr["codigoConcepto"].ToString();
                documento.documentosGenerados = Convert.ToBoolean(dr["documentosGenerados"].ToString());
                documento.idDocumentoContpaqi = long.Parse(dr["idDocumentoContpaqi"].ToString());
                if (documento.elemento == TipoElemento.Ninguno)
                {
                    // The consolidated element list is rewritten even when the document already
                    // existed, so it always matches the caller's current documento.elementos.
                    procesarElementosFactura(documento, tipoConexion);
                }

                return documento;

            }
            else
            {
                //Determinamos tipo de folio consecutivo a utilizar
                if (documento.elemento == TipoElemento.GenericaMostrador)
                {
                    // Generic counter documents use "30" as the obtenerSecuencia key and
                    // consolidated ones use "32". Any other element type keeps "-1".
                    tipoFolio = "30";
                }
                else if (documento.elemento == TipoElemento.Ninguno)
                {
                    tipoFolio = "32";
                }

                // The first use of a serie for this branch, company and concept creates its
                // counter row at folio 0.
                dt = ExecuteReaderParameters(selectValidarSerieContpaq.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                {
                    //primera vez, se inserta en tabla de series
                    resultado = ExecuteNonQuery(insertarSerieContpaq.ToString(), tipoConexion);
                }

                string qUpFolio = "";
                // The increment is added only when the caller has no folio; otherwise the select
                // just reads new ids and consecutivoElemento. Example: with the counter at 7 and
                // folio 0, the counter becomes 8 and the document gets 8. With folio 12 supplied,
                // the counter stays at 7 and the document keeps 12.
                if (documento.folio == 0)
                {
                    qUpFolio = String.Format($"update {Objetos.Tablas.CONTPAQI_FOLIO} set folio=folio+1 where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto; ");
                }

                //ejecutamos comando
                dt = ExecuteReaderParameters(String.Format(selectFolioContpaqi.ToString(), tipoFolio, qUpFolio), tipoConexion);
                // No row means no counter exists for these keys. The method then skips the insert
                // and returns null.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    if (documento.folio == 0)
                    {
                        folio = int.Parse(dr["folio"].ToString());
                    }

                    // idDocumentoContpaqi always comes from the generated value on this path,
                    // replacing any id the caller set.
                    documento.idDocumentoContpaqi = long.Parse(dr["idDocumentoContpaqi"].ToString());

                    // A consolidated document without an element id takes the consolidated id
                    // generated in the same select.
                    if (documento.elemento == TipoElemento.Ninguno && documento.idElemento == 0)
                    {
                        documento.idElemento = long.Parse(dr["idElementoConsolidado"].ToString());
                    }

                    // consecutivoElemento comes from obtenerSecuencia only for generic documents
                    // still at 0 and consolidated documents still at -1. Any other caller value is
                    // kept.
                    if ((documento.elemento == TipoElemento.GenericaMostrador && documento.consecutivoElemento == 0) || (documento.elemento == TipoElemento.Ninguno && documento.consecutivoElemento == -1))
                    {
                        documento.consecutivoElemento = int.Parse(dr["consecutivoElemento"].ToString());
                    }

                    documento.folio = folio;

                    // The list is rebuilt so the insert and the read-back below bind exactly these
                    // values, including the section placeholders that qWhere may need.
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idDocumentoContpaqi", documento.idDocumentoContpaqi));
                    parameters.Add(new MySqlParameter("@elemento", documento.elemento));
                    parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
                    parameters.Add(new MySqlParameter("@serie", documento.serie));
                    parameters.Add(new MySqlParameter("@folio", documento.folio));
                    parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
                    parameters.Add(new MySqlParameter("@fechaCreacion", DateTime.Now));
                    parameters.Add(new MySqlParameter("@usuarioCreacion", documento.usuarioCreacion));
                    parameters.Add(new MySqlParameter("@codigoConcepto", documento.codigoConcepto));
                    parameters.Add(new MySqlParameter("@moneda", documento.moneda));
                    parameters.Add(new MySqlParameter("@formaPago", documento.formaPago));
                    parameters.Add(new MySqlParameter("@metodoPago", documento.metodoPago));
                    parameters.Add(new MySqlParameter("@regimenFiscal", documento.regimenFiscal));
                    parameters.Add(new MySqlParameter("@usoCfdi", documento.usoCfdi));
                    parameters.Add(new MySqlParameter("@idEmpresaContpaq", documento.idEmpresaContpaq));
                    parameters.Add(new MySqlParameter("@rutaDocumentos", documento.rutaDocumentos));
                    // datosFiscales must be non-null, because its idDatosFiscales is bound.
                    parameters.Add(new MySqlParameter("@idDatosFiscales", documento.datosFiscales.idDatosFiscales));
                    parameters.Add(new MySqlParameter("@consecutivoElemento", documento.consecutivoElemento));
                    parameters.Add(new MySqlParameter("@observaciones", documento.observaciones));
                    parameters.Add(new MySqlParameter("@seccionada", documento.seccionada));
                    parameters.Add(new MySqlParameter("@numeroSeccion", documento.numeroSeccion));
                    parameters.Add(new MySqlParameter("@idSeccionFactura", documento.idSeccionFactura));
                    parameters.Add(new MySqlParameter("@monto", documento.monto));
                    parameters.Add(new MySqlParameter("@sucursalElemento", documento.sucursalElemento));
                    parameters.Add(new MySqlParameter("@fechaElemento", documento.fechaElemento));
                    parameters.Add(new MySqlParameter("@seccionadaLibre", documento.seccionadaLibre));

                    //ejecutamos comando
                    resultado = ExecuteNonQuery(insertarDocumentoContpaqi.ToString(), tipoConexion);

                    // After a successful insert, the row is read back with the same lookup to get
                    // idDocumento, which the insert statement does not supply.
                    if (resultado > 0)
                    {
                        //obtenemos registro insertado
                        dt = ExecuteReaderParameters(String.Format(selectValidarDocumentoContpaqi.ToString(), qWhere), tipoConexion);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            dr = dt.Rows[0];

                            documento.idDocumento = int.Parse(dr["idDocumento"].ToString());
                            documento.idDocumentoContpaqi = long.Parse(dr["idDocumentoContpaqi"].ToString());
                        }

                        if (documento.elemento == TipoElemento.Ninguno)
                        {
                            procesarElementosFactura(documento, tipoConexion);
                        }

                        return documento;
                    }

                }

                // Reached when the folio select returns no row or the insert affects none. Any
                // folio already drawn from the counter stays consumed.
                return null;
            }
        }

        /// <summary>
        /// Replaces the element list of a consolidated document. One batch deletes every
        /// CFDI_ELEMENTO_FACTURA row for documento.idElemento, then inserts one row per entry of
        /// documento.elementos. Values are written into the SQL text rather than bound. The date is
        /// formatted as yyyy-MM-dd HH:mm:ss and the element type as its integer code.
        /// documento.elementos must be non-null.
        /// </summary>
        private void procesarElementosFactura(Documento documento, TipoConexion tipoConexion)
        {
            List<string> valores = new List<string>();

            insertarElementoConsolidado = new StringBuilder(string.Format("delete from {0} where idElementoConsolidado={1}; insert into {0} (idElementoConsolidado,idElemento,fechaElemento,tipoElemento,esPrincipal) values ", Objetos.Tablas.CFDI_ELEMENTO_FACTURA, documento.idElemento));

            foreach (var item in documento.elementos)
            {
                // Each tuple repeats the consolidated id, then the element id, date, type code and
                // esPrincipal. esPrincipal is an int, so it is written as a bare number.
                valores.Add(string.Format("({0},{1},'{2}',{3},{4})", documento.idElemento, item.idElemento, item.fechaElemento.ToString("yyyy-MM-dd HH:mm:ss"), (int)item.tipoElemento, item.esPrincipal));
            }

            insertarElementoConsolidado.Append(string.Join(",", valores));
            insertarElementoConsolidado.Append(";");

            //ejecutamos comando
            ExecuteNonQuery(insertarElementoConsolidado.ToString(), tipoConexion);
        }

        /// <summary>
        /// Writes idDocumento and the fiscal fields onto the row keyed by serie, folio, branch and
        /// elemento. The modification time is the current clock, not documento.fechaModificacion.
        /// Returns the same Documento when a row changed and null otherwise.
        /// </summary>
        public Documento actualizarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@folio", documento.folio));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
            parameters.Add(new MySqlParameter("@idDocumento", documento.idDocumento));
            parameters.Add(new MySqlParameter("@usuarioModificacion", documento.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@moneda", documento.moneda));
            parameters.Add(new MySqlParameter("@formaPago", documento.formaPago));
            parameters.Add(new MySqlParameter("@metodoPago", documento.metodoPago));
            parameters.Add(new MySqlParameter("@regimenFiscal", documento.regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", documento.usoCfdi));
            parameters.Add(new MySqlParameter("@idDatosFiscales", documento.datosFiscales.idDatosFiscales));
            parameters.Add(new MySqlParameter("@observaciones", documento.observaciones));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(updateDocumentoContpaqi.ToString(), tipoConexion);

            if (resultado > 0)
            {
                return documento;
            }

            return null;
        }

        /// <summary>
        /// Stores the stamp flag and stamping user, with the current time as stamp date, on the row
        /// keyed by serie, folio, branch and elemento. Returns the Documento when a row changed and
        /// null otherwise.
        /// </summary>
        public Documento actualizarTimbradoDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@folio", documento.folio));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
            parameters.Add(new MySqlParameter("@timbrado", documento.timbrado));
            parameters.Add(new MySqlParameter("@usuarioTimbrado", documento.usuarioTimbrado));
            parameters.Add(new MySqlParameter("@fechaTimbrado", DateTime.Now));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(updateTimbradoDocumentoContpaqi.ToString(), tipoConexion);

            if (resultado > 0)
            {
                return documento;
            }

            return null;
        }

        /// <summary>
        /// Loads a stored document using the caller's keys and overwrites almost every field of the
        /// passed Documento. For consolidated documents it also loads the element list. For
        /// sectioned or generic counter documents it loads the sections with their products.
        /// Returns null when no row matches.
        /// </summary>
        public Documento obtenerDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
            parameters.Add(new MySqlParameter("@codigoConcepto", documento.codigoConcepto));
            parameters.Add(new MySqlParameter("@numeroSeccion", documento.numeroSeccion));
            parameters.Add(new MySqlParameter("@idSeccionFactura", documento.idSeccionFactura));
            parameters.Add(new MySqlParameter("@idDocumentoContpaqi", documento.idDocumentoContpaqi));


            // With no extra filter, the first row for the element, serie, branch and concept is
            // used.
            string qWhere = "";
            if (documento.seccionada)
            {
                qWhere = " and numeroSeccion=@numeroSeccion and idSeccionFactura=@idSeccionFactura ";
            }

            // For generic counter documents the filter is replaced rather than extended. The row
            // is chosen by idDocumentoContpaqi, even if seccionada is true.
            if (documento.elemento == TipoElemento.GenericaMostrador)
            {
                qWhere = " and idDocumentoContpaqi=@idDocumentoContpaqi ";
            }

            DataTable dt = ExecuteReaderParameters(String.Format(selectValidarDocumentoContpaqi.ToString(), qWhere), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // elemento, idElemento, serie and folio are overwritten from the row too, so the
                // caller's search keys are replaced by the stored values.
                documento.idDocumentoContpaqi = long.Parse(dr["idDocumentoContpaqi"].ToString());
                documento.elemento = (TipoElemento)int.Parse(dr["elemento"].ToString());
                documento.idElemento = long.Parse(dr["idElemento"].ToString());
                documento.serie = dr["serie"].ToString();
                documento.folio = int.Parse(dr["folio"].ToString());
                documento.codigoConcepto = dr["codigoConcepto"].ToString();
                documento.timbrado = Convert.ToBoolean(dr["timbrado"].ToString());
                documento.moneda = int.Parse(dr["moneda"].ToString());
                documento.formaPago = dr["formaPago"].ToString();
                documento.metodoPago = dr["metodoPago"].ToString();
                documento.documentosGenerados = Convert.ToBoolean(dr["documentosGenerados"].ToString());

                DatosFiscales datosFiscales = new DatosFiscales()
                {
                    regimenFiscal = dr["regimenFiscal"].ToString(),
                    idDatosFiscales = long.Parse(dr["idDatosFiscales"].ToString())
                };

                documento.usoCfdi = dr["usoCfdi"].ToString();
                documento.regimenFiscal = dr["regimenFiscal"].ToString();
                documento.observaciones = dr["observaciones"].ToString();
                documento.datosFiscales = datosFiscales;
                documento.idEmpresaContpaq = int.Parse(dr["idEmpresaContpaq"].ToString());
                documento.consecutivoElemento = int.Parse(dr["consecutivoElemento"].ToString());
                documento.razonSocialGenerica = dr["razonSocialGenerica"].ToString();
                documento.correoGenerico = dr["correoGenerico"].ToString();
                // seccionada and seccionadaLibre are true only when the column text is exactly
                // "1".
                documento.seccionada = dr["seccionada"].ToString().Equals("1");
                documento.numeroSeccion = int.Parse(dr["numeroSeccion"].ToString());
                documento.idSeccionFactura = long.Parse(dr["idSeccionFactura"].ToString());
                documento.monto = double.Parse(dr["monto"].ToString());
                documento.seccionadaLibre = dr["seccionadaLibre"].ToString().Equals("1");
                documento.mensaje = dr["mensaje"].ToString();

                // Only consolidated documents carry an element list, stored under their
                // idElemento.
                if (documento.elemento == TipoElemento.Ninguno)
                {
                    //cargamos los elementos de la factura consolidada
                    dt = ExecuteReader(String.Format(new ConsultaFacturas().obtenerElementosFactura().ToString(), documento.idElemento), tipoConexion);
                    // The query is run with the id formatted into its text instead of a bound
                    // parameter. When no element rows exist, documento.elementos keeps whatever it
                    // held before.
                    if (dt.Rows.Count > 0)
                    {
                        documento.elementos = new List<ElementoFactura>();

                        foreach (DataRow row in dt.Rows)
                        {
                            ElementoFactura elementoFactura = new ElementoFactura()
                            {
                                idElementoFactura = int.Parse(row["idElementoFactura"].ToString()),
                                idElementoConsolidado = long.Parse(row["idElementoConsolidado"].ToString()),
                                idElemento = long.Parse(row["idElemento"].ToString()),
                                fechaElemento = Convert.ToDateTime(row["fechaElemento"].ToString()),
                                tipoElemento = (TipoElemento)int.Parse(row["tipoElemento"].ToString()),
                                esPrincipal = int.Parse(row["esPrincipal"].ToString())
                            };

                            documento.elementos.Add(elementoFactura);
                        }
                    }
                }

                // Generic counter documents always load sections, even when not flagged as
                // sectioned, because their amounts are kept as sections.
                if (documento.seccionada || documento.elemento == TipoElemento.GenericaMostrador)
                {
                    dt = ExecuteReader(String.Format(new ConsultaFacturas().obtenerSeccionesFactura(documento.idElemento).ToString(), documento.idElemento), tipoConexion);
                    if (dt.Rows.Count > 0)
                    {
                        documento.secciones = new List<SeccionFactura>();

                        foreach (DataRow row in dt.Rows)
                        {
                            var seccion = new SeccionFactura()
                            {
                                idSeccionFactura = long.Parse(row["idSeccionFactura"].ToString()),
                                elemento = (TipoElemento)int.Parse(row["elemento"].ToString()),
                                idElemento = long.Parse(row["idElemento"].ToString()),
                                numeroSeccion = int.Parse(row["numeroSeccion"].ToString()),
                                serie = row["serie"].ToString(),
                                folio = row["folio"].ToString(),
                                monto = double.Parse(row["monto"].ToString()),
                                idDocumentoContpaq = long.Parse(row["idDocumentoContpaq"].ToString()),
                                timbrado = int.Parse(row["timbrado"].ToString()),
                                fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                                usuarioCreacion = row["usuarioCreacion"].ToString()
                            };

                            // Each section's products come from a separate query, so loading n
                            // sections runs n extra reads.
                            seccion.productos = obtenerProductosSeccionesFactura(seccion.idSeccionFactura, seccion.idElemento, tipoConexion);

                            documento.secciones.Add(seccion);

                        }
                    }
                }


                return documento;
            }

            return null;
        }

        /// <summary>
        /// Loads the products of one section. Returns null, not an empty list, when it has none.
        /// idRemisionTicket is set to the idElemento passed in, the same for every product, instead
        /// of being read from the row.
        /// </summary>
        private List<ProductoSeccionFactura> obtenerProductosSeccionesFactura(long idSeccionFactura, long idElemento, TipoConexion tipoConexion)
        {
            List<ProductoSeccionFactura> productosSeccionFactura = null;

            // The section id is passed to the query builder rather than bound as a MySqlParameter.
            DataTable dt = ExecuteReader(new ConsultaFacturas().obtenerProductosSeccionesFactura(idSeccionFactura).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                productosSeccionFactura = new List<ProductoSeccionFactura>();

                foreach (DataRow row in dt.Rows)
                {
                    productosSeccionFactura.Add(new ProductoSeccionFactura()
                    {
                        idProductoSeccionFactura = int.Parse(row["idProductoSeccionFactura"].ToString()),
                        idSeccionFactura = long.Parse(row["idSeccionFactura"].ToString()),
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        cantidad = double.Parse(row["cantidad"].ToString()),
                        precio = double.Parse(row["precio"].ToString()),
                        iva = double.Parse(row["iva"].ToString()),
                        total = double.Parse(row["total"].ToString()),
                        numeroSeccion = int.Parse(row["numeroSeccion"].ToString()),
                        codigoInterno = row["codigoInterno"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        productoReferencia = long.Parse(row["productoReferencia"].ToString()),
                        cantidadVenta = double.Parse(row["cantidadVenta"].ToString()),
                        considerar = row["considerar"].ToString(),
                        idRemisionTicket = idElemento //asignamos elemento remision/ticket
                    });
                }
            }

            return productosSeccionFactura;
        }

        /// <summary>
        /// Saves a configuration. ConsultaComprobantes chooses the statement from
        /// idConfiguracionContpaq. Every field, including SDK credentials and paths, is bound from
        /// the object as given.
        /// </summary>
        public int guardarConfiguracionContpaq(ConfiguracionContpaqi configuracion, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idConfiguracionContpaq", configuracion.idConfiguracionContpaq));
            parameters.Add(new MySqlParameter("@SdkRutaEjecutables", configuracion.SdkRutaEjecutables));
            parameters.Add(new MySqlParameter("@SdkSistema", configuracion.SdkSistema));
            parameters.Add(new MySqlParameter("@SdkUsuario", configuracion.SdkUsuario));
            parameters.Add(new MySqlParameter("@SdkClave", configuracion.SdkClave));
            parameters.Add(new MySqlParameter("@SdkRutaEmpresa", configuracion.SdkRutaEmpresa));
            parameters.Add(new MySqlParameter("@SdkRutaReporte", configuracion.SdkRutaReporte));
            parameters.Add(new MySqlParameter("@SdkRutaComprobantes", configuracion.SdkRutaComprobantes));
            parameters.Add(new MySqlParameter("@sistemaOrigen", configuracion.sistemaOrigen));
            parameters.Add(new MySqlParameter("@codigoConcepto", configuracion.codigoConcepto));
            parameters.Add(new MySqlParameter("@serie", configuracion.serie));
            parameters.Add(new MySqlParameter("@passwordEmisor", configuracion.passwordEmisor));
            parameters.Add(new MySqlParameter("@maquina", configuracion.maquina));
            parameters.Add(new MySqlParameter("@idSucursal", configuracion.idSucursal));
            parameters.Add(new MySqlParameter("@tipo", configuracion.tipo));
            parameters.Add(new MySqlParameter("@sistema", configuracion.sistema));
            parameters.Add(new MySqlParameter("@url", configuracion.url));
            parameters.Add(new MySqlParameter("@estatus", configuracion.estatus));
            parameters.Add(new MySqlParameter("@idEmpresaContpaq", configuracion.idEmpresaContpaq));

            //ejecutamos comando
            resultado = ExecuteNonQuery(new ConsultaComprobantes().guardarConfiguracionContpaq(configuracion.idConfiguracionContpaq).ToString(), tipoConexion);

            // Any positive count, for example 2, is reported as 1, so callers can compare against
            // 1. Zero means nothing was written.
            if(resultado > 0)
            {
                resultado = 1;
            }

            return resultado;
        }

        /// <summary>
        /// Stores the documentosGenerados flag with the fixed message "Generación correcta",
        /// whatever the flag's value. Returns the Documento when a row changed and null otherwise.
        /// </summary>
        public Documento actualizarGeneracionDocumentosContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@folio", documento.folio));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@documentosGenerados", documento.documentosGenerados));
            parameters.Add(new MySqlParameter("@mensaje", "Generación correcta"));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(updateGeneracionDocumentosContpaqi.ToString(), tipoConexion);

            if (resultado > 0)
            {
                return documento;
            }

            return null;
        }

        public IEnumerable<CatalogoComprobantes> obtenerComprobantesContpaq(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@consecutivo", reporteDTO.consecutivo));
            parameters.Add(new MySqlParameter("@idDatosFiscales", reporteDTO.idDatosFiscales));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().obtenerComprobantesContpaq(reporteDTO.buscarFolio, reporteDTO.idDatosFiscales, reporteDTO.desdeInicio).ToString(), tipoConexion);

            List<CatalogoComprobantes> listado = new List<CatalogoComprobantes>();

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // timbrado is shown as "Si" or "No", and an empty fechaElemento becomes
                    // DateTime.MinValue. filtro joins name, consecutive, serie, folio, amount and
                    // payment form in upper case for text search.
                    listado.Add(new CatalogoComprobantes()
                    {
                        idElemento = long.Parse(dataRow["idElemento"].ToString()),
                        nombre = dataRow["nombre"].ToString(),
                        consecutivoElemento = int.Parse(dataRow["consecutivoElemento"].ToString()),
                        serie = dataRow["serie"].ToString(),
                        folio = int.Parse(dataRow["folio"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString()),
                        filtro = $"{dataRow["nombre"]} {dataRow["consecutivoElemento"]} {dataRow["serie"]} {dataRow["folio"]} {dataRow["monto"]} {dataRow["formaPago"]}".ToUpper(),
                        correo = dataRow["correo"].ToString(),
                        timbrado = Convert.ToBoolean(dataRow["timbrado"].ToString()) ? "Si" : "No",
                        idDocumento = int.Parse(dataRow["idDocumento"].ToString()),
                        rutaDocumentos = dataRow["rutaDocumentos"].ToString(),
                        elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString()),
                        idCliente = long.Parse(dataRow["idCliente"].ToString()),
                        fechaElemento = dataRow["fechaElemento"].ToString().Trim().Length == 0 ? DateTime.MinValue : Convert.ToDateTime(dataRow["fechaElemento"].ToString()),
                        mensaje = dataRow["mensaje"].ToString(),
                        monto = double.Parse(dataRow["monto"].ToString()),
                        sucursal = dataRow["abreviatura"].ToString(),
                        idDocumentoContpaqi = long.Parse(dataRow["idDocumentoContpaqi"].ToString()),
                        idSucursalOrigen = long.Parse(dataRow["idSucursalOrigen"].ToString()),
                        seccionada = int.Parse(dataRow["seccionada"].ToString()),
                        usuarioCreacion = dataRow["usuarioCreacion"].ToString(),
                        idDatosFiscales = long.Parse(dataRow["idDatosFiscales"].ToString()),
                        formaPago = dataRow["formaPago"].ToString(),
                        nuevoProceso = int.Parse(dataRow["nuevoProceso"].ToString())
                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Saves a schedule and returns the same object. An id is generated whenever
        /// idProgramacionFactura is 0, on either connection, using selectObtenerId with the
        /// idProgramacionFactura alias.
        /// </summary>
        public ProgramacionFactura registrarProgramacionFactura(ProgramacionFactura programacionFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            if (programacionFactura.idProgramacionFactura == 0)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", programacionFactura.CODIGO_MODELO));

                //obtenemos id
                DataTable dt = ExecuteReaderParameters(String.Format(selectObtenerId.ToString(), "idProgramacionFactura"), tipoConexion);

                // When no id can be generated, the object comes back with id 0 and its message
                // untouched, and nothing is inserted.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return programacionFactura;
                }

                DataRow dr = dt.Rows[0];

                programacionFactura.idProgramacionFactura = long.Parse(dr["idProgramacionFactura"].ToString());
            }

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProgramacionFactura", programacionFactura.idProgramacionFactura));
            parameters.Add(new MySqlParameter("@elemento", programacionFactura.elemento));
            parameters.Add(new MySqlParameter("@idElemento", programacionFactura.idElemento));
            parameters.Add(new MySqlParameter("@idDatosFiscales", programacionFactura.idDatosFiscales));
            parameters.Add(new MySqlParameter("@estatus", programacionFactura.estatus));
            parameters.Add(new MySqlParameter("@idSucursal", programacionFactura.idSucursal));
            parameters.Add(new MySqlParameter("@intentos", programacionFactura.intentos));
            parameters.Add(new MySqlParameter("@enviarCorreo", programacionFactura.enviarCorreo));
            parameters.Add(new MySqlParameter("@mensaje", programacionFactura.mensaje));
            parameters.Add(new MySqlParameter("@usuarioCreacion", programacionFactura.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", programacionFactura.fechaCreacion));
            parameters.Add(new MySqlParameter("@regimenFiscal", programacionFactura.regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", programacionFactura.usoCfdi));
            parameters.Add(new MySqlParameter("@metodoPago", programacionFactura.metodoPago));
            parameters.Add(new MySqlParameter("@formaPago", programacionFactura.formaPago));
            parameters.Add(new MySqlParameter("@codigoPostal", programacionFactura.codigoPostal));
            parameters.Add(new MySqlParameter("@codigoFacturacion", programacionFactura.codigoFacturacion));
            parameters.Add(new MySqlParameter("@moneda", programacionFactura.moneda));
            parameters.Add(new MySqlParameter("@programacionCliente", programacionFactura.programacionCliente));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(new ConsultaComprobantes().registrarProgramacionFactura().ToString(), tipoConexion);

            // A failed insert is reported on the returned object itself, through mensaje and
            // status EstatusCfdi.Pendiente, not through an exception or a null.
            if (resultado == 0)
            {
                programacionFactura.mensaje = "No se pudo guardar la programación.";
                programacionFactura.estatus = EstatusCfdi.Pendiente;
            }

            return programacionFactura;
        }

        /// <summary>
        /// Returns the schedule stored for one element, or null when there is none. Only the first
        /// returned row is mapped.
        /// </summary>
        public ProgramacionFactura validarElementoProgramacionFactura(TipoElemento tipoElemento, long idElemento, TipoConexion tipoConexion)
        {
            ProgramacionFactura programacionFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@elemento", tipoElemento));
            parameters.Add(new MySqlParameter("@idElemento", idElemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().validarElementoProgramacionFactura().ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                // An empty fechaModificacion becomes DateTime.MinValue. fechaCreacion and
                // fechaElemento have no such fallback and must hold parseable dates.
                DateTime fecha = row["fechaModificacion"].ToString().Trim().Length == 0 ? DateTime.MinValue : Convert.ToDateTime(row["fechaModificacion"].ToString());

                // enviarCorreo is true only for the stored value 1. consecutivo and moneda must be
                // integers.
                programacionFactura = new ProgramacionFactura()
                {
                    idProgramacionFactura = long.Parse(row["idProgramacionFactura"].ToString()),
                    elemento = (TipoElemento)int.Parse(row["elemento"].ToString()),
                    idElemento = long.Parse(row["idElemento"].ToString()),
                    idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString()),
                    estatus = (EstatusCfdi)int.Parse(row["estatus"].ToString()),
                    idSucursal = long.Parse(row["idSucursal"].ToString()),
                    intentos = int.Parse(row["intentos"].ToString()),
                    enviarCorreo = int.Parse(row["enviarCorreo"].ToString()) == 1,
                    mensaje = row["mensaje"].ToString(),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    fechaModificacion = fecha,
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    regimenFiscal = row["regimenFiscal"].ToString(),
                    usoCfdi = row["usoCfdi"].ToString(),
                    metodoPago = row["metodoPago"].ToString(),
                    formaPago = row["formaPago"].ToString(),
                    codigoPostal = row["codigoPostal"].ToString(),
                    codigoFacturacion = row["codigoFacturacion"].ToString(),
                    consecutivo = int.Parse(row["consecutivo"].ToString()),
                    fechaElemento = Convert.ToDateTime(row["fechaElemento"].ToString()),
                    moneda = int.Parse(row["moneda"].ToString())
                };
            }

            return programacionFactura;
        }

        /// <summary>
        /// Looks the document up with an empty filter, so for sectioned documents the first section
        /// row found is used. Copies only folio, idDocumento, stamp flag, concept and generation
        /// flag onto the caller's object. Returns null when nothing matches.
        /// </summary>
        public Documento validarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));
            parameters.Add(new MySqlParameter("@codigoConcepto", documento.codigoConcepto));


            DataTable dt = ExecuteReaderParameters(String.Format(selectValidarDocumentoContpaqi.ToString(), ""), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                documento.folio = int.Parse(dr["folio"].ToString());
                documento.idDocumento = int.Parse(dr["idDocumento"].ToString());
                documento.timbrado = Convert.ToBoolean(dr["timbrado"].ToString());
                documento.codigoConcepto = dr["codigoConcepto"].ToString();
                documento.documentosGenerados = Convert.ToBoolean(dr["documentosGenerados"].ToString());

                return documento;

            }

            return null;
        }

        /// <summary>
        /// Lists schedules using the query built by the overload below, and formats consecutivo for
        /// display. Returns an empty list when nothing matches.
        /// </summary>
        public IEnumerable<ProgramacionFactura> listadoProgramacion(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));

            // @idSucursal is bound only when a branch is given, but the client variant of the
            // query filters on it, so client listings need reporteDTO.sucursal. Client listings
            // also always read from the Remota connection, whatever tipoConexion says.
            if (reporteDTO.sucursal != null)
            {
                parameters.Add(new MySqlParameter("@idSucursal", reporteDTO.sucursal.idSucursal));
            }

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(listadoProgramacion(reporteDTO.excluirTimbradas, reporteDTO.excluirIntentos, reporteDTO.programacionCliente).ToString(), reporteDTO.programacionCliente ? TipoConexion.Remota : tipoConexion);

            List<ProgramacionFactura> listado = new List<ProgramacionFactura>();

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string consecutivo = String.Empty;

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Element type 0 pads the consecutive number to five digits and every other
                    // type to seven. Example: 42 becomes "00042" or "0000042".
                    consecutivo = int.Parse(dataRow["elemento"].ToString()) == 0 ? int.Parse(dataRow["consecutivo"].ToString()).ToString("00000") : int.Parse(dataRow["consecutivo"].ToString()).ToString("0000000");

                    // filtro is the upper-case business name, a dash, and the unpadded consecutive
                    // number. Example: "ACME-42".
                    listado.Add(new ProgramacionFactura()
                    {
                        idProgramacionFactura = long.Parse(dataRow["idProgramacionFactura"].ToString()),
                        elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString()),
                        consecutivo = int.Parse(dataRow["consecutivo"].ToString()),
                        consecutivoString = consecutivo,
                        nombreRazonSocial = dataRow["nombreRazonSocial"].ToString(),
                        estatus = (EstatusCfdi)int.Parse(dataRow["estatus"].ToString()),
                        mensaje = dataRow["mensaje"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString()),
                        fechaElemento = Convert.ToDateTime(dataRow["fechaElemento"].ToString()),
                        idElemento = long.Parse(dataRow["idElemento"].ToString()),
                        serie = dataRow["serie"].ToString(),
                        folio = dataRow["folio"].ToString(),
                        idDatosFiscales = long.Parse(dataRow["idDatosFiscales"].ToString()),
                        correo = dataRow["correo"].ToString(),
                        filtro = dataRow["nombreRazonSocial"].ToString().ToUpper() + "-" + dataRow["consecutivo"].ToString(),
                        codigoFacturacion = dataRow["codigoFacturacion"].ToString(),
                        formaPago = dataRow["formaPago"].ToString(),
                        metodoPago = dataRow["metodoPago"].ToString(),
                        codigoPostal = dataRow["codigoPostal"].ToString(),
                        regimenFiscal = dataRow["regimenFiscal"].ToString(),
                        usoCfdi = dataRow["usoCfdi"].ToString(),
                        idSucursal = long.Parse(dataRow["idSucursal"].ToString())
                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Inserts an invoice code, then reads the stored row back so the returned object carries
        /// idCodigoFactura. When the insert affects no rows, the input object is returned
        /// unchanged.
        /// </summary>
        public CodigoFactura guardarCodigoFactura(CodigoFactura codigoFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@elemento", codigoFactura.elemento));
            parameters.Add(new MySqlParameter("@idElemento", codigoFactura.idElemento));
            parameters.Add(new MySqlParameter("@codigoFacturacion", codigoFactura.codigoFacturacion));
            parameters.Add(new MySqlParameter("@idSucursal", codigoFactura.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", codigoFactura.estatus));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(insertarCodigoFactura.ToString(), tipoConexion);

            if (resultado > 0)
            {
                codigoFactura = buscarCodigoFactura(codigoFactura.elemento, codigoFactura.idElemento, codigoFactura.idSucursal, tipoConexion);
            }

            return codigoFactura;
        }

        /// <summary>
        /// Never returns null. With no match it returns a new, empty CodigoFactura whose
        /// idCodigoFactura keeps its default, so callers check the id. The overload that searches
        /// by code text returns null instead.
        /// </summary>
        public CodigoFactura buscarCodigoFactura(TipoElemento elemento, long idElemento, long idSucursal, TipoConexion tipoConexion)
        {
            CodigoFactura codigoFactura = new CodigoFactura();

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@elemento", elemento));
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectCodigoFactura.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                codigoFactura = new CodigoFactura()
                {
                    idCodigoFactura = int.Parse(dataRow["idCodigoFactura"].ToString()),
                    elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString()),
                    idElemento = long.Parse(dataRow["idElemento"].ToString()),
                    codigoFacturacion = dataRow["codigoFacturacion"].ToString(),
                    idSucursal = long.Parse(dataRow["idSucursal"].ToString()),
                    estatus = (EstatusCfdi)int.Parse(dataRow["estatus"].ToString())
                };
            }

            return codigoFactura;
        }

        /// <summary>
        /// Sets the document link, status and message of a schedule and adds one to intentos. On
        /// Local, after a successful update, the same statement runs again on Remota with the same
        /// parameters, so both copies count the attempt. The return value is then the remote count.
        /// On Remota only the remote row is touched.
        /// </summary>
        public int actualizarProgramacionFactura(ProgramacionFactura programacionFactura, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idProgramacionFactura", programacionFactura.idProgramacionFactura));
            parameters.Add(new MySqlParameter("@idElemento", programacionFactura.idElemento));
            parameters.Add(new MySqlParameter("@idSucursal", programacionFactura.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", programacionFactura.elemento));
            parameters.Add(new MySqlParameter("@idDocumentoContpaq", programacionFactura.idDocumentoContpaq));
            parameters.Add(new MySqlParameter("@estatus", programacionFactura.estatus));
            parameters.Add(new MySqlParameter("@mensaje", programacionFactura.mensaje));
            parameters.Add(new MySqlParameter("@usuarioModificacion", programacionFactura.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", programacionFactura.fechaModificacion));


            //ejecutamos comando
            resultado = ExecuteNonQuery(updateProgramacion.ToString(), tipoConexion);

            if (resultado > 0 && tipoConexion == TipoConexion.Local)
            {
                resultado = ExecuteNonQuery(updateProgramacion.ToString(), TipoConexion.Remota);
            }

            return resultado;
        }

        /// <summary>
        /// Assigns the element, message and status of a client schedule by its id and returns the
        /// affected count. intentos is not changed here.
        /// </summary>
        public int actualizarProgramacionFacturaIdElementoCliente(ProgramacionFactura programacionFactura, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idProgramacionFactura", programacionFactura.idProgramacionFactura));
            parameters.Add(new MySqlParameter("@idElemento", programacionFactura.idElemento));
            parameters.Add(new MySqlParameter("@mensaje", programacionFactura.mensaje));
            parameters.Add(new MySqlParameter("@estatus", programacionFactura.estatus));

            //ejecutamos comando
            resultado = ExecuteNonQuery(updateProgramacionIdElementoCliente.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Looks a code up by its text alone and returns null when it is unknown, unlike the
        /// element-based overload.
        /// </summary>
        public CodigoFactura buscarCodigoFactura(string codigoFacturacion, TipoConexion tipoConexion)
        {
            CodigoFactura codigoFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@codigoFacturacion", codigoFacturacion));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(selectCodigoFacturaPorCodigo.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                codigoFactura = new CodigoFactura()
                {
                    idCodigoFactura = int.Parse(dataRow["idCodigoFactura"].ToString()),
                    elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString()),
                    idElemento = long.Parse(dataRow["idElemento"].ToString()),
                    codigoFacturacion = dataRow["codigoFacturacion"].ToString(),
                    idSucursal = long.Parse(dataRow["idSucursal"].ToString()),
                    estatus = (EstatusCfdi)int.Parse(dataRow["estatus"].ToString())
                };
            }

            return codigoFactura;
        }

        /// <summary>
        /// Stores the generic business name and email of a counter document. Returns the Documento
        /// when a row changed and null otherwise.
        /// </summary>
        public Documento actualizarDatosGenericosContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@folio", documento.folio));
            parameters.Add(new MySqlParameter("@idSucursal", documento.idSucursal));
            parameters.Add(new MySqlParameter("@elemento", documento.elemento));
            parameters.Add(new MySqlParameter("@razonSocialGenerica", documento.razonSocialGenerica));
            parameters.Add(new MySqlParameter("@correoGenerico", documento.correoGenerico));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(updateDatosGenericos.ToString(), tipoConexion);

            if (resultado > 0)
            {
                return documento;
            }

            return null;
        }

        /// <summary>
        /// Saves documento.mensaje on the row matching serie, folio and idDocumentoContpaqi.
        /// Nothing is returned, so a missing row goes unnoticed by the caller.
        /// </summary>
        public void actualizarMensajeDocumentoContpaqi(Documento documento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@serie", documento.serie));
            parameters.Add(new MySqlParameter("@folio", documento.folio));
            parameters.Add(new MySqlParameter("@idDocumentoContpaqi", documento.idDocumentoContpaqi));
            parameters.Add(new MySqlParameter("@mensaje", documento.mensaje));

            //ejecutamos comando
            ExecuteNonQuery(updateMensaje.ToString(), tipoConexion);
        }

        /// <summary>
        /// Checks whether an element is already in a stamped invoice. tipoElemento is bound as its
        /// integer code. The timbrado and consolidado flags are true only for the text "1". Returns
        /// null when the query returns nothing.
        /// </summary>
        public ElementoFacturaDTO validarElementoExistenteTimbrado(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            ElementoFacturaDTO elementoFacturaDTO = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@tipoElemento", (int)tipoElemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaFacturas().validarElementoExistenteTimbrado().ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                elementoFacturaDTO = new ElementoFacturaDTO()
                {
                    idElemento = long.Parse(dataRow["idElemento"].ToString()),
                    serie = dataRow["serie"].ToString(),
                    folio = int.Parse(dataRow["folio"].ToString()),
                    timbrado = dataRow["timbrado"].ToString().Equals("1"),
                    consolidado = dataRow["consolidado"].ToString().Equals("1"),
                    idElementoConsolidado = long.Parse(dataRow["idElementoConsolidado"].ToString())
                };
            }

            return elementoFacturaDTO;
        }

        /// <summary>
        /// Finds a schedule by invoice code and fills only its id, element type, element id and
        /// status. Returns null when the code is unknown.
        /// </summary>
        public ProgramacionFactura buscarProgramacionCodigoFactura(string codigoFacturacion, TipoConexion tipoConexion)
        {
            ProgramacionFactura programacionFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@codigoFacturacion", codigoFacturacion));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().buscarProgramacionCodigoFactura().ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                programacionFactura = new ProgramacionFactura()
                {
                    idProgramacionFactura = long.Parse(dataRow["idProgramacionFactura"].ToString()),
                    elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString()),
                    idElemento = long.Parse(dataRow["idElemento"].ToString()),
                    estatus = (EstatusCfdi)int.Parse(dataRow["estatus"].ToString())
                };
            }

            return programacionFactura;
        }

        /// <summary>
        /// Builds the schedule listing query. Each schedule joins its fiscal data (required), the
        /// remision or ticket with the same idElemento, and its document row. For element type 0
        /// the consecutivo and creation date come from the ticket, otherwise from the remision.
        /// Fallbacks of 0 and 0001-01-01 00:00:00 keep NULLs out of the caller's int and date
        /// parsing.
        /// </summary>
        public StringBuilder listadoProgramacion(bool excluirTimbradas, bool excluirIntentos, bool programacionCliente)
        {
            StringBuilder cadena = new StringBuilder();

            cadena.Append("select A.idProgramacionFactura,A.elemento,ifnull((case A.elemento when 0 then E.consecutivo else D.consecutivo end),0) as consecutivo, ");
            cadena.Append("C.nombreRazonSocial,A.estatus,A.mensaje,A.fechaCreacion,ifnull((case A.elemento when 0 then E.fechaCreacion else D.fechaCreacion end),'0001-01-01 00:00:00') as fechaElemento,A.idElemento, ");
            cadena.Append("F.serie, F.folio, A.idDatosFiscales, C.correo, A.codigoFacturacion,A.formaPago,A.metodoPago,A.codigoPostal,A.regimenFiscal,A.usoCfdi,A.idSucursal ");

            cadena.Append($"from {Objetos.Tablas.PROGRAMACION_FACTURA} A ");
            cadena.Append($"inner join {Objetos.Tablas.DATOS_FISCALES} C on (A.idDatosFiscales=C.idDatosFiscales) ");
            cadena.Append($"left join {Objetos.Tablas.REMISION} D on (A.idElemento=D.idRemision) ");
            cadena.Append($"left join {Objetos.Tablas.TICKET} E on (A.idElemento=E.idTicket) ");
            cadena.Append($"left join {Objetos.Tablas.CONTPAQI_DOCUMENTO} F on (A.idDocumentoContpaq=F.idDocumentoContpaqi) ");

            // "where 1=1" lets every optional filter below start with "and".
            cadena.Append("where 1=1 ");
            if (!programacionCliente)
            {
                // The date range applies only outside client mode. Client mode lists matching
                // schedules regardless of creation date.
                cadena.Append("and DATE_FORMAT(A.fechaCreacion,'%Y-%m-%d') between @fechaInicio and @fechaFin ");
            }
            
            if (excluirTimbradas)
            {
                // Leaves out schedules whose estatus is 1.
                cadena.Append("and A.estatus not in (1) ");
            }
            if (excluirIntentos)
            {
                // Leaves out rows with more than 4 attempts. Because updateProgramacion adds one
                // per update, a schedule leaves this listing after its fifth update.
                cadena.Append("and A.intentos<=4 ");
            }

            if (programacionCliente)
            {
                // Client mode keeps only client schedules of the bound branch whose idElemento is
                // still 0. actualizarProgramacionFacturaIdElementoCliente later sets that id.
                cadena.Append("and A.programacionCliente=1 ");
                cadena.Append("and A.idSucursal=@idSucursal ");
                cadena.Append("and A.idElemento=0 ");
            }

            return cadena;
        }

        /// <summary>
        /// Inserts one section and its products. The outcome is reported through exito and mensaje
        /// on the returned object instead of an exception.
        /// </summary>
        public SeccionFactura guardarSeccionFactura(SeccionFactura seccionFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            // An id is generated only when the section has none and the connection is Local. On
            // Remota the caller must supply the id.
            if (seccionFactura.idSeccionFactura == 0 && tipoConexion == TipoConexion.Local)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", seccionFactura.CODIGO_MODELO));

                //obtenemos id
                DataTable dt = ExecuteReaderParameters(String.Format(selectObtenerId.ToString(), "idSeccionFactura"), tipoConexion);

                if (dt == null || dt.Rows.Count == 0)
                {
                    seccionFactura.exito = false;
                    seccionFactura.mensaje = "No se pudo obtener el ID de la sección";
                    return seccionFactura;
                }

                DataRow dr = dt.Rows[0];

                seccionFactura.idSeccionFactura = long.Parse(dr["idSeccionFactura"].ToString());

                // Generic counter and consolidated sections without an element id take
                // idSeccionFactura + 1 as their idElemento. Example: a generated id ending in 57
                // gives an idElemento ending in 58.
                if ((seccionFactura.elemento == TipoElemento.GenericaMostrador || seccionFactura.elemento == TipoElemento.Ninguno) && seccionFactura.idElemento == 0)
                {
                    seccionFactura.idElemento = seccionFactura.idSeccionFactura + 1;
                }
            }

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idSeccionFactura", seccionFactura.idSeccionFactura));
            parameters.Add(new MySqlParameter("@elemento", seccionFactura.elemento));
            parameters.Add(new MySqlParameter("@idElemento", seccionFactura.idElemento));
            parameters.Add(new MySqlParameter("@numeroSeccion", seccionFactura.numeroSeccion));
            parameters.Add(new MySqlParameter("@serie", seccionFactura.serie));
            parameters.Add(new MySqlParameter("@folio", seccionFactura.folio));
            parameters.Add(new MySqlParameter("@monto", seccionFactura.monto));
            parameters.Add(new MySqlParameter("@timbrado", seccionFactura.timbrado));
            parameters.Add(new MySqlParameter("@fechaCreacion", seccionFactura.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", seccionFactura.usuarioCreacion));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(new ConsultaComprobantes().guardarSeccionFactura().ToString(), tipoConexion);

            if (resultado == 0)
            {
                seccionFactura.exito = false;
                seccionFactura.mensaje = "No se pudo registrar la sección";
                return seccionFactura;
            }

            // Every product is stamped with the section id before the insert, so products inserted
            // with a new section point to it.
            seccionFactura.productos?.ForEach(x => x.idSeccionFactura = seccionFactura.idSeccionFactura);

            // exito becomes true only inside this branch. A section saved without products keeps
            // whatever exito and mensaje it already had.
            if (seccionFactura.productos != null && seccionFactura.productos.Count() > 0)
            {
                // The boolean passed to guardarProductosSeccionFactura is false here and true in
                // actualizarSeccionFactura. Its effect is decided inside that builder.
                var query = new ConsultaComprobantes().guardarProductosSeccionFactura(seccionFactura.productos, false).ToString();

                resultado = ExecuteNonQuery(query, tipoConexion);

                seccionFactura.exito = true;
                seccionFactura.mensaje = "Sección insertada correctamente";

                if (resultado == 0)
                {
                    seccionFactura.exito = false;
                    seccionFactura.mensaje = "Error al guardar los productos de la Sección";
                }
            }

            return seccionFactura;
        }

        /// <summary>
        /// Updates the amount, creation date and user of an existing section, then saves its
        /// products with the update flag set. A section with id 0 or less is returned unchanged,
        /// with no database call.
        /// </summary>
        public SeccionFactura actualizarSeccionFactura(SeccionFactura seccionFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            if (seccionFactura.idSeccionFactura > 0)
            {
                parameters.Add(new MySqlParameter("@idSeccionFactura", seccionFactura.idSeccionFactura));
                parameters.Add(new MySqlParameter("@monto", seccionFactura.monto));
                parameters.Add(new MySqlParameter("@fechaCreacion", seccionFactura.fechaCreacion));
                parameters.Add(new MySqlParameter("@usuarioCreacion", seccionFactura.usuarioCreacion));

                //ejecutamos comando
                int resultado = ExecuteNonQuery(new ConsultaComprobantes().actualizarSeccionFactura().ToString(), tipoConexion);

                if (resultado == 0)
                {
                    seccionFactura.exito = false;
                    seccionFactura.mensaje = "No se pudo actualizar la sección";
                    return seccionFactura;
                }

                seccionFactura.productos?.ForEach(x => x.idSeccionFactura = seccionFactura.idSeccionFactura);

                if (seccionFactura.productos != null && seccionFactura.productos.Count() > 0)
                {
                    var query = new ConsultaComprobantes().guardarProductosSeccionFactura(seccionFactura.productos, true).ToString();

                    resultado = ExecuteNonQuery(query, tipoConexion);

                    seccionFactura.exito = true;
                    seccionFactura.mensaje = "Sección insertada correctamente";

                    if (resultado == 0)
                    {
                        seccionFactura.exito = false;
                        seccionFactura.mensaje = "Error al guardar los productos de la Sección";
                    }
                }
            }

            return seccionFactura;
        }

        /// <summary>
        /// Saves new sections (id 0) and updates existing ones only when permiteModificar is true.
        /// Each section is changed in place, and each outcome is left in its exito and mensaje. The
        /// same list instance is returned.
        /// </summary>
        public List<SeccionFactura> procesarSecciones(List<SeccionFactura> secciones, bool permiteModificar, TipoConexion tipoConexion)
        {
            foreach (var seccion in secciones)
            {
                // Existing sections are skipped entirely when modification is not allowed, so
                // their exito and mensaje stay as the caller set them.
                if (seccion.idSeccionFactura == 0 || (seccion.idSeccionFactura > 0 & permiteModificar))
                {
                    if (seccion.idSeccionFactura == 0)
                    {
                        guardarSeccionFactura(seccion, tipoConexion);
                    }
                    else
                    {
                        if (permiteModificar)
                        {
                            actualizarSeccionFactura(seccion, tipoConexion);
                        }
                    }
                }
            }

            return secciones;
        }

        /// <summary>
        /// Stores the folio, document link and stamp flag of a section. Returns true when at least
        /// one row changed.
        /// </summary>
        public bool actualizarDatosSeccionFactura(SeccionFactura seccionFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@folio", seccionFactura.folio));
            parameters.Add(new MySqlParameter("@idDocumentoContpaq", seccionFactura.idDocumentoContpaq));
            parameters.Add(new MySqlParameter("@timbrado", seccionFactura.timbrado));
            parameters.Add(new MySqlParameter("@idSeccionFactura", seccionFactura.idSeccionFactura));

            //ejecutamos comando
            int resultado = ExecuteNonQuery(new ConsultaComprobantes().actualizarDatosSeccionFactura().ToString(), tipoConexion);

            return resultado > 0;
        }

        /// <summary>
        /// Unlinks an element from its invoice, using a statement that ConsultaComprobantes picks
        /// by element type. Returns true when any row changed.
        /// </summary>
        public bool desligarFacturaElemento(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));


            //ejecutamos comando
            int resultado = ExecuteNonQuery(new ConsultaComprobantes().desligarFacturaElemento(tipoElemento).ToString(), tipoConexion);

            return resultado > 0;
        }

        /// <summary>
        /// Runs the same query and bindings as obtenerComprobantesContpaq but returns the raw
        /// DataTable in reporteDTO.reporte, which may be null or empty.
        /// </summary>
        public ReporteDTO obtenerComprobantesContpaqReporte(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@consecutivo", reporteDTO.consecutivo));
            parameters.Add(new MySqlParameter("@idDatosFiscales", reporteDTO.idDatosFiscales));

            //ejecutamos comando
            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaComprobantes().obtenerComprobantesContpaq(reporteDTO.buscarFolio, reporteDTO.idDatosFiscales, reporteDTO.desdeInicio).ToString(), tipoConexion);

            return reporteDTO;
        }

        /// <summary>
        /// Generates an id without writing anything. The prefix is 85 for consolidated invoices and
        /// SeccionFactura's CODIGO_MODELO otherwise, and both cases read the value through the
        /// idSeccionFactura alias. Returns -1 when no row comes back or the value is not positive.
        /// </summary>
        public long obtenerIdFacturaLibre(bool esConsolidado, TipoConexion tipoConexion)
        {
            long idFacturaLibre = -1;

            parameters = new List<MySqlParameter>();
            if (esConsolidado)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", "85"));
            }
            else
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", new SeccionFactura().CODIGO_MODELO));
            }

            //obtenemos id
            DataTable dt = ExecuteReaderParameters(String.Format(selectObtenerId.ToString(), "idSeccionFactura"), tipoConexion);

            if (dt == null || dt.Rows.Count == 0)
            {
                return -1;
            }

            DataRow dr = dt.Rows[0];

            idFacturaLibre = long.Parse(dr["idSeccionFactura"].ToString());

            if (idFacturaLibre > 0)
            {
                return idFacturaLibre;
            }

            return -1;
        }

        /// <summary>
        /// Loads the original products of an element, including promotion and incident ids that the
        /// other product loaders do not read. Returns null when there are none.
        /// </summary>
        public List<ProductoSeccionFactura> obtenerProductosOriginalesFacturaLibre(long idElemento, TipoConexion tipoConexion)
        {
            List<ProductoSeccionFactura> productosSeccionFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));


            DataTable dt = ExecuteReaderParameters(new ConsultaComprobantes().obtenerProductosOriginalesFacturaLibre().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                productosSeccionFactura = new List<ProductoSeccionFactura>();

                foreach (DataRow row in dt.Rows)
                {
                    productosSeccionFactura.Add(new ProductoSeccionFactura()
                    {
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        codigoInterno = row["codigoInterno"].ToString(),
                        cantidad = double.Parse(row["cantidad"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        precio = double.Parse(row["precio"].ToString()),
                        iva = double.Parse(row["iva"].ToString()),
                        total = double.Parse(row["total"].ToString()),
                        productoReferencia = long.Parse(row["productoReferencia"].ToString()),
                        cantidadVenta = double.Parse(row["cantidadVenta"].ToString()),
                        consecutivoPromocion = int.Parse(row["consecutivoPromocion"].ToString()),
                        idIncidenciaCliente = long.Parse(row["idIncidenciaCliente"].ToString()),
                        considerar = row["considerar"].ToString(),
                        idRemisionTicket = long.Parse(row["idRemisionTicket"].ToString())
                    });
                }
            }

            return productosSeccionFactura;
        }

        public List<string> comprobanteElementoReporte(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            List<string> comprobantes = new List<string>();
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", tipoElemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaFacturas().comprobanteElementoReporte().ToString(), tipoConexion);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return null;

            }
            else
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    comprobantes.Add(row["serie"].ToString() + row["folio"].ToString() + "#"
                        + row["rutaDocumentos"].ToString() + "#" + row["serie"].ToString()
                        + "#" + row["folio"].ToString() + "#Sección " + row["numeroSeccion"].ToString()
                        + "#" + row["monto"].ToString() + "#"
                        + row["idCliente"].ToString() + "#"
                        + row["correo"].ToString());
                }

                return comprobantes;
            }
        }

        /// <summary>
        /// Finds the document that already invoices an element. The query variant depends on
        /// whether the element is consolidated (Ninguno). Returns a new DTO built from the first
        /// matching row, or null when no row matches.
        /// </summary>
        public FacturaElementoDTO validarExistenciaFactura(FacturaElementoDTO facturaElementoDTO, TipoConexion tipoConexion)
        {
            FacturaElementoDTO facturaElemento = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", facturaElementoDTO.idElemento));
            parameters.Add(new MySqlParameter("@elemento", facturaElementoDTO.elemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaFacturas().validarExistenciaFactura(facturaElementoDTO.elemento == TipoElemento.Ninguno).ToString(), tipoConexion);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // For consolidated requests, a row matches on idElementoConsolidado and a
                    // tipoElemento column equal to Ninguno. A row that fails this is still tried
                    // against idElemento and elemento below. The first match ends the loop.
                    if (facturaElementoDTO.elemento == TipoElemento.Ninguno && facturaElementoDTO.idElemento == long.Parse(dataRow["idElementoConsolidado"].ToString()) && facturaElementoDTO.elemento == (TipoElemento)int.Parse(dataRow["tipoElemento"].ToString()))
                    {
                        facturaElemento = new FacturaElementoDTO()
                        {
                            idDocumentoContpaqi = long.Parse(dataRow["idDocumentoContpaqi"].ToString()),
                            idElemento = long.Parse(dataRow["idElementoConsolidado"].ToString()),
                            timbrado = dataRow["timbrado"].ToString().Equals("1"),
                            codigoConcepto = dataRow["codigoConcepto"].ToString(),
                            serie = dataRow["serie"].ToString(),
                            folio = int.Parse(dataRow["folio"].ToString()),
                            elemento = (TipoElemento)int.Parse(dataRow["tipoElemento"].ToString())
                        };
                        break;
                    }
                    else if (facturaElementoDTO.idElemento == long.Parse(dataRow["idElemento"].ToString()) && facturaElementoDTO.elemento == (TipoElemento)int.Parse(dataRow["elemento"].ToString()))
                    {
                        facturaElemento = new FacturaElementoDTO()
                        {
                            idDocumentoContpaqi = long.Parse(dataRow["idDocumentoContpaqi"].ToString()),
                            idElemento = long.Parse(dataRow["idElemento"].ToString()),
                            timbrado = dataRow["timbrado"].ToString().Equals("1"),
                            codigoConcepto = dataRow["codigoConcepto"].ToString(),
                            serie = dataRow["serie"].ToString(),
                            folio = int.Parse(dataRow["folio"].ToString()),
                            elemento = (TipoElemento)int.Parse(dataRow["elemento"].ToString())
                        };
                        break;
                    }
                }
            }

            return facturaElemento;
        }

        /// <summary>
        /// Returns the element rows of a consolidated invoice, or null instead of an empty table
        /// when there are none.
        /// </summary>
        public DataTable consultaElementosFactura(long idElementoConsolidado, TipoConexion tipoConexion)
        {
            DataTable dataTable = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElementoConsolidado", idElementoConsolidado));

            //ejecutamos comando
            DataTable dataTableTotal = ExecuteReaderParameters(new ConsultaFacturas().consultaElementosFactura().ToString(), tipoConexion);

            if (dataTableTotal != null && dataTableTotal.Rows.Count > 0)
            {
                dataTable = dataTableTotal;
            }

            return dataTable;
        }

        /// <summary>
        /// Checks the admFoliosDigitales row for a serie and folio through the SQL Server helpers
        /// and the separate sqlParameters list. Returns an empty string when no row exists, when
        /// the state is "1" and no reset is asked, or when the reset succeeds. Otherwise it returns
        /// a Spanish message for the user.
        /// </summary>
        public string validacionErrorEstadoInvalido(bool cambiar, string serie, string folio)
        {
            sqlParameters = new List<System.Data.SqlClient.SqlParameter>();
            sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@serie", serie));
            sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@folio", folio));

            string qSelect = "select CESTADO,CFECHAEMI,CHORAEMI,CIDFOLDIG FROM [dbo].[admFoliosDigitales] where CSERIE=@serie AND CFOLIO=@folio; ";

            DataTable dt = ExecuteReadersSql(qSelect);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Several rows for one serie and folio stop the check before any state is read or
                // changed.
                if (dt.Rows.Count > 1)
                {
                    return "Se encontró mas de un registro.";
                }
                else
                {
                    DataRow dr = dt.Rows[0];

                    // Any state other than "1" is reported. Example: CESTADO "2" gives "El estatus
                    // no es el correcto 2." State "0" also adds a line inviting the user to
                    // invoice again.
                    if (!dr["CESTADO"].ToString().Trim().Equals("1"))
                    {
                        return string.Format("El estatus no es el correcto {0}.", dr["CESTADO"]) + (dr["CESTADO"].ToString().Trim().Equals("0") ? "\nIntenta facturar nuevamente." : "");
                    }
                    else if (cambiar)
                    {
                        int folioDigital = 0;
                        // TryParse leaves 0 for empty or non-numeric text, and 0 is then reported
                        // as an invalid digital folio.
                        int.TryParse(dr["CIDFOLDIG"].ToString().Trim(), out folioDigital);

                        if (folioDigital > 0)
                        {
                            sqlParameters = new List<System.Data.SqlClient.SqlParameter>();
                            sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@serie", serie));
                            sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@folio", folio));
                            sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@CIDFOLDIG", folioDigital));

                            // The reset sets CESTADO to '0' and clears the emission date and time.
                            // CIDFOLDIG is part of the key, so only the row just read is changed.
                            string qUpdate = "update [dbo].[admFoliosDigitales] set CESTADO='0',CFECHAEMI='',CHORAEMI='' where CSERIE=@serie AND CFOLIO=@folio and CIDFOLDIG=@CIDFOLDIG; ";

                            int result = ExecuteNonQuerySql(qUpdate);

                            if (result <= 0)
                            {
                                return string.Format("Ocurrió un error al actualizar el registro.\nResultado:{0}", result);
                            }
                        }
                        else
                        {
                            return string.Format("El folio digital no es válido {0}.", folioDigital);
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Reads the configuration by tipo and branch, always from the Remota connection, whatever
        /// connection the caller uses elsewhere. Returns null when nothing matches.
        /// </summary>
        public ConfiguracionContpaqi obtenerConfiguracionContpaqi(string tipo, long idSucursal)
        {
            ConfiguracionContpaqi configuracionContpaqi = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@tipo", tipo));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaFacturas().obtenerConfiguracionContpaqi().ToString(), TipoConexion.Remota);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];

                configuracionContpaqi = new ConfiguracionContpaqi();
                configuracionContpaqi.idConfiguracionContpaq = int.Parse(row["idConfiguracionContpaq"].ToString());
                configuracionContpaqi.SdkRutaEjecutables = row["SdkRutaEjecutables"].ToString();
                configuracionContpaqi.SdkSistema = row["SdkSistema"].ToString();
                configuracionContpaqi.SdkUsuario = row["SdkUsuario"].ToString();
                configuracionContpaqi.SdkClave = row["SdkClave"].ToString();
                configuracionContpaqi.SdkRutaEmpresa = row["SdkRutaEmpresa"].ToString();
                configuracionContpaqi.SdkRutaReporte = row["SdkRutaReporte"].ToString();
                configuracionContpaqi.SdkRutaComprobantes = row["SdkRutaComprobantes"].ToString();
                configuracionContpaqi.sistemaOrigen = int.Parse(row["sistemaOrigen"].ToString());
                configuracionContpaqi.codigoConcepto = row["codigoConcepto"].ToString();
                configuracionContpaqi.serie = row["serie"].ToString();
                configuracionContpaqi.passwordEmisor = row["passwordEmisor"].ToString();
                configuracionContpaqi.maquina = row["maquina"].ToString();
                configuracionContpaqi.idSucursal = long.Parse(row["idSucursal"].ToString());
                configuracionContpaqi.tipo = row["tipo"].ToString();
                configuracionContpaqi.sistema = row["sistema"].ToString();
                configuracionContpaqi.url = row["url"].ToString();
                configuracionContpaqi.estatus = Convert.ToBoolean(row["estatus"].ToString());
                configuracionContpaqi.idEmpresaContpaq = int.Parse(row["idEmpresaContpaq"].ToString());
            }

            return configuracionContpaqi;
        }

        public bool validarFormaPago(List<string> validacionElementos, string formaPago, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@formaPago", formaPago));


            DataTable dt = ExecuteReaderParameters(new ConsultaFacturas().validarFormaPago(validacionElementos).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a ControlFactura with its element rows, then for each section draws a folio,
        /// inserts a document row and saves the section and its products. Per-section results go
        /// into exito and mensaje, and the same object is returned. The process only runs for a
        /// control whose id is still 0.
        /// </summary>
        public ControlFactura guardarDocumentoFactura(ControlFactura controlFactura, TipoConexion tipoConexion)
        {
            string tipoFolio = "-1";
            string qUpFolio = "";
            bool guardado = false;

            DataTable dt = null;

            // If idControlFactura is already set, guardado stays false and every later step is
            // skipped, so the object comes back untouched.
            if (controlFactura.idControlFactura == 0)
            {
                //Determinamos tipo de folio consecutivo a utilizar
                if (controlFactura.tipoElemento == TipoElemento.GenericaMostrador)
                {
                    tipoFolio = "30";
                }
                else if (controlFactura.tipoElemento == TipoElemento.Ninguno)
                {
                    tipoFolio = "32";
                }

                // The id comes from Utils.GenerarNumeroUnico18Digitos. An 18-digit number always
                // fits in a long.
                controlFactura.idControlFactura = long.Parse(Utils.GenerarNumeroUnico18Digitos());

                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter("@idControlFactura", controlFactura.idControlFactura));
                parameters.Add(new MySqlParameter("@tipoElemento", (int)controlFactura.tipoElemento));
                parameters.Add(new MySqlParameter("@usuarioCreacion", controlFactura.usuarioCreacion));
                parameters.Add(new MySqlParameter("@codigoFacturacion", controlFactura.codigoFacturacion));

                //ejecutamos comando
                int result = ExecuteNonQuery(new ConsultaFacturas().guardarcontrolFactura().ToString(), tipoConexion);

                guardado = result > 0;
            }


            // Generic counter controls have no element rows, so for them guardado reflects the
            // control insert alone.
            if (guardado && controlFactura.tipoElemento != TipoElemento.GenericaMostrador)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idControlFactura", controlFactura.idControlFactura));

                // elementos must be non-null for non-generic controls. Each element gets the new
                // control id before the insert is built.
                controlFactura.elementos.ForEach(x => x.idControlFactura = controlFactura.idControlFactura);

                var query = new ConsultaFacturas().guardarcontrolFacturaElemento(controlFactura.elementos).ToString();

                //ejecutamos comando
                int result = ExecuteNonQuery(query, tipoConexion);

                guardado = result > 0;
            }

            if (guardado)
            {
                // Every section's idElemento becomes the control id. obtenerControlFactura relies
                // on this to find the sections again.
                controlFactura.secciones.ForEach(x => x.idElemento = controlFactura.idControlFactura);

                foreach (var seccion in controlFactura.secciones)
                {
                    //Proceso de numero de documento
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idSucursal", seccion.documento.idSucursal));
                    parameters.Add(new MySqlParameter("@serie", seccion.documento.serie));
                    parameters.Add(new MySqlParameter("@idEmpresaContpaq", seccion.documento.idEmpresaContpaq));
                    parameters.Add(new MySqlParameter("@codigoConcepto", seccion.documento.codigoConcepto));
                    // Unlike registrarDocumentoContpaqi, the document id prefix here is the fixed
                    // string 80, not the document's CODIGO_MODELO.
                    parameters.Add(new MySqlParameter("@CODIGO_MODELO", "80"));
                    parameters.Add(new MySqlParameter("@CODIGO_MODELO_CONSOLIDADO", "85"));
                    parameters.Add(new MySqlParameter("@CODIGO_MODELO_SECCION_FACTURA", "24"));

                    int folio;
                    // TryParse turns an empty or non-numeric folio into 0, which then counts as
                    // having no folio yet.
                    int.TryParse(seccion.folio, out folio);
                    dt = null;

                    // A zero folio draws the next number. Example: with the counter at 7, the
                    // counter becomes 8 and the section gets folio 8.
                    if (folio == 0)
                    {
                        qUpFolio = String.Format($"update {Objetos.Tablas.CONTPAQI_FOLIO} set folio=folio+1 where idSucursal=@idSucursal and serie=@serie and idEmpresaContpaq=@idEmpresaContpaq and codigoConcepto=@codigoConcepto; ");

                        dt = ExecuteReaderParameters(String.Format(selectFolioContpaqi.ToString(), tipoFolio, qUpFolio), tipoConexion);
                    }

                    // Only sections without both a section id and a document id get a document
                    // row. Other sections go straight to the section save below.
                    if (seccion.idSeccionFactura == 0 && seccion.idDocumentoContpaq == 0)
                    {
                        // When the caller supplied a folio, the ids are read without incrementing
                        // the counter.
                        if (dt == null)
                        {
                            dt = ExecuteReaderParameters(String.Format(selectFolioContpaqi.ToString(), tipoFolio, ""), tipoConexion);
                        }

                        if (dt == null || dt.Rows.Count == 0)
                        {
                            seccion.exito = false;
                            seccion.mensaje = "No se pudo obtener el folio de la sección";
                            // Without a folio row the section is marked failed and skipped
                            // entirely: no document, section or product rows are written for it.
                            continue;
                        }

                        DataRow dr = new DataTable().NewRow();

                        if (dt != null)
                        {
                            dr = dt.Rows[0];
                        }

                        // A drawn folio goes into both the section and its document. A supplied
                        // folio is kept as given.
                        seccion.folio = folio == 0 ? dr["folio"].ToString() : seccion.folio;
                        // Both generated ids go through Utils.ajustarId before being parsed as
                        // long.
                        seccion.idDocumentoContpaq = long.Parse(Utils.ajustarId(dr["idDocumentoContpaqi"].ToString()));
                        seccion.idSeccionFactura = long.Parse(Utils.ajustarId(dr["idSeccionFactura"].ToString()));

                        seccion.documento.folio = folio == 0 ? int.Parse(dr["folio"].ToString()) : folio;
                        seccion.documento.idDocumentoContpaqi = seccion.idDocumentoContpaq;
                        seccion.documento.idSeccionFactura = seccion.idSeccionFactura;
                        seccion.documento.idElemento = controlFactura.idControlFactura;

                        // Generic counter and consolidated controls take their consecutive number
                        // from obtenerSecuencia through the same row.
                        if (controlFactura.tipoElemento == TipoElemento.GenericaMostrador || controlFactura.tipoElemento == TipoElemento.Ninguno)
                        {
                            seccion.documento.consecutivoElemento = int.Parse(dr["consecutivoElemento"].ToString());
                        }

                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@idDocumentoContpaqi", seccion.documento.idDocumentoContpaqi));
                        parameters.Add(new MySqlParameter("@elemento", seccion.documento.elemento));
                        parameters.Add(new MySqlParameter("@idElemento", seccion.documento.idElemento));
                        parameters.Add(new MySqlParameter("@serie", seccion.documento.serie));
                        parameters.Add(new MySqlParameter("@folio", seccion.documento.folio));
                        parameters.Add(new MySqlParameter("@idSucursal", seccion.documento.idSucursal));
                        parameters.Add(new MySqlParameter("@usuarioCreacion", seccion.documento.usuarioCreacion));
                        // On a new document the modification user is filled with the creating
                        // user.
                        parameters.Add(new MySqlParameter("@usuarioModificacion", seccion.documento.usuarioCreacion));
                        parameters.Add(new MySqlParameter("@codigoConcepto", seccion.documento.codigoConcepto));
                        parameters.Add(new MySqlParameter("@moneda", seccion.documento.moneda));
                        parameters.Add(new MySqlParameter("@formaPago", seccion.documento.formaPago));
                        parameters.Add(new MySqlParameter("@metodoPago", seccion.documento.metodoPago));
                        parameters.Add(new MySqlParameter("@regimenFiscal", seccion.documento.regimenFiscal));
                        parameters.Add(new MySqlParameter("@usoCfdi", seccion.documento.usoCfdi));
                        parameters.Add(new MySqlParameter("@idEmpresaContpaq", seccion.documento.idEmpresaContpaq));
                        parameters.Add(new MySqlParameter("@rutaDocumentos", seccion.documento.rutaDocumentos));
                        parameters.Add(new MySqlParameter("@idDatosFiscales", seccion.documento.datosFiscales.idDatosFiscales));
                        parameters.Add(new MySqlParameter("@consecutivoElemento", seccion.documento.consecutivoElemento));
                        parameters.Add(new MySqlParameter("@observaciones", seccion.documento.observaciones));
                        parameters.Add(new MySqlParameter("@seccionada", seccion.documento.seccionada));
                        parameters.Add(new MySqlParameter("@numeroSeccion", seccion.documento.numeroSeccion));
                        parameters.Add(new MySqlParameter("@idSeccionFactura", seccion.documento.idSeccionFactura));
                        parameters.Add(new MySqlParameter("@monto", seccion.documento.monto));
                        parameters.Add(new MySqlParameter("@sucursalElemento", seccion.documento.sucursalElemento));
                        parameters.Add(new MySqlParameter("@fechaElemento", seccion.documento.fechaElemento));
                        parameters.Add(new MySqlParameter("@seccionadaLibre", seccion.documento.seccionadaLibre));
                        // nuevoProceso is bound as 1 or 0, which obtenerControlFactura reads back
                        // by comparing with "1".
                        parameters.Add(new MySqlParameter("@nuevoProceso", seccion.documento.nuevoProceso ? 1 : 0));

                        //ejecutamos comando
                        int result = ExecuteNonQuery(new ConsultaComprobantes().insertarDocumentoContpaqi().ToString(), tipoConexion);

                        if (result > 0)
                        {
                            //obtenemos registro insertado
                            dt = ExecuteReaderParameters(String.Format(selectValidarDocumentoContpaqi.ToString(), ""), tipoConexion);

                            if (dt != null && dt.Rows.Count > 0)
                            {
                                guardado = true;
                            }

                        }

                    }

                    //Guardamos la sección
                    parameters.Clear();
                    // The section row is written for new and existing sections alike. Existing
                    // sections skip the document step and come straight here.
                    parameters.Add(new MySqlParameter("@idSeccionFactura", seccion.idSeccionFactura));
                    parameters.Add(new MySqlParameter("@elemento", seccion.elemento));
                    parameters.Add(new MySqlParameter("@idElemento", seccion.idElemento));
                    parameters.Add(new MySqlParameter("@numeroSeccion", seccion.numeroSeccion));
                    parameters.Add(new MySqlParameter("@serie", seccion.serie));
                    parameters.Add(new MySqlParameter("@folio", seccion.folio));
                    parameters.Add(new MySqlParameter("@monto", seccion.monto));
                    parameters.Add(new MySqlParameter("@idDocumentoContpaq", seccion.idDocumentoContpaq));
                    parameters.Add(new MySqlParameter("@timbrado", seccion.timbrado));
                    parameters.Add(new MySqlParameter("@fechaCreacion", seccion.fechaCreacion));
                    parameters.Add(new MySqlParameter("@usuarioCreacion", seccion.usuarioCreacion));

                    //ejecutamos comando
                    int result2 = ExecuteNonQuery(new ConsultaComprobantes().guardarSeccionFacturaDocumento().ToString(), tipoConexion);

                    // A failed section insert marks the section as failed. A later successful
                    // product insert sets exito back to true.
                    if (result2 == 0)
                    {
                        seccion.exito = false;
                        seccion.mensaje = "No se pudo registrar la sección";
                    }

                    seccion.productos?.ForEach(x => x.idSeccionFactura = seccion.idSeccionFactura);

                    if (seccion.productos != null && seccion.productos.Count() > 0)
                    {
                        var query = new ConsultaComprobantes().guardarProductosSeccionFactura(seccion.productos, false).ToString();

                        result2 = ExecuteNonQuery(query, tipoConexion);

                        seccion.exito = true;
                        seccion.mensaje = "Sección insertada correctamente";

                        if (result2 == 0)
                        {
                            seccion.exito = false;
                            seccion.mensaje = "Error al guardar los productos de la Sección";
                        }
                    }
                }
            }

            return controlFactura;
        }

        /// <summary>
        /// Loads a control by element id in up to four levels: header, elements (skipped for free
        /// invoices), sections, and each section's products and document. If a section, product or
        /// document level is empty, the whole result is null. A header without detail rows is
        /// returned without sections.
        /// </summary>
        public ControlFactura obtenerControlFactura(long idElemento, bool esLibre, TipoConexion tipoConexion)
        {
            ControlFactura controlFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));


            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaFacturas().obtenerControlFactura(true, esLibre).ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                controlFactura = new ControlFactura()
                {
                    idControlFactura = long.Parse(dataRow["idControlFactura"].ToString()),
                    tipoElemento = (TipoElemento)int.Parse(dataRow["tipoElementoControl"].ToString()),
                    fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString()),
                    usuarioCreacion = dataRow["usuarioCreacion"].ToString(),
                    codigoFacturacion = dataRow["codigoFacturacion"].ToString()
                };

                // @idControlFactura is appended so the second query can bind it alongside
                // @idElemento.
                parameters.Add(new MySqlParameter("@idControlFactura", controlFactura.idControlFactura));


                DataTable dataTable2 = ExecuteReaderParameters(new ConsultaFacturas().obtenerControlFactura(false, esLibre).ToString(), tipoConexion);

                if (dataTable2 != null && dataTable2.Rows.Count > 0)
                {
                    // Free invoices have no element rows, so elementos stays unset for them.
                    if (!esLibre)
                    {
                        List<ControlFacturaElemento> controlFacturaElemento = new List<ControlFacturaElemento>();

                        foreach (DataRow drElementos in dataTable2.Rows)
                        {
                            controlFacturaElemento.Add(new ControlFacturaElemento()
                            {
                                idControlFacturaElemento = int.Parse(drElementos["idControlFacturaElemento"].ToString()),
                                idControlFactura = long.Parse(drElementos["idControlFactura"].ToString()),
                                idElemento = long.Parse(drElementos["idElemento"].ToString()),
                                folio = drElementos["folio"].ToString(),
                                fechaElemento = Convert.ToDateTime(drElementos["fechaElemento"].ToString()),
                                tipoElemento = (TipoElemento)int.Parse(drElementos["tipoElemento"].ToString()),
                                codigoFacturacion = drElementos["codigoFacturacion"].ToString(),
                                esPrincipal = int.Parse(drElementos["esPrincipal"].ToString()),
                                monto = double.Parse(drElementos["monto"].ToString())
                            });
                        }

                        controlFactura.elementos = controlFacturaElemento;
                    }

                    parameters.Clear();
                    // @idElemento is rebound to the control id, because guardarDocumentoFactura
                    // stores the control id as each section's idElemento.
                    parameters.Add(new MySqlParameter("@idElemento", controlFactura.idControlFactura));


                    //proceso secciones
                    DataTable dataTable3 = ExecuteReaderParameters(new ConsultaFacturas().obtenerSeccionesFacturaDocumentoControlFactura().ToString(), tipoConexion);

                    // A control without sections is not returned partially; the whole result
                    // becomes null.
                    if (dataTable3 == null || (dataTable3 != null && dataTable3.Rows.Count == 0))
                    {
                        return null;
                    }

                    controlFactura.secciones = new List<SeccionFactura>();

                    foreach (DataRow drSecciones in dataTable3.Rows)
                    {
                        var seccionFactura = new SeccionFactura()
                        {
                            idSeccionFactura = long.Parse(drSecciones["idSeccionFactura"].ToString()),
                            elemento = (TipoElemento)int.Parse(drSecciones["elemento"].ToString()),
                            idElemento = long.Parse(drSecciones["idElemento"].ToString()),
                            numeroSeccion = int.Parse(drSecciones["numeroSeccion"].ToString()),
                            serie = drSecciones["serie"].ToString(),
                            folio = drSecciones["folio"].ToString(),
                            monto = double.Parse(drSecciones["monto"].ToString()),
                            idDocumentoContpaq = long.Parse(drSecciones["idDocumentoContpaq"].ToString()),
                            timbrado = int.Parse(drSecciones["timbrado"].ToString()),
                            fechaCreacion = Convert.ToDateTime(drSecciones["fechaCreacion"].ToString()),
                            usuarioCreacion = drSecciones["usuarioCreacion"].ToString()
                        };


                        ///Proceso Productos
                        parameters.Clear();
                        // Products and the document of a section are both read with the section id
                        // and the control id bound here.
                        parameters.Add(new MySqlParameter("@idSeccionFactura", seccionFactura.idSeccionFactura));
                        parameters.Add(new MySqlParameter("@idElemento", controlFactura.idControlFactura));

                        DataTable dataTable4 = ExecuteReaderParameters(new ConsultaFacturas().obtenerSeccionesFacturaDocumentoControlFacturaProductos().ToString(), tipoConexion);

                        if (dataTable4 == null || (dataTable4 != null && dataTable4.Rows.Count == 0))
                        {
                            return null;
                        }

                        List<ProductoSeccionFactura> productosSeccionFactura = new List<ProductoSeccionFactura>();

                        foreach (DataRow drProductos in dataTable4.Rows)
                        {
                            productosSeccionFactura.Add(new ProductoSeccionFactura()
                            {
                                idProductoSeccionFactura = int.Parse(drProductos["idProductoSeccionFactura"].ToString()),
                                idSeccionFactura = long.Parse(drProductos["idSeccionFactura"].ToString()),
                                idProducto = long.Parse(drProductos["idProducto"].ToString()),
                                cantidad = double.Parse(drProductos["cantidad"].ToString()),
                                precio = double.Parse(drProductos["precio"].ToString()),
                                iva = double.Parse(drProductos["iva"].ToString()),
                                total = double.Parse(drProductos["total"].ToString()),
                                numeroSeccion = int.Parse(drProductos["numeroSeccion"].ToString()),
                                codigoInterno = drProductos["codigoInterno"].ToString(),
                                descripcion = drProductos["descripcion"].ToString(),
                                productoReferencia = long.Parse(drProductos["productoReferencia"].ToString()),
                                cantidadVenta = double.Parse(drProductos["cantidadVenta"].ToString()),
                                considerar = drProductos["considerar"].ToString(),
                                idRemisionTicket = long.Parse(drProductos["idElemento"].ToString()) //asignamos elemento remision/ticket
                            });
                        }

                        seccionFactura.productos = productosSeccionFactura;


                        ///Proceso documento CONTPAQi
                        DataTable dataTable5 = ExecuteReaderParameters(new ConsultaFacturas().obtenerDocumentoControlFactura().ToString(), tipoConexion);

                        // Every section must have a document row. One missing document makes the
                        // whole control null.
                        if (dataTable5 == null || (dataTable5 != null && dataTable5.Rows.Count == 0))
                        {
                            return null;
                        }

                        var drDocumentosFactura = dataTable5.Rows[0];

                        DatosFiscales datosFiscales = new DatosFiscales()
                        {
                            regimenFiscal = drDocumentosFactura["regimenFiscal"].ToString(),
                            idDatosFiscales = long.Parse(drDocumentosFactura["idDatosFiscales"].ToString())
                        };

                        // fechaTimbrado falls back to DateTime.MinValue when blank, but
                        // fechaModificacion and fechaElemento must hold parseable dates. The flags
                        // are true only for the text "1", except documentosGenerados, which goes
                        // through Convert.ToBoolean.
                        Documento documentoContpaqi = new Documento()
                        {
                            idDocumentoContpaqi = long.Parse(drDocumentosFactura["idDocumentoContpaqi"].ToString()),
                            elemento = (TipoElemento)int.Parse(drDocumentosFactura["elemento"].ToString()),
                            idElemento = long.Parse(drDocumentosFactura["idElemento"].ToString()),
                            serie = drDocumentosFactura["serie"].ToString(),
                            folio = int.Parse(drDocumentosFactura["folio"].ToString()),
                            codigoConcepto = drDocumentosFactura["codigoConcepto"].ToString(),
                            idSucursal = long.Parse(drDocumentosFactura["idSucursal"].ToString()),
                            idDocumento = int.Parse(drDocumentosFactura["idDocumento"].ToString()),
                            fechaCreacion = Convert.ToDateTime(drDocumentosFactura["fechaCreacion"].ToString()),
                            usuarioCreacion = drDocumentosFactura["usuarioCreacion"].ToString(),
                            fechaModificacion = Convert.ToDateTime(drDocumentosFactura["fechaModificacion"].ToString()),
                            usuarioModificacion = drDocumentosFactura["usuarioModificacion"].ToString(),
                            timbrado = drDocumentosFactura["timbrado"].ToString().Equals("1"),
                            fechaTimbrado = String.IsNullOrWhiteSpace(drDocumentosFactura["fechaTimbrado"].ToString()) ? DateTime.MinValue : Convert.ToDateTime(drDocumentosFactura["fechaTimbrado"].ToString()),
                            usuarioTimbrado = drDocumentosFactura["usuarioTimbrado"].ToString(),
                            moneda = int.Parse(drDocumentosFactura["moneda"].ToString()),
                            formaPago = drDocumentosFactura["formaPago"].ToString(),
                            metodoPago = drDocumentosFactura["metodoPago"].ToString(),
                            regimenFiscal = drDocumentosFactura["regimenFiscal"].ToString(),
                            usoCfdi = drDocumentosFactura["usoCfdi"].ToString(),
                            documentosGenerados = Convert.ToBoolean(drDocumentosFactura["documentosGenerados"].ToString()),
                            idEmpresaContpaq = int.Parse(drDocumentosFactura["idEmpresaContpaq"].ToString()),
                            rutaDocumentos = drDocumentosFactura["rutaDocumentos"].ToString(),
                            datosFiscales = datosFiscales,
                            consecutivoElemento = int.Parse(drDocumentosFactura["consecutivoElemento"].ToString()),
                            razonSocialGenerica = drDocumentosFactura["razonSocialGenerica"].ToString(),
                            correoGenerico = drDocumentosFactura["correoGenerico"].ToString(),
                            mensaje = drDocumentosFactura["mensaje"].ToString(),
                            observaciones = drDocumentosFactura["observaciones"].ToString(),
                            seccionada = drDocumentosFactura["seccionada"].ToString().Equals("1"),
                            numeroSeccion = int.Parse(drDocumentosFactura["numeroSeccion"].ToString()),
                            idSeccionFactura = long.Parse(drDocumentosFactura["idSeccionFactura"].ToString()),
                            monto = double.Parse(drDocumentosFactura["monto"].ToString()),
                            sucursalElemento = long.Parse(drDocumentosFactura["sucursalElemento"].ToString()),
                            fechaElemento = Convert.ToDateTime(drDocumentosFactura["fechaElemento"].ToString()),
                            seccionadaLibre = drDocumentosFactura["seccionadaLibre"].ToString().Equals("1"),
                            nuevoProceso = drDocumentosFactura["nuevoProceso"].ToString().Equals("1")
                        };

                        seccionFactura.documento = documentoContpaqi;
                        controlFactura.secciones.Add(seccionFactura);
                    }


                }
            }

            return controlFactura;
        }

        /// <summary>
        /// Stores the element id on a document. Any exception from the command is swallowed, so
        /// callers see 0 for both "no row changed" and "the command failed".
        /// </summary>
        public int actualizarIdDocumento(Documento documento, TipoConexion tipoConexion)
        {
            int result = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idDocumentoContpaqi", documento.idDocumentoContpaqi));
            parameters.Add(new MySqlParameter("@idElemento", documento.idElemento));

            try
            {
                result = ExecuteNonQuery(new ConsultaComprobantes().actualizarIdDocumento().ToString(), tipoConexion);
            }
            catch
            {
            }

            return result;
        }

        public ControlFacturaDTO obtenerDocumentoPrincipal(long idDocumentoContpaqi, long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            ControlFacturaDTO controlFactura = null;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));

            //ejecutamos comando
            DataTable dataTable = ExecuteReaderParameters(new ConsultaComprobantes().obtenerDocumentoPrincipal(tipoElemento).ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];

                controlFactura = new ControlFacturaDTO()
                {
                    idControlFactura = long.Parse(dataRow["idControlFactura"].ToString()),
                    idElemento = long.Parse(dataRow["idElemento"].ToString()),
                    tipoElemento = (TipoElemento)int.Parse(dataRow["tipoElemento"].ToString()),
                    elementoFacturado = (TipoElemento)int.Parse(dataRow["elementoFacturado"].ToString())
                };
            }

            return controlFactura;
        }

        /// <summary>
        /// Writes one section's outcome back in a single command built by
        /// ConsultaComprobantes().obtenerDocumentoPrincipal(documento), with the document fields
        /// and the section id bound together. The same SeccionFactura is returned whatever the
        /// affected count.
        /// </summary>
        public SeccionFactura actualizarResultado(SeccionFactura seccionFactura, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            //doc
            parameters.Add(new MySqlParameter("@idDocumento", seccionFactura.documento.idDocumento));
            parameters.Add(new MySqlParameter("@usuarioModificacion", seccionFactura.documento.usuarioModificacion));
            parameters.Add(new MySqlParameter("@moneda", seccionFactura.documento.moneda));
            parameters.Add(new MySqlParameter("@formaPago", seccionFactura.documento.formaPago));
            parameters.Add(new MySqlParameter("@metodoPago", seccionFactura.documento.metodoPago));
            parameters.Add(new MySqlParameter("@regimenFiscal", seccionFactura.documento.regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", seccionFactura.documento.usoCfdi));
            parameters.Add(new MySqlParameter("@idDatosFiscales", seccionFactura.documento.datosFiscales.idDatosFiscales));
            parameters.Add(new MySqlParameter("@observaciones", seccionFactura.documento.observaciones));
            // The stamp flag is bound as 1 or 0, while documentosGenerados is bound as the bool
            // itself.
            parameters.Add(new MySqlParameter("@timbrado", seccionFactura.documento.timbrado ? 1 : 0));
            parameters.Add(new MySqlParameter("@usuarioTimbrado", seccionFactura.documento.usuarioTimbrado));
            parameters.Add(new MySqlParameter("@documentosGenerados", seccionFactura.documento.documentosGenerados));
            parameters.Add(new MySqlParameter("@idDocumentoContpaqi", seccionFactura.documento.idDocumentoContpaqi));
            parameters.Add(new MySqlParameter("@mensaje", seccionFactura.mensaje));

            //seccion
            parameters.Add(new MySqlParameter("@idSeccionFactura", seccionFactura.idSeccionFactura));

            int result = ExecuteNonQuery(new ConsultaComprobantes().obtenerDocumentoPrincipal(seccionFactura.documento).ToString(), tipoConexion);


            return seccionFactura;
        }


        /* FIN CONSULTAS QUE INTERACTUAN CON LA BD */


    }
}
