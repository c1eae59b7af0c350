/*
 * Integration tests for RepositorioCliente covering the client record, incidents and fiscal data.
 * A static builder makes an active client whose persona shares the client id, with credit enabled
 * and a mixed-case correo. Tests check how ids are chosen by connection type: given ids are kept
 * on Local, while REMOTO, or fiscal data coming from the billing programación, gets generated ids
 * with fixed leading digits. They also check fields derived on read, such as the summed saldo a
 * favor, the tieneIncidencia flag and the empleado marker in the catalog. The fiscal-data tests
 * cover linking to a client, the RFC check and the handling of correos.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioClienteTests
    {
        /// <summary>
        /// The persona id equals the client id, so a test that inserts persona 770001 links to it;
        /// celular is 'cel' plus the phone and correo is mixed case, which lets reads show how each
        /// is normalised.
        /// </summary>
        static Cliente cliente(long id, string telefono) => new Cliente
        {
            idCliente = id, persona = new Persona { idPersona = id }, telefono = telefono, celular = "cel" + telefono, recibe = "ana", alerta = "", segmentoCliente = new SegmentoCliente { idSegmentoCliente = 3 },
            correo = "Cliente7@Correo.MX", estatus = EstatusEntidad.Activo, usuarioCreacion = "CLI7", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "CLI7",
            aplicaCredito = true, creditoMaximo = 5000
        };

        [Fact]
        public void altaConsultaYActualizaUnCliente()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno) values (770001,'LUIS','PEREZ')");
            Db.execute("insert into domicilio (idDomicilio,idPersona,cliente) values (770001,770001,'TALLER LUIS')");
            // Two saldo_favor rows, 100 and 50.5, are expected to be summed into saldoFavor 150.5
            // when the client is read.
            Db.execute("insert into saldo_favor (idCliente,saldoActual) values (770001,100),(770001,50.5)");
            var repositorio = new RepositorioCliente();
            var nuevo = cliente(770001, "7770001");
            // Marking the client as an empleado with id 77 makes the read return empleadoCliente
            // 77 and the catalog tag the name with [EMPLEADO].
            nuevo.altaEmpleadoCliente = true;
            nuevo.idEmpleado = 77;
            Assert.Equal(770001, repositorio.entityAdd(nuevo, TipoConexion.Local));

            var leido = repositorio.clientePorId(770001, TipoConexion.Local);
            // correo comes back lower-cased while celular comes back upper-cased, so 'cel7770001'
            // reads as CEL7770001.
            Assert.Equal("cliente7@correo.mx", leido.correo);
            Assert.Equal("CEL7770001", leido.celular);
            Assert.Equal(3, leido.segmentoCliente.idSegmentoCliente);
            Assert.True(leido.aplicaCredito);
            Assert.Equal(150.5, leido.saldoFavor);
            Assert.Equal(77, leido.empleadoCliente.idEmpleado);
            Assert.False(leido.tieneIncidencia);

            // After the update the new phone matches and the old one no longer does; the
            // validation lookup returns a table whose cliente column joins nombre and
            // apellidoPaterno.
            leido.telefono = "7770002";
            leido.aplicaCredito = false;
            Assert.Equal(770001, repositorio.entityUpdate(leido, TipoConexion.Local));
            Assert.True(repositorio.buscarClientePorTelefono("7770002", TipoConexion.Local));
            Assert.False(repositorio.buscarClientePorTelefono("7770001", TipoConexion.Local));
            Assert.Equal("LUIS PEREZ", repositorio.buscarClientePorTelefonoValidacion("7770002", TipoConexion.Local).Rows[0]["cliente"]);

            // el catálogo marca a los empleados y filtra por crédito
            var catalogo = repositorio.catalogo(false).Single(x => x.idCliente == 770001);
            Assert.Equal("LUIS PEREZ - [EMPLEADO]", catalogo.cliente);
            // credito reads NO because the update cleared aplicaCredito, and for the same reason
            // catalogo(true) leaves this client out.
            Assert.Equal("NO", catalogo.credito);
            // filtro includes the cliente name from the domicilio row inserted above.
            Assert.Contains("TALLER LUIS", catalogo.filtro);
            Assert.DoesNotContain(repositorio.catalogo(true), x => x.idCliente == 770001);
        }

        [Fact]
        public void sinPersonaNoHayAltaYEnRemotoElIdSeGenera()
        {
            var repositorio = new RepositorioCliente();
            var sinPersona = cliente(770003, "7770003");
            sinPersona.persona = null;
            // With no persona the add returns 0 and stores nothing, so the later read is null.
            Assert.Equal(0, repositorio.entityAdd(sinPersona, TipoConexion.Local));
            Assert.Null(repositorio.clientePorId(770003, TipoConexion.Local));

            // Id 0 on REMOTO yields a generated id starting with 10; because altaEmpleadoCliente
            // was not set, the read gives a null empleadoCliente.
            long id = repositorio.entityAdd(cliente(0, "7770004"), TipoConexion.REMOTO);
            Assert.StartsWith("10", id.ToString());
            Assert.Null(repositorio.clientePorId(id, TipoConexion.Local).empleadoCliente);
        }

        [Fact]
        public void unaIncidenciaPendienteMarcaAlClienteHastaResolverse()
        {
            var repositorio = new RepositorioCliente();
            repositorio.entityAdd(cliente(770005, "7770005"), TipoConexion.Local);
            // Saving a PENDIENTE incident on REMOTO returns a generated id starting with 11 and
            // makes the client read with tieneIncidencia true.
            long id = repositorio.guardarIncidencia(new IncidenciaCliente { cliente = new Cliente { idCliente = 770005 }, estatus = EstatusIncidenciaCliente.PENDIENTE, tipo = TipoIncidenciaCliente.ADEUDO,
                consecutivoRemision = 12, monto = 80, descripcion = "debe nota", sucursal = new Sucursal { idSucursal = 7 }, fechaCreacion = DateTime.Now, usuarioCreacion = "CLI7",
                fechaModificacion = DateTime.Now, usuarioModificacion = "CLI7", comentarioEstatus = "" }, TipoConexion.REMOTO);
            Assert.StartsWith("11", id.ToString());
            Assert.True(repositorio.clientePorId(770005, TipoConexion.Local).tieneIncidencia);
            var incidencia = repositorio.incidenciaClientePorId(id, TipoConexion.Local);
            Assert.Equal("DEBE NOTA", incidencia.descripcion);
            Assert.Equal(TipoIncidenciaCliente.ADEUDO, incidencia.tipo);
            // sucursalEstatus was not set on save and reads back as null.
            Assert.Null(incidencia.sucursalEstatus);

            // Setting RESUELTA clears the client's tieneIncidencia; the status comment is stored
            // upper-cased and the status sucursal 8 is kept.
            incidencia.estatus = EstatusIncidenciaCliente.RESUELTA;
            incidencia.comentarioEstatus = "pagada";
            incidencia.sucursalEstatus = new Sucursal { idSucursal = 8 };
            Assert.Equal(id, repositorio.actualizarIncidencia(incidencia, TipoConexion.Local));
            Assert.False(repositorio.clientePorId(770005, TipoConexion.Local).tieneIncidencia);
            incidencia = repositorio.incidenciaClientePorId(id, TipoConexion.Local);
            Assert.Equal("PAGADA", incidencia.comentarioEstatus);
            Assert.Equal(8, incidencia.sucursalEstatus.idSucursal);
        }

        [Fact]
        public void datosFiscalesConCorreosYRelacionConCliente()
        {
            Db.execute("insert into pais (idPais,descripcion) values (770,'PAIS I7')");
            UsuarioLoginCache.username = "CLI7";
            var repositorio = new RepositorioCliente();
            // One correo is valid and one is not, and idCliente 0 leaves the data unlinked until
            // relacionarDatosFiscalesCliente runs.
            var datos = new DatosFiscales { vieneDeProgramacion = true, idCliente = 0, nombreRazonSocial = "FERRETERIA I7", rfc = "FII770101AA7", pais = new Pais { idPais = 770 },
                estado = new Estado(), municipio = new Municipio(), ciudad = new Ciudad(), colonia = "CENTRO", codigoPostal = "77000", calle = "REFORMA", numeroExterior = "7",
                numeroInterior = "", telefono = "7770010", correo = "base7@correo.mx", usuarioCreacion = "CLI7", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now,
                usuarioModificacion = "CLI7", regimenFiscal = "601", usoCfdi = "G01",
                correos = new List<CorreoDatosFiscales> { new CorreoDatosFiscales { correo = "factura7@correo.mx", estatus = EstatusEntidad.Activo }, new CorreoDatosFiscales { correo = "no-es-correo" } } };
            // en LOCAL el id se genera cuando los datos vienen de la programación de facturas
            long id = repositorio.registrarDatosFiscales(datos, TipoConexion.LOCAL);
            Assert.StartsWith("12", id.ToString());

            // solo el correo válido se guarda; el de los datos se agrega como no existente
            var leidos = repositorio.obtenerDatosFiscales(0, id, true, "", false, TipoConexion.Local);
            Assert.Equal("PAIS I7", leidos.pais.descripcion);
            Assert.Equal("base7@correo.mx", leidos.correo);
            Assert.Equal(new[] { "factura7@correo.mx", "base7@correo.mx" }, leidos.correos.Select(x => x.correo));
            Assert.Equal(new[] { true, false }, leidos.correos.Select(x => x.existente));

            // Before linking, the RFC check is true both for client 0 and for 770006; once the RFC
            // is linked to 770006, the same call for 770006 returns false.
            Assert.True(repositorio.validarRfcExistente("FII770101AA7", 0, TipoConexion.Local));
            Assert.True(repositorio.validarRfcExistente("FII770101AA7", 770006, TipoConexion.Local));
            // Linking the same pair twice returns 1 the first time and -1 the second time.
            Assert.Equal(1, repositorio.relacionarDatosFiscalesCliente(id, 770006, TipoConexion.Local));
            Assert.Equal(-1, repositorio.relacionarDatosFiscalesCliente(id, 770006, TipoConexion.Local));
            Assert.False(repositorio.validarRfcExistente("FII770101AA7", 770006, TipoConexion.Local));

            // The régimen changes to 612, and the read by RFC then shows it together with the
            // client linked above.
            repositorio.actualizarRegimenFiscal(id, "612", "P01", TipoConexion.Local);
            leidos = repositorio.obtenerDatosFiscales(0, 0, false, "FII770101AA7", true, TipoConexion.Local);
            Assert.Equal("612", leidos.regimenFiscal);
            Assert.Equal(770006, leidos.idCliente);
            Assert.Equal(id, Assert.Single(repositorio.obtenerDatosFiscales(770006, TipoConexion.Local)).idDatosFiscales);
            // A client without fiscal data gives null rather than an empty list.
            Assert.Null(repositorio.obtenerDatosFiscales(770007, TipoConexion.Local));

            leidos.calle = "JUAREZ";
            Assert.Equal(id, repositorio.actualizarDatosFiscales(leidos, TipoConexion.Local));
            // esCliente is expected to read NO here, and direccion begins with calle and
            // numeroExterior, so the changed calle shows as 'JUAREZ 7'.
            var catalogo = repositorio.catalogoDatosFiscales(TipoConexion.Local).Single(x => x.idDatosFiscales == id);
            Assert.Equal("NO", catalogo.esCliente);
            Assert.StartsWith("JUAREZ 7", catalogo.direccion);
        }

        [Fact]
        public void porRfcYPorClienteSeLeenLosCorreosGuardados()
        {
            // The same stored correo row must come back whether the lookup goes by RFC or by
            // client id.
            Db.execute("insert into datosfiscales (idDatosFiscales,idCliente,rfc,correo,fechaCreacion,fechaModificacion) values (770017,770017,'FII770101BB7','',now(),now());" +
                "insert into correo_datos_fiscales (idDatosFiscales,correo) values (770017,'guardado17@correo.mx')");
            var repositorio = new RepositorioCliente();
            Assert.Equal("guardado17@correo.mx", repositorio.obtenerDatosFiscales(0, 0, false, "FII770101BB7", true, TipoConexion.Local).correos.Single().correo);
            Assert.Equal("guardado17@correo.mx", repositorio.obtenerDatosFiscales(770017, 0, false, "", false, TipoConexion.Local).correos.Single().correo);
        }

        [Fact]
        public void actualizarRegimenFiscalDiceCuantosCambio()
        {
            Db.execute("insert into datosfiscales (idDatosFiscales,rfc,regimenFiscal) values (770018,'FII770101CC7','601')");
            var repositorio = new RepositorioCliente();
            // The result is the number of rows changed: 1 for the stored 770018 and 0 for 770019,
            // which has no row.
            Assert.Equal(1, repositorio.actualizarRegimenFiscal(770018, "612", "G03", TipoConexion.Local));
            Assert.Equal(0, repositorio.actualizarRegimenFiscal(770019, "612", "G03", TipoConexion.Local));
        }
    }
}
