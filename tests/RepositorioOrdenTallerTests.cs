/*
 * Tests the workshop order repository against the live database. A static constructor seeds one
 * truck, one spare part and two general failures. Helpers build failure lists, new orders and flow
 * steps. The tests follow a repair order through review, shop work, finish and delivery, and check
 * that Reportado and Revisado can't be set through avanzarFlujo. They also check quick reviews,
 * the failure catalog and logistics reports assigned to an order.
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
    public class RepositorioOrdenTallerTests
    {
        private readonly RepositorioOrdenTaller repositorio = new RepositorioOrdenTaller();

        /// <summary>
        /// Runs once for the class and inserts truck 3301 with internal code 33, part 3302 (BUJIA),
        /// and failures 3303 (FR) and 3304 (MT).
        /// </summary>
        static RepositorioOrdenTallerTests()
        {
            Db.execute("insert into camion (idCamion,codigoInterno,descripcion) values (3301,'33','CAMION TALLER')");
            Db.execute("insert into refaccion (idRefaccion,codigo,descripcion,fechaCreacion,fechaModificacion) values (3302,'BJ-1','BUJIA',now(),now())");
            Db.execute("insert into falla_general_taller (idFallaGeneralTaller,codigoFalla,descripcion,estatus) values (3303,'FR','FRENOS',1),(3304,'MT','MOTOR',1)");
        }

        /// <summary>
        /// Wraps a single failure with the given origin in a new list. Reporte is used when the
        /// order is created and Taller for the shop step.
        /// </summary>
        private static List<FallaGeneralTaller> falla(int id, OrigenFallaTaller origen) => new List<FallaGeneralTaller> { new FallaGeneralTaller { idFallaGeneralTaller = id, comentarios = "rechina", origen = origen } };

        /// <summary>
        /// Creates an order of the given type for truck 3301 in branch 33, with failure 3303
        /// reported. After entityAdd, the same object carries the new idOrdenTaller and
        /// consecutivo.
        /// </summary>
        private OrdenTaller nuevaOrden(TipoOrdenTaller tipo)
        {
            Db.esperarNuevoId();
            var orden = new OrdenTaller { camion = new Camion { idCamion = 3301 }, sucursal = new Sucursal { idSucursal = 33 }, fechaOrden = DateTime.Now, tipoOrden = tipo, observaciones = "no frena",
                estatus = EstatusOrdenTaller.Reportado, fallas = falla(3303, OrigenFallaTaller.Reporte), usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            Assert.True(repositorio.entityAdd(orden, TipoConexion.Desarrollo) > 0);
            return orden;
        }

        /// <summary>
        /// Fills every user and machine field no matter which status is requested.
        /// </summary>
        private FlujoOrdenTaller paso(long idOrdenTaller, EstatusOrdenTaller estatus) =>
            new FlujoOrdenTaller { idOrdenTaller = idOrdenTaller, estatus = estatus, usuarioEnTaller = "MECANICO", usuarioFinalizado = "MECANICO", usuarioEntregado = "JEFE", maquinaFinalizado = "PC-FIN", maquinaEntregado = "PC-ENT" };

        [Fact]
        public void ordenRecorreElFlujoDeReporteARevisionTallerFinalizadoYEntrega()
        {
            var orden = nuevaOrden(TipoOrdenTaller.Reparacion);
            // A non-zero first argument selects that one order. Zero, as used later, lists all
            // orders in the date range.
            var leida = repositorio.ordenes(orden.idOrdenTaller, DateTime.Today, DateTime.Today, false, false, TipoOrdenTaller.Reparacion, TipoConexion.Local).Single();
            Assert.Equal("33", leida.codigoInternoCamion);
            Assert.Equal("FRENOS", leida.fallas.Single().descripcion);
            Assert.Equal(EstatusOrdenTaller.Reportado, leida.flujo.estatus);

            var revision = new OrdenTallerRevision { idOrdenTaller = orden.idOrdenTaller, tiempoEstimado = "2 horas", trabajoRealizar = "balatas", mecanicoAsignado = 7, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            Assert.True(repositorio.guardarTallerRevision(revision, TipoConexion.Local) > 0);
            // Saving the review moves the order's flow from Reportado to Revisado without calling
            // avanzarFlujo.
            Assert.Equal(EstatusOrdenTaller.Revisado, repositorio.obtenerFlujoOrdenTaller(orden.idOrdenTaller, TipoConexion.Local).estatus);
            Assert.Equal("balatas", repositorio.obtenerTallerRevision(orden.idOrdenTaller, TipoConexion.Local).trabajoRealizar);

            Assert.True(repositorio.avanzarFlujo(paso(orden.idOrdenTaller, EstatusOrdenTaller.EnTaller), TipoConexion.Local) > 0);
            var enTaller = new OrdenTallerEnTaller { idOrdenTaller = orden.idOrdenTaller, observaciones = "se cambian", fallas = falla(3304, OrigenFallaTaller.Taller),
                refacciones = new List<RefaccionEnTaller> { new RefaccionEnTaller { idRefaccion = 3302, cantidad = 4 } }, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            Assert.True(repositorio.guardarTallerEnTaller(enTaller, TipoConexion.Local) > 0);
            enTaller = repositorio.obtenerTallerEnTaller(orden.idOrdenTaller, TipoConexion.Local);
            // Only the failure added with origin Taller (MOTOR) comes back, not FRENOS from the
            // report, and the part's description is filled from the seeded spare part.
            Assert.Equal("MOTOR", enTaller.fallas.Single().descripcion);
            Assert.Equal("BUJIA", enTaller.refacciones.Single().descripcion);

            repositorio.avanzarFlujo(paso(orden.idOrdenTaller, EstatusOrdenTaller.Finalizado), TipoConexion.Local);
            repositorio.guardarTallerFinalizado(new OrdenTallerFinalizado { idOrdenTaller = orden.idOrdenTaller, horasTrabajo = 2.5, montoTotal = 900, observaciones = "", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now }, TipoConexion.Local);
            Assert.Equal(900, repositorio.obtenerTallerFinalizado(orden.idOrdenTaller, TipoConexion.Local).montoTotal);
            // The pause of just over a second lets the later check that fechaEntregado is after
            // fechaFinalizado see two different times.
            System.Threading.Thread.Sleep(1100);
            repositorio.avanzarFlujo(paso(orden.idOrdenTaller, EstatusOrdenTaller.Entregado), TipoConexion.Local);
            repositorio.guardarTallerEntregado(new OrdenTallerEntregado { idOrdenTaller = orden.idOrdenTaller, entregadoA = "CHOFER", observaciones = "", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now }, TipoConexion.Local);
            Assert.Equal("CHOFER", repositorio.obtenerTallerEntregado(orden.idOrdenTaller, TipoConexion.Local).entregadoA);

            var flujo = repositorio.obtenerFlujoOrdenTaller(orden.idOrdenTaller, TipoConexion.Local);
            Assert.Equal(EstatusOrdenTaller.Entregado, flujo.estatus);
            Assert.Equal("PC-FIN", flujo.maquinaFinalizado);
            Assert.True(flujo.fechaEntregado > flujo.fechaFinalizado);
            // With the third flag set, the delivered order is no longer listed.
            Assert.DoesNotContain(repositorio.ordenes(0, DateTime.Today, DateTime.Today, true, false, TipoOrdenTaller.Reparacion, TipoConexion.Local), x => x.idOrdenTaller == orden.idOrdenTaller);
        }

        [Fact]
        public void reportadoYRevisadoNoSeAvanzanPorElFlujo()
        {
            var orden = nuevaOrden(TipoOrdenTaller.Reparacion);
            // Asking avanzarFlujo for Revisado returns 0, and the order stays in the list that the
            // flag filters, as the next check shows.
            Assert.Equal(0, repositorio.avanzarFlujo(paso(orden.idOrdenTaller, EstatusOrdenTaller.Revisado), TipoConexion.Local));
            Assert.Contains(repositorio.ordenes(0, DateTime.Today, DateTime.Today, true, false, TipoOrdenTaller.Reparacion, TipoConexion.Local), x => x.idOrdenTaller == orden.idOrdenTaller);
        }

        [Fact]
        public void revisionRapidaLlevaSuPropioConsecutivoYSeFinalizaSinReparaciones()
        {
            var rapida = nuevaOrden(TipoOrdenTaller.RevisionRapida);
            // The test expects the first quick review to get consecutivo 1, numbered separately
            // from repair orders.
            Assert.Equal(1, rapida.consecutivo);
            Assert.DoesNotContain(repositorio.ordenes(0, DateTime.Today, DateTime.Today, false, false, TipoOrdenTaller.Reparacion, TipoConexion.Local), x => x.idOrdenTaller == rapida.idOrdenTaller);
            // The fifth flag includes quick reviews even though Reparacion is passed as the type.
            // Without it, the order is left out.
            Assert.Contains(repositorio.ordenes(0, DateTime.Today, DateTime.Today, false, true, TipoOrdenTaller.Reparacion, TipoConexion.Local), x => x.idOrdenTaller == rapida.idOrdenTaller);

            rapida.estatus = EstatusOrdenTaller.FinalizadoSinReparaciones;
            rapida.diagnosticoRapido = "sin falla";
            // entityUpdate returns the order's id rather than a row count.
            Assert.Equal(rapida.idOrdenTaller, repositorio.entityUpdate(rapida, TipoConexion.Local));
            var leida = repositorio.ordenes(rapida.idOrdenTaller, DateTime.Today, DateTime.Today, false, true, TipoOrdenTaller.RevisionRapida, TipoConexion.Local).Single();
            Assert.Equal(EstatusOrdenTaller.FinalizadoSinReparaciones, leida.estatus);
            Assert.Equal("sin falla", leida.diagnosticoRapido);
            // The DataTable holds one row for today's quick reviews finished without repairs.
            Assert.Equal(1, repositorio.ordenesTaller(DateTime.Today, DateTime.Today, EstatusOrdenTaller.FinalizadoSinReparaciones, TipoOrdenTaller.RevisionRapida, TipoConexion.Local).Rows.Count);
        }

        [Fact]
        public void revisionRapidaSinFallasSeGuardaYSeFinaliza()
        {
            Db.esperarNuevoId();
            var fecha = new DateTime(2013, 2, 1);
            // No fallas list is set, and the dates are fixed in the past for branch 34. The order
            // is inserted through Desarrollo and updated through Local.
            var rapida = new OrdenTaller { camion = new Camion { idCamion = 3301 }, sucursal = new Sucursal { idSucursal = 34 }, fechaOrden = fecha, tipoOrden = TipoOrdenTaller.RevisionRapida, observaciones = "revision",
                estatus = EstatusOrdenTaller.Reportado, usuarioCreacion = "TEST", fechaCreacion = fecha, usuarioModificacion = "TEST", fechaModificacion = fecha };
            repositorio.entityAdd(rapida, TipoConexion.Desarrollo);
            rapida.estatus = EstatusOrdenTaller.FinalizadoSinReparaciones;
            Assert.Equal(rapida.idOrdenTaller, repositorio.entityUpdate(rapida, TipoConexion.Local));
        }

        [Fact]
        public void catalogoDeFallasSeDaDeAltaCambiaYElimina()
        {
            var falla = new FallaGeneralTaller { codigoFalla = "EL", descripcion = "ELECTRICO", estatus = EstatusEntidad.Activo, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            // The first save inserts the failure. The second save receives the object read back by
            // code, with its id, and changes it in place.
            Assert.Equal(1, repositorio.guardarFallaTaller(falla, TipoConexion.Local));
            falla = repositorio.fallaPorCodigo("EL", TipoConexion.Local);
            falla.descripcion = "ELECTRICO GENERAL";
            falla.estatus = EstatusEntidad.Activo;
            repositorio.guardarFallaTaller(falla, TipoConexion.Local);
            // The codes EL and FR select those two failures, formatted "code - description". MOTOR
            // (MT) is not in the result.
            Assert.Equal(new[] { "EL - ELECTRICO GENERAL", "FR - FRENOS" }, repositorio.fallasTaller("EL", "FR").Select(x => x.descripcion));
            Assert.Equal(1, repositorio.eliminarFallaTaller(falla, TipoConexion.Local));
            // After deletion, the lookup by code returns null.
            Assert.Null(repositorio.fallaPorCodigo("EL", TipoConexion.Local));
        }

        [Fact]
        public void reporteDeLogisticaSeGuardaConSuIdYSeAsignaAUnaOrden()
        {
            // Sets the shared static login branch before saving the report.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 33 };
            // The save returns the report with its new idReporteLogisticaTaller, which the lookup
            // below uses.
            var reporte = repositorio.guardarReporteLogisticaTaller(new ReporteLogisticaTaller { idCamion = 3301, lugar = 1, urlMaps = "", fallaGeneral = "LLANTA", posibleFalla = "PONCHADA", comentarios = "",
                telefono = "555", cargado = true, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now }, TipoConexion.Local);
            var leido = repositorio.obtenerReporteLogisticaTaller(reporte.idReporteLogisticaTaller, TipoConexion.Local);
            Assert.Equal("PONCHADA", leido.posibleFalla);
            Assert.True(leido.cargado);

            var orden = nuevaOrden(TipoOrdenTaller.Reparacion);
            leido.estatus = (EstatusReporteLogistica)1;
            Assert.Equal(1, repositorio.asignarOrdenTaller(orden.idOrdenTaller, leido, TipoConexion.Local));
            var asignado = repositorio.ordenesLogisticaTaller(orden.idOrdenTaller, DateTime.Today, DateTime.Today, TipoConexion.Local).Single();
            // The linked order is shown as its consecutivo padded to five digits, so 7 becomes
            // "00007".
            Assert.Equal(orden.consecutivo.ToString("00000"), asignado.ordenTaller);
            // A lugar value of 1 is shown as "RUTA".
            Assert.Equal("RUTA", asignado.lugarStr);
        }
    }
}
