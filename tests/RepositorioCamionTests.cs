/*
 * Integration tests for RepositorioCamion that store trucks, their parts and their service
 * schedules through the repository and read them back. A shared helper adds a fully populated
 * Camion, and the tests then use that object's idCamion for every later call. The first test runs
 * in a fixed order: part insert, quantity update, reads and catalog lookup, part deletion, service
 * save and update, then a truck update. Later steps there rely on ids and values set by earlier
 * ones. The second test checks the combo catalog's leading option and how it orders codes.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCamionTests
    {
        private readonly RepositorioCamion repositorio = new RepositorioCamion();

        /// <summary>
        /// Fills every reference, with tipo 3, chofer 5, sucursal 1, estatus 1 and combustible 1,
        /// so reads and catalogs can show them; the test fails right here unless the add returns a
        /// value greater than zero.
        /// </summary>
        private Camion nuevoCamion(string codigoInterno)
        {
            Db.esperarNuevoId();
            var camion = new Camion { codigoInterno = codigoInterno, nombre = "reparto", descripcion = "camion " + codigoInterno, placas = "abc-10", numeroSerie = "ns1", capacidad = "3 ton",
                tipo = new CatalogoTipoCamion { idTipo = 3 }, modelo = 2020, adaptacion = "redilas", chofer = new Empleado { idEmpleado = 5 }, combustible = new CatalogoCombustibleCamion { idCombustible = 1 },
                sucursal = new Sucursal { idSucursal = 1 }, estatus = new CatalogoEstatusCamion { idEstatus = 1 }, costoViaje = 150.5,
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            Assert.True(repositorio.entityAdd(camion, TipoConexion.conexion) > 0);
            return camion;
        }

        [Fact]
        public void camionSeGuardaConSusRefaccionesYServicios()
        {
            var camion = nuevoCamion("1007");
            Db.execute("insert into refaccion (idRefaccion,codigo,descripcion,fechaCreacion,fechaModificacion) values (100701,'LL-1','LLANTA',now(),now())");
            var refaccion = new CamionRefaccion { idCamion = camion.idCamion, idRefaccion = 100701, cantidad = 6, descripcion = "" };
            Assert.False(repositorio.existeCamionRefaccion(refaccion, TipoConexion.Local));
            Assert.Equal(1, repositorio.guardarCamionRefaccion(refaccion, TipoConexion.Local));
            refaccion.cantidad = 4;
            repositorio.actualizarCantidadCamionRefaccion(refaccion, TipoConexion.Local);

            var leido = repositorio.camionPorId(camion.idCamion, TipoConexion.Local);
            // nombre was written in lower case by the helper and is expected back upper-cased, as
            // are the part name, the service description and the changed truck description further
            // down.
            Assert.Equal("REPARTO", leido.nombre);
            Assert.Equal(2020, leido.modelo);
            // Single() also checks that exactly one part is linked to the truck, and its quantity
            // must show the update from 6 to 4.
            Assert.Equal("LLANTA", leido.refacciones.Single().refaccion);
            Assert.Equal(4, leido.refacciones.Single().cantidad);
            Assert.True(repositorio.buscarCamionPorCodigo("1007", TipoConexion.Local));
            // Expects tipo id 3, set by the helper, to be listed as TORTHON, so this depends on
            // that row being present in the tipo catalog.
            Assert.Equal("TORTHON", repositorio.catalogo(TipoConexion.Local).Single(x => x.idCamion == camion.idCamion).tipo);
            Assert.Equal(1, repositorio.eliminarCamionRefaccion(refaccion, TipoConexion.Local));

            var servicio = new CamionServicio { idCamion = camion.idCamion, descripcion = "afinacion", periodicidad = 90, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            // The service is saved on TipoConexion.conexion while the other calls use Local, and
            // its update must return the same id it was saved under.
            long idServicio = repositorio.guardarServicioCamion(servicio, TipoConexion.conexion);
            servicio.periodicidad = 60;
            Assert.Equal(idServicio, repositorio.actualizarServicioCamion(servicio, TipoConexion.Local));
            Assert.Equal(60, repositorio.obtenerServicioCamion(idServicio, TipoConexion.Local).periodicidad);
            Assert.Equal("AFINACION", repositorio.serviciosCamion(camion.idCamion, TipoConexion.Local).Single().descripcion);

            camion.descripcion = "camion cambiado";
            Assert.Equal(camion.idCamion, repositorio.entityUpdate(camion, TipoConexion.Local));
            Assert.Equal("CAMION CAMBIADO", repositorio.camionPorId(camion.idCamion, TipoConexion.Local).descripcion);
        }

        [Fact]
        public void catalogoParaComboEmpiezaConSeleccioneYOrdenaPorElNumeroDelCodigo()
        {
            // The codes 0012 and 0003 are expected back as 12 and 3, with 3 placed before 12, so
            // ordering goes by number and not by text; PIPA has no number and must still be
            // listed.
            nuevoCamion("0012");
            nuevoCamion("0003");
            nuevoCamion("PIPA");
            var combo = repositorio.catalogo(true, TipoConexion.Local).ToList();
            Assert.Contains(combo, x => x.codigoInterno == "PIPA");
            // With the combo flag true, the first entry is the SELECCIONE... option and not a
            // stored truck.
            Assert.Equal("SELECCIONE...", combo[0].descripcion);
            Assert.True(combo.FindIndex(x => x.codigoInterno == "3") < combo.FindIndex(x => x.codigoInterno == "12"));
            Assert.False(repositorio.buscarCamionPorCodigo("NO-EXISTE", TipoConexion.Local));
        }
    }
}
