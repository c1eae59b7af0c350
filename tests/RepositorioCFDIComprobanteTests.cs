/*
 * Integration tests that drive RepositorioCFDIComprobante against the local database through
 * TipoConexion.Local. Each test seeds rows with Db.execute where needed, then checks results
 * through the repository's own reads or through raw Db.scalar queries. Each test walks one
 * lifecycle from start to end: a CFDI 4.0 comprobante that is saved, edited, stamped and
 * cancelled; an emisor with its folio series and Contpaqi configuration; Contpaqi documents for
 * single and consolidated elements; invoice scheduling and billing codes; free-invoice sections;
 * and a ControlFactura with sections. Within a test, later assertions depend on the state left by
 * earlier calls, so the steps cannot be reordered.
 */
using Common.Contpaqi;
using Common.Entities;
using Common.Facturacion40;
using Common.FacturacionCommon;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCFDIComprobanteTests
    {
        /// <summary>
        /// Shared range covering only the current day, passed to listing calls that take a date
        /// range. Rows inserted during the run are expected to fall inside it.
        /// </summary>
        static readonly ReporteDTO hoy = new ReporteDTO { fechaInicio = DateTime.Today, fechaFin = DateTime.Today };

        /// <summary>
        /// Builds a Documento with fixed Contpaqi fields; only the element type, element id, serie
        /// and fiscal-data id vary. Tests that read client data back pass 91210, which matches the
        /// datosfiscales row seeded in the third test. The monto of 150.5 later appears formatted
        /// as "150.50" in comprobanteElemento.
        /// </summary>
        static Documento documento(TipoElemento elemento, long idElemento, string serie, long idDatosFiscales = 91209) => new Documento
        {
            elemento = elemento, idElemento = idElemento, serie = serie, idSucursal = 91210, codigoConcepto = "C12", idEmpresaContpaq = 3, moneda = 1,
            formaPago = "01", metodoPago = "PUE", regimenFiscal = "601", usoCfdi = "G03", usuarioCreacion = "I12", rutaDocumentos = "/cfdi/i12",
            datosFiscales = new DatosFiscales { idDatosFiscales = idDatosFiscales }, monto = 150.5, sucursalElemento = 91210, fechaElemento = DateTime.Today
        };

        [Fact]
        public void comprobanteSeGuardaTimbraYCancela()
        {
            // Seeds the remision the comprobante belongs to. Its consecutivo 4512 is later
            // expected as consecutivoElemento in the obtenerComprobantes listing.
            Db.execute("insert into remision (idRemision,consecutivo,fechaCreacion) values (91201,4512,now())");
            var repositorio = new RepositorioCFDIComprobante();
            // One transferred tax: a rate of 0.16 on a base of 100 gives an Importe of 16, and
            // that value is read back from cfdi_comprobante_impuesto_traslado.
            var traslado = new ComprobanteConceptoImpuestosTraslado40 { consecutivo = 1, Base = 100, Impuesto = "002", TipoFactor = "Tasa", TasaOCuota = 0.16m, Importe = 16 };
            // Only the first concept carries taxes; the second has no Impuestos and no amounts,
            // yet the count check below expects both concepts to be stored.
            var comprobante = new Comprobante40
            {
                idRemision = 91201, Version = "4.0", Serie = "CI12", Folio = "7", Fecha = "2024-05-06T10:00:00", FormaPago = "01", SubTotal = 100, Moneda = "MXN", TipoCambio = 1,
                Total = 116, TipoDeComprobante = "I", MetodoPago = "PUE", LugarExpedicion = "64000", Exportacion = "01", estatus = EstatusCfdi.Pendiente,
                Emisor = new ComprobanteEmisor40 { idEmisor = 5, Rfc = "EMI010101AAA", Nombre = "EMISOR I12", RegimenFiscal = "601" },
                Receptor = new ComprobanteReceptor40 { Rfc = "REC010101AAA", Nombre = "RECEPTOR I12", UsoCFDI = "G03", RegimenFiscalReceptor = "612" },
                Conceptos = new List<ComprobanteConcepto40>
                {
                    new ComprobanteConcepto40 { consecutivo = 1, ClaveProdServ = "01010101", Cantidad = 1, ClaveUnidad = "H87", ValorUnitario = 100, Importe = 100,
                        Impuestos = new ComprobanteConceptoImpuestos40 { Traslados = new List<ComprobanteConceptoImpuestosTraslado40> { traslado } } },
                    new ComprobanteConcepto40 { consecutivo = 2, ClaveProdServ = "01010101", Cantidad = 2, ClaveUnidad = "H87" }
                }
            };
            // entityAdd returns the new comprobante id, which the test expects to start with "90".
            long id = repositorio.entityAdd(comprobante, TipoConexion.Local);
            Assert.StartsWith("90", id.ToString());
            Assert.Equal(2L, Db.scalar("select count(*) from cfdi_comprobante_concepto where idComprobante=" + id));
            Assert.Equal(16m, Db.scalar("select importe from cfdi_comprobante_impuesto_traslado where idComprobante=" + id));

            // Changing a receptor field and calling entityUpdate must return the same id. The
            // change must show both in obtenerComprobante and in cfdi_comprobante_receptor.
            comprobante.Receptor.UsoCFDI = "S01";
            Assert.Equal(id, repositorio.entityUpdate(comprobante, TipoConexion.Local));
            Assert.Equal("S01", repositorio.obtenerComprobante(91201, EstatusCfdi.Pendiente, TipoConexion.Local).Receptor.UsoCFDI);
            Assert.Equal("S01", Db.scalar("select usoCFDI from cfdi_comprobante_receptor where idComprobante=" + id));

            // Storing the UUID affects one row and moves the comprobante out of Pendiente. The
            // lookup by remision and Pendiente then returns null, while the lookup by id reports
            // Timbrada with the UUID and the full emisor, receptor and total.
            Assert.Equal(1, repositorio.actualizarUuidComprobante(id, "UUID-I12", TipoConexion.Local));
            Assert.Null(repositorio.obtenerComprobante(91201, EstatusCfdi.Pendiente, TipoConexion.Local));
            var timbrado = repositorio.obtenerComprobantePorId(id, TipoConexion.Local);
            Assert.Equal(EstatusCfdi.Timbrada, timbrado.estatus);
            Assert.Equal("UUID-I12", timbrado.TimbreFiscalDigital.UUID);
            Assert.Equal("RECEPTOR I12", timbrado.Receptor.Nombre);
            Assert.Equal("EMISOR I12", timbrado.Emisor.Nombre);
            Assert.Equal(116m, timbrado.Total);
            // Single relies on the new id appearing exactly once in today's listing. Its
            // consecutivoElemento comes from the seeded remision.
            var listado = repositorio.obtenerComprobantes(hoy, TipoConexion.Local).Single(x => x.idComprobante == id);
            Assert.Equal(4512, listado.consecutivoElemento);
            Assert.Equal(TipoElemento.Remision, listado.elemento);

            // guardarMensaje reports one row written.
            Assert.Equal(1, repositorio.guardarMensaje(new CfdiMensajes { idComprobante = id, idRemision = 91201, codigoMensaje = "200", mensaje = "ok", fecha = DateTime.Now, usuario = "I12" }, TipoConexion.Local));
            // No cancellation record exists before guardarCancelacion. The record is saved first
            // and cancelarComprobante runs second; afterwards the stored motive "02" is read back
            // and the status is Cancelada.
            Assert.Null(repositorio.obtenerComprobanteCancelacion(id, TipoConexion.Local));
            Assert.Equal(1, repositorio.guardarCancelacion(new CfdiComprobanteCancelacion { idComprobante = id, motivoCancelacion = new CfdiMotivoCancelacion { claveMotivo = "02" }, comentariosCancelacion = "error I12", usuarioCancelacion = "I12", fechaCancelacion = DateTime.Now }, TipoConexion.Local));
            Assert.Equal(1, repositorio.cancelarComprobante(timbrado, TipoConexion.Local));
            Assert.Equal("02", repositorio.obtenerComprobanteCancelacion(id, TipoConexion.Local).motivoCancelacion.claveMotivo);
            Assert.Equal(EstatusCfdi.Cancelada, repositorio.obtenerComprobantePorId(id, TipoConexion.Local).estatus);
        }

        [Fact]
        public void emisorNuevoAbreSuSerieDeFoliosYConfiguracionContpaqi()
        {
            var repositorio = new RepositorioCFDIComprobante();
            var emisor = new CfdiEmisor { idSucursal = 91202, rfc = "EMI020202AAA", nombre = "EMISOR 2 I12", serie = "EI12", usuarioCreacion = "I12", fechaCreacion = DateTime.Now };
            // guardarCfdiEmisor returns 1 and fills idEmisor on the same object that was passed
            // in; the folio calls below need that id.
            Assert.Equal(1, repositorio.guardarCfdiEmisor(emisor, TipoConexion.Local));
            Assert.True(emisor.idEmisor > 0);
            // Each call hands out the next folio of the emisor's series, 1 and then 2. A series
            // that does not exist gives 0 rather than an error.
            Assert.Equal(1, repositorio.obtenerFolioFiscal("EI12", emisor.idEmisor, TipoConexion.Local));
            Assert.Equal(2, repositorio.obtenerFolioFiscal("EI12", emisor.idEmisor, TipoConexion.Local));
            Assert.Equal(0, repositorio.obtenerFolioFiscal("NOEXISTE", emisor.idEmisor, TipoConexion.Local));
            emisor.nombre = "EMISOR 2 CAMBIADO I12";
            emisor.fechaModificacion = DateTime.Now;
            Assert.Equal(1, repositorio.actualizarCfdiEmisor(emisor, TipoConexion.Local));
            // The updated name is read through another repository,
            // RepositorioCatalogosFacturacion.emisorCfdi, by sucursal 91202.
            Assert.Equal("EMISOR 2 CAMBIADO I12", new RepositorioCatalogosFacturacion().emisorCfdi(91202).nombre);

            // la configuración: alta sin id, cambio con id; en la sucursal 100010 se distingue además la máquina
            Func<long, string, ConfiguracionContpaqi> configuracion = (sucursal, maquina) => new ConfiguracionContpaqi { idSucursal = sucursal, maquina = maquina, sistema = "SIS12", tipo = "TIPO12", serie = "S12", codigoConcepto = "C12", estatus = true, idEmpresaContpaq = 4 };
            // Neither configuration has an id set yet, so both saves are inserts and each reports
            // one row.
            Assert.Equal(1, repositorio.guardarConfiguracionContpaq(configuracion(91202, "CAJA1"), TipoConexion.Local));
            Assert.Equal(1, repositorio.guardarConfiguracionContpaq(configuracion(100010, "CAJA1"), TipoConexion.Local));
            // For sucursal 91202 the machine argument does not restrict the lookup: asking for
            // "OTRA" still returns the CAJA1 configuration. For 100010 the machine must match, so
            // "OTRA" gives null and "CAJA1" finds it.
            var leida = repositorio.obtenerConfiguracionContpaqi("SIS12", "OTRA", 91202, TipoConexion.Local);
            Assert.Equal("CAJA1", leida.maquina);
            Assert.True(leida.estatus);
            Assert.Null(repositorio.obtenerConfiguracionContpaqi("SIS12", "OTRA", 100010, TipoConexion.Local));
            Assert.Equal("CAJA1", repositorio.obtenerConfiguracionContpaqi("SIS12", "CAJA1", 100010, TipoConexion.Local).maquina);
            // leida carries the id it was read with, so this save changes the existing row instead
            // of adding one.
            leida.serie = "S12B";
            Assert.Equal(1, repositorio.guardarConfiguracionContpaq(leida, TipoConexion.Local));
            // The two-argument overload is matched against tipo and sucursal and returns the
            // updated serie. An unknown tipo gives null.
            Assert.Equal("S12B", repositorio.obtenerConfiguracionContpaqi("TIPO12", 91202).serie);
            Assert.Null(repositorio.obtenerConfiguracionContpaqi("OTRO", 91202));
        }

        [Fact]
        public void documentoContpaqiDeUnaRemisionTomaFolioUnaVezYSeActualiza()
        {
            // Seeds the fiscal data (idCliente 912) and the sucursal (abreviatura SI12) that the
            // listing and report rows below read back.
            Db.execute("insert into datosfiscales (idDatosFiscales,idCliente,nombreRazonSocial,correo) values (91210,912,'CLIENTE I12','cliente@i12'); insert into sucursal (idSucursal,descripcion,abreviatura) values (91210,'SUCURSAL I12','SI12')");
            var repositorio = new RepositorioCFDIComprobante();
            // The first document on the new serie DI12 takes folio 1, and its id is expected to
            // start with "80".
            var nuevo = repositorio.registrarDocumentoContpaqi(documento(TipoElemento.Remision, 91211, "DI12", 91210), TipoConexion.Local);
            Assert.Equal(1, nuevo.folio);
            Assert.StartsWith("80", nuevo.idDocumentoContpaqi.ToString());
            // el mismo elemento ya registrado se devuelve sin tomar otro folio
            var otraVez = repositorio.registrarDocumentoContpaqi(documento(TipoElemento.Remision, 91211, "DI12", 91210), TipoConexion.Local);
            Assert.Equal(nuevo.idDocumentoContpaqi, otraVez.idDocumentoContpaqi);
            Assert.Equal(1, otraVez.folio);
            // A different element on the same serie gets folio 2, which proves the repeated
            // registration above did not consume a folio.
            Assert.Equal(2, repositorio.registrarDocumentoContpaqi(documento(TipoElemento.Remision, 91212, "DI12", 91210), TipoConexion.Local).folio);

            // At this point there is no row; after the updates below, the same call returns
            // exactly one string.
            Assert.Null(repositorio.comprobanteElemento(91211, TipoElemento.Remision, TipoConexion.Local));
            nuevo.idDocumento = 55;
            nuevo.observaciones = "obs I12";
            // Each actualizar call returns the very instance it was given (Assert.Same), not a
            // reloaded copy.
            Assert.Same(nuevo, repositorio.actualizarDocumentoContpaqi(nuevo, TipoConexion.Local));
            nuevo.timbrado = true;
            Assert.Same(nuevo, repositorio.actualizarTimbradoDocumentoContpaqi(nuevo, TipoConexion.Local));
            nuevo.documentosGenerados = true;
            Assert.Same(nuevo, repositorio.actualizarGeneracionDocumentosContpaqi(nuevo, TipoConexion.Local));
            nuevo.mensaje = "mensaje I12";
            repositorio.actualizarMensajeDocumentoContpaqi(nuevo, TipoConexion.Local);
            // An element with no registered document gives null.
            Assert.Null(repositorio.actualizarDatosGenericosContpaqi(documento(TipoElemento.Remision, 91299, "DI12"), TipoConexion.Local));

            // The document is found again by the Documento key fields and reflects all four
            // updates made above.
            var leido = repositorio.obtenerDocumentoContpaqi(documento(TipoElemento.Remision, 91211, "DI12", 91210), TipoConexion.Local);
            Assert.True(leido.timbrado && leido.documentosGenerados);
            Assert.Equal("obs I12", leido.observaciones);
            Assert.Equal("mensaje I12", leido.mensaje);
            // validarDocumentoContpaqi returns the stored idDocumento 55, and null for an element
            // with no document.
            Assert.Equal(55, repositorio.validarDocumentoContpaqi(documento(TipoElemento.Remision, 91211, "DI12", 91210), TipoConexion.Local).idDocumento);
            Assert.Null(repositorio.validarDocumentoContpaqi(documento(TipoElemento.Remision, 91299, "DI12"), TipoConexion.Local));

            // comprobanteElemento yields '#'-separated strings. The test pins down the exact text,
            // including serie joined with folio, the document path, and the monto with two
            // decimals (150.5 becomes "150.50").
            Assert.Equal("DI121#/cfdi/i12#DI12#1#Sección 0#150.50", repositorio.comprobanteElemento(91211, TipoElemento.Remision, TipoConexion.Local).Single());
            // The report variant ends with the client's idCliente and mail from the seeded
            // datosfiscales row.
            Assert.EndsWith("#912#cliente@i12", repositorio.comprobanteElementoReporte(91211, TipoElemento.Remision, TipoConexion.Local).Single());
            // An element billed on its own document reports timbrado and not consolidado.
            var existente = repositorio.validarElementoExistenteTimbrado(91211, TipoElemento.Remision, TipoConexion.Local);
            Assert.True(existente.timbrado);
            Assert.False(existente.consolidado);
            Assert.Equal(nuevo.idDocumentoContpaqi, repositorio.validarExistenciaFactura(new FacturaElementoDTO { idElemento = 91211, elemento = TipoElemento.Remision }, TipoConexion.Local).idDocumentoContpaqi);

            // Both DI12 documents (elements 91211 and 91212) belong to datos fiscales 91210 and
            // were created today, so two rows are returned. The stamped timbrado flag is rendered
            // as the text "Si".
            var catalogo = repositorio.obtenerComprobantesContpaq(new ReporteDTO { fechaInicio = DateTime.Today, fechaFin = DateTime.Today, idDatosFiscales = 91210 }, TipoConexion.Local).ToList();
            Assert.Equal(2, catalogo.Count);
            Assert.Equal(new[] { "CLIENTE I12", "SI12", "Si" }, new[] { catalogo[0].nombre, catalogo[0].sucursal, catalogo[0].timbrado });
            // With buscarFolio and consecutivo 2 no dates are given, and only the folio-2 document
            // matches.
            Assert.Single(repositorio.obtenerComprobantesContpaq(new ReporteDTO { buscarFolio = true, consecutivo = 2, idDatosFiscales = 91210 }, TipoConexion.Local));
            // desdeInicio with only fechaFin returns both documents as rows of a DataTable.
            Assert.Equal(2, repositorio.obtenerComprobantesContpaqReporte(new ReporteDTO { desdeInicio = true, fechaFin = DateTime.Today, idDatosFiscales = 91210 }, TipoConexion.Local).reporte.Rows.Count);

            // desligar la remisión deja el documento sin elemento; actualizarIdDocumento lo vuelve a ligar
            Assert.True(repositorio.desligarFacturaElemento(91212, TipoElemento.Remision, TipoConexion.Local));
            Assert.Null(repositorio.validarExistenciaFactura(new FacturaElementoDTO { idElemento = 91212, elemento = TipoElemento.Remision }, TipoConexion.Local));
            // actualizarIdDocumento relinks the document, found by idDocumentoContpaqi, to another
            // element id and reports one row.
            Assert.Equal(1, repositorio.actualizarIdDocumento(new Documento { idDocumentoContpaqi = nuevo.idDocumentoContpaqi, idElemento = 91213 }, TipoConexion.Local));
        }

        [Fact]
        public void facturaConsolidadaGuardaSusElementosYLosEncuentra()
        {
            var repositorio = new RepositorioCFDIComprobante();
            // A consolidated invoice uses TipoElemento.Ninguno with -1 for both idElemento and
            // consecutivoElemento. Registration replaces them with a generated element id starting
            // with "85" and a positive consecutivo.
            var consolidada = documento(TipoElemento.Ninguno, -1, "NI12");
            consolidada.consecutivoElemento = -1;
            consolidada.elementos = new List<ElementoFactura>
            {
                new ElementoFactura { idElemento = 91221, tipoElemento = TipoElemento.Remision, fechaElemento = DateTime.Today, esPrincipal = 1 },
                new ElementoFactura { idElemento = 91222, tipoElemento = TipoElemento.Remision, fechaElemento = DateTime.Today }
            };
            var guardada = repositorio.registrarDocumentoContpaqi(consolidada, TipoConexion.Local);
            Assert.StartsWith("85", guardada.idElemento.ToString());
            Assert.True(guardada.consecutivoElemento > 0);
            // consultaElementosFactura returns a DataTable holding both saved elements. For an
            // unknown id it gives null rather than an empty table.
            Assert.Equal(2, repositorio.consultaElementosFactura(guardada.idElemento, TipoConexion.Local).Rows.Count);
            Assert.Null(repositorio.consultaElementosFactura(1, TipoConexion.Local));

            // Reading by the generated id returns the member elements in the order they were
            // saved.
            var leida = repositorio.obtenerDocumentoContpaqi(documento(TipoElemento.Ninguno, guardada.idElemento, "NI12"), TipoConexion.Local);
            Assert.Equal(new long[] { 91221, 91222 }, leida.elementos.Select(x => x.idElemento));
            // The invoice is reachable both by its consolidated id with Ninguno and by a member
            // element with Remision. The member lookup returns the consolidated document, hence
            // serie NI12.
            Assert.Equal(guardada.idDocumentoContpaqi, repositorio.validarExistenciaFactura(new FacturaElementoDTO { idElemento = guardada.idElemento, elemento = TipoElemento.Ninguno }, TipoConexion.Local).idDocumentoContpaqi);
            var dentro = repositorio.validarExistenciaFactura(new FacturaElementoDTO { idElemento = 91222, elemento = TipoElemento.Remision }, TipoConexion.Local);
            Assert.Equal("NI12", dentro.serie);
            // For a member element, validarElementoExistenteTimbrado reports consolidado and
            // points back to the generated consolidated id.
            var existente = repositorio.validarElementoExistenteTimbrado(91222, TipoElemento.Remision, TipoConexion.Local);
            Assert.True(existente.consolidado);
            Assert.Equal(guardada.idElemento, existente.idElementoConsolidado);

            // Called with Ninguno, the unlink detaches member 91222 from the consolidated
            // document, after which the Remision lookup for it gives null.
            Assert.True(repositorio.desligarFacturaElemento(91222, TipoElemento.Ninguno, TipoConexion.Local));
            Assert.Null(repositorio.validarExistenciaFactura(new FacturaElementoDTO { idElemento = 91222, elemento = TipoElemento.Remision }, TipoConexion.Local));
        }

        [Fact]
        public void programacionYCodigoDeFacturaDeUnElemento()
        {
            // Seeds remision 91231 with consecutivo 88, which comes back in
            // validarElementoProgramacionFactura and as the padded consecutivoString.
            Db.execute("insert into remision (idRemision,consecutivo,fechaCreacion) values (91231,88,'2024-05-06 10:00:00'); insert into datosfiscales (idDatosFiscales,nombreRazonSocial,correo) values (91230,'PROGRAMADO I12','p@i12')");
            var repositorio = new RepositorioCFDIComprobante();
            // The codigoFacturacion is built from the element id, so the two registrations below
            // get "PF-I12-91231" and "PF-I12-0". The bool sets programacionCliente.
            Func<long, bool, ProgramacionFactura> programacion = (idElemento, cliente) => new ProgramacionFactura
            {
                elemento = TipoElemento.Remision, idElemento = idElemento, idDatosFiscales = 91230, estatus = EstatusCfdi.Pendiente, idSucursal = 91230, enviarCorreo = true,
                usuarioCreacion = "I12", fechaCreacion = DateTime.Now, codigoFacturacion = "PF-I12-" + idElemento, formaPago = "01", moneda = 1, programacionCliente = cliente
            };
            // The new programming id is expected to start with "92".
            var guardada = repositorio.registrarProgramacionFactura(programacion(91231, false), TipoConexion.Local);
            Assert.StartsWith("92", guardada.idProgramacionFactura.ToString());
            Db.esperarNuevoId();
            // A client programming with idElemento 0, meaning no element is attached yet; only
            // this one matches the programacionCliente listing below.
            repositorio.registrarProgramacionFactura(programacion(0, true), TipoConexion.Local);

            // The result carries the remision's consecutivo. fechaModificacion stays at
            // DateTime.MinValue because no modification was made yet; an unknown element gives
            // null.
            var validada = repositorio.validarElementoProgramacionFactura(TipoElemento.Remision, 91231, TipoConexion.Local);
            Assert.Equal(88, validada.consecutivo);
            Assert.True(validada.enviarCorreo);
            Assert.Equal(DateTime.MinValue, validada.fechaModificacion);
            Assert.Null(repositorio.validarElementoProgramacionFactura(TipoElemento.Remision, 91299, TipoConexion.Local));
            Assert.Equal(91231, repositorio.buscarProgramacionCodigoFactura("PF-I12-91231", TipoConexion.Local).idElemento);

            var listado = repositorio.listadoProgramacion(hoy, TipoConexion.Local).Where(x => x.idDatosFiscales == 91230).ToList();
            // consecutivoString pads to seven digits, so 88 becomes "0000088".
            Assert.Equal("0000088", listado.Single(x => x.idElemento == 91231).consecutivoString);
            // programación del cliente: solo las de la sucursal que aún no tienen elemento
            Assert.Equal("PF-I12-0", repositorio.listadoProgramacion(new ReporteDTO { programacionCliente = true, sucursal = new Sucursal { idSucursal = 91230 } }, TipoConexion.Local).Single().codigoFacturacion);

            // These changes are sent through actualizarProgramacionFactura, which must report one
            // row.
            validada.estatus = EstatusCfdi.Timbrada;
            validada.fechaModificacion = DateTime.Now;
            Assert.Equal(1, repositorio.actualizarProgramacionFactura(validada, TipoConexion.Local));
            Assert.Equal(2, Db.scalar("select intentos from programacion_factura where idElemento=91231")); // en local se repite en la remota (aquí la misma base)
            // Once the programming is Timbrada, excluirTimbradas removes element 91231 from the
            // listing.
            Assert.DoesNotContain(repositorio.listadoProgramacion(new ReporteDTO { fechaInicio = DateTime.Today, fechaFin = DateTime.Today, excluirTimbradas = true }, TipoConexion.Local), x => x.idElemento == 91231);
            // Changing the element of the programming is saved by a dedicated call that reports
            // one row.
            validada.idElemento = 91232;
            Assert.Equal(1, repositorio.actualizarProgramacionFacturaIdElementoCliente(validada, TipoConexion.Local));

            // guardarCodigoFactura returns the object with idCodigoFactura filled in.
            var codigo = repositorio.guardarCodigoFactura(new CodigoFactura { elemento = TipoElemento.Remision, idElemento = 91231, codigoFacturacion = "CFI12", idSucursal = 91230, estatus = EstatusCfdi.Pendiente }, TipoConexion.Local);
            Assert.True(codigo.idCodigoFactura > 0);
            Assert.Equal(91231, repositorio.buscarCodigoFactura("CFI12", TipoConexion.Local).idElemento);
            Assert.Null(repositorio.buscarCodigoFactura("NOEXISTE", TipoConexion.Local));
            // Unlike the lookup by code, which gives null, the lookup by element and sucursal
            // gives an object with idCodigoFactura 0 when nothing matches.
            Assert.Equal(0, repositorio.buscarCodigoFactura(TipoElemento.Remision, 91299, 91230, TipoConexion.Local).idCodigoFactura);
        }

        [Fact]
        public void seccionesDeFacturaLibreConSusProductos()
        {
            var repositorio = new RepositorioCFDIComprobante();
            // Builds one product line whose total is 10 times the quantity and which is tied to
            // ticket 91241; that link is checked in the stored originals.
            Func<double, List<ProductoSeccionFactura>> productos = cantidad => new List<ProductoSeccionFactura> { new ProductoSeccionFactura { idProducto = 7, cantidad = cantidad, precio = 10, total = 10 * cantidad, codigoInterno = "P7", descripcion = "PRODUCTO I12", considerar = "S", idRemisionTicket = 91241 } };
            var seccion = new SeccionFactura { elemento = TipoElemento.GenericaMostrador, numeroSeccion = 1, serie = "LI12", folio = "0", monto = 20, fechaCreacion = DateTime.Now, usuarioCreacion = "I12", productos = productos(2) };
            // Saving sets exito and the section id, which starts with "24". It also assigns an
            // idElemento equal to that id plus one.
            repositorio.guardarSeccionFactura(seccion, TipoConexion.Local);
            Assert.True(seccion.exito);
            Assert.StartsWith("24", seccion.idSeccionFactura.ToString());
            Assert.Equal(seccion.idSeccionFactura + 1, seccion.idElemento);

            // procesar: la nueva se guarda; la existente solo se cambia si se permite
            Db.esperarNuevoId();
            // A second section shares the first one's idElemento with numeroSeccion 2 and a
            // quantity of 0.5. Meanwhile, the first section's products change to a quantity of 3.
            var segunda = new SeccionFactura { elemento = TipoElemento.GenericaMostrador, idElemento = seccion.idElemento, numeroSeccion = 2, serie = "LI12", folio = "0", monto = 5, fechaCreacion = DateTime.Now, productos = productos(0.5) };
            seccion.productos = productos(3);
            // With false, the new section is stored but the existing one keeps its quantity of 2.
            // Passing true on the second call applies the change, giving 3.
            repositorio.procesarSecciones(new List<SeccionFactura> { seccion, segunda }, false, TipoConexion.Local);
            Assert.Equal(new[] { 2.0, 0.5 }, repositorio.obtenerProductosOriginalesFacturaLibre(seccion.idElemento, TipoConexion.Local).Select(x => x.cantidad));
            repositorio.procesarSecciones(new List<SeccionFactura> { seccion }, true, TipoConexion.Local);
            var originales = repositorio.obtenerProductosOriginalesFacturaLibre(seccion.idElemento, TipoConexion.Local);
            Assert.Equal(new[] { 3.0, 0.5 }, originales.Select(x => x.cantidad));
            Assert.Equal(91241, originales[0].idRemisionTicket);
            // An id with no sections gives null rather than an empty list.
            Assert.Null(repositorio.obtenerProductosOriginalesFacturaLibre(1, TipoConexion.Local));

            seccion.folio = "15";
            seccion.timbrado = 1;
            // The update reports true, and the new folio is confirmed directly in seccion_factura.
            Assert.True(repositorio.actualizarDatosSeccionFactura(seccion, TipoConexion.Local));
            Assert.Equal("15", Db.scalar("select folio from seccion_factura where idSeccionFactura=" + seccion.idSeccionFactura));
            // With true the id starts with "85", the same prefix as consolidated element ids; with
            // false it starts with "24", like section ids.
            Assert.StartsWith("85", repositorio.obtenerIdFacturaLibre(true, TipoConexion.Local).ToString());
            Assert.StartsWith("24", repositorio.obtenerIdFacturaLibre(false, TipoConexion.Local).ToString());
        }

        [Fact]
        public void controlDeFacturaGuardaSeccionesConDocumentoYSeLeeCompleto()
        {
            // Seeds the Contpaqi folio of serie KI12 at 10 and a payment form K12, which
            // validarFormaPago looks up below.
            Db.execute("insert into contpaqi_folio (serie,folio,idSucursal,idEmpresaContpaq,codigoConcepto) values ('KI12',10,91210,3,'C12'); insert into cfdi_forma_pago values ('K12','FORMA K12')");
            var repositorio = new RepositorioCFDIComprobante();
            // The section's document starts with element id 0, seccionada and numeroSeccion 1;
            // saving later sets its idElemento to the control id.
            var doc = documento(TipoElemento.Remision, 0, "KI12");
            doc.seccionada = true;
            doc.numeroSeccion = 1;
            var control = new ControlFactura
            {
                tipoElemento = TipoElemento.Remision, usuarioCreacion = "I12", codigoFacturacion = "KF-I12",
                elementos = new List<ControlFacturaElemento> { new ControlFacturaElemento { idElemento = 91251, folio = "A1", fechaElemento = DateTime.Today, tipoElemento = TipoElemento.Remision, esPrincipal = 1, monto = 150.5 } },
                secciones = new List<SeccionFactura> { new SeccionFactura { elemento = TipoElemento.Remision, numeroSeccion = 1, serie = "KI12", monto = 150.5, fechaCreacion = DateTime.Now, usuarioCreacion = "I12", documento = doc,
                    productos = new List<ProductoSeccionFactura> { new ProductoSeccionFactura { idProducto = 8, cantidad = 1, precio = 150.5, total = 150.5, codigoInterno = "P8", considerar = "S" } } } }
            };
            // The next folio after the seeded 10 is taken, giving 11, and it is written back onto
            // the section as the string "11".
            repositorio.guardarDocumentoFactura(control, TipoConexion.Local);
            Assert.Equal("11", control.secciones[0].folio);
            Assert.True(control.secciones[0].exito);

            // The control is found by one of its elements and is read with its elements, sections,
            // products and document. The document's folio is numeric here, and its idElemento is
            // the control id, not the remision. An unknown element gives null.
            var leido = repositorio.obtenerControlFactura(91251, false, TipoConexion.Local);
            Assert.Equal(control.idControlFactura, leido.idControlFactura);
            Assert.Equal(91251, leido.elementos.Single().idElemento);
            var seccion = leido.secciones.Single();
            Assert.Equal("P8", seccion.productos.Single().codigoInterno);
            Assert.Equal(11, seccion.documento.folio);
            Assert.Equal(control.idControlFactura, seccion.documento.idElemento);
            Assert.Null(repositorio.obtenerControlFactura(91299, false, TipoConexion.Local));

            // The principal document is resolved back to the control, with Remision as
            // elementoFacturado.
            var principal = repositorio.obtenerDocumentoPrincipal(seccion.documento.idDocumentoContpaqi, 91251, TipoElemento.Remision, TipoConexion.Local);
            Assert.Equal(control.idControlFactura, principal.idControlFactura);
            Assert.Equal(TipoElemento.Remision, principal.elementoFacturado);

            seccion.documento.timbrado = true;
            seccion.documento.idDocumento = 77;
            seccion.mensaje = "timbrada I12";
            // actualizarResultado stores the section's timbrado as 1 together with the document's
            // timbrado flag and idDocumento, as the reread shows.
            repositorio.actualizarResultado(seccion, TipoConexion.Local);
            var resultado = repositorio.obtenerControlFactura(91251, false, TipoConexion.Local).secciones.Single();
            Assert.Equal(1, resultado.timbrado);
            Assert.True(resultado.documento.timbrado);
            Assert.Equal(77, resultado.documento.idDocumento);

            // K12 is accepted only when it appears in the list passed in; without it the result is
            // false.
            Assert.True(repositorio.validarFormaPago(new List<string> { "K12", "03" }, "K12", TipoConexion.Local));
            Assert.False(repositorio.validarFormaPago(new List<string> { "03" }, "K12", TipoConexion.Local));
        }
    }
}
