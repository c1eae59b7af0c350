/*
 * Checks the report queries of RepositorioReporte by writing fixed rows straight into the tables,
 * calling one report method and reading named columns of the returned DataTable or fields of the
 * returned DTOs. Most tests start from dto(), a one-day report on dia for branch 91301, and change
 * one filter at a time on the same object, so each assert shows what that flag adds or removes.
 * Seeds use replace into or delete-then-insert so reruns overwrite earlier rows. Results are often
 * narrowed to the test's own ids because the tables may hold other rows that also qualify.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// Rows of these tests use ids 913xx, branch 91301 (91302 the other one) and dates of January 2013
    /// </summary>
    public class RepositorioReporteTests
    {
        /// <summary>
        /// The single day most reports query. dto() uses it as both ends of the range.
        /// </summary>
        static readonly DateTime dia = new DateTime(2013, 1, 13);
        readonly RepositorioReporte repositorio = new RepositorioReporte();

        /// <summary>
        /// Returns a new DTO on each call so filters set in one test never leak into another.
        /// usuariosPermisos is an empty list, not null.
        /// </summary>
        static ReporteDTO dto()
        {
            return new ReporteDTO { fechaInicio = dia, fechaFin = dia, sucursal = new Sucursal { idSucursal = 91301 }, usuariosPermisos = new List<string>() };
        }

        /// <summary>
        /// Writes one remision with consecutivo id − 91300 (91341 gives 41), tipo 1, estatus 1 and
        /// total 100. The two dates are pasted in as raw SQL, so callers pass quoted literals or
        /// expressions such as now(). extra is split at '=' into format slots 5 and 6:
        /// "envioExpress=1" appends ",envioExpress" to the columns and ",1" to the values, so the
        /// values may not contain '='.
        /// </summary>
        static void remision(long id, long idCliente, long idSucursal, string fechaCreacion, string fechaEntrega, string extra = "")
        {
            Db.execute(string.Format("replace into remision (idRemision,consecutivo,tipo,idCliente,idSucursal,estatus,total,atiende,usuarioCreacion,fechaCreacion,fechaEntrega{5}) " +
                "values ({0},{0}-91300,1,{1},{2},1,100,'ATIENDE13','USR13',{3},{4}{6})", id, idCliente, idSucursal, fechaCreacion, fechaEntrega,
                extra.Length == 0 ? "" : "," + extra.Split('=')[0], extra.Length == 0 ? "" : "," + extra.Split('=')[1]));
        }

        /// <summary>
        /// Returns one column's value from every row as a string, in table row order, so array
        /// asserts also check ordering.
        /// </summary>
        static string[] columna(DataTable tabla, string nombre)
        {
            return tabla.Rows.Cast<DataRow>().Select(x => x[nombre].ToString()).ToArray();
        }

        [Fact]
        public void ventasPorProductoExcluyenCanceladosYContabilizanReferenciados()
        {
            // Product 91302 references 91301. Two tickets fall on the day, one with estatus 4 and
            // 100 units, and the remision line adds 5 units of 91301.
            Db.execute("replace into producto (idProducto,codigoInterno,descripcion,idLinea,productoReferencia,fechaCreacion,fechaModificacion) values (91301,'R13A','PRODUCTO 13A',913,0,now(),now()),(91302,'R13B','PRODUCTO 13B',913,91301,now(),now());" +
                "replace into ticket (idTicket,identificador,consecutivo,monto,idSucursal,estatus,fechaCreacion) values (91301,130113,1,50,91301,1,'2013-01-13 10:00'),(91302,130113,2,999,91301,4,'2013-01-13 11:00');" +
                "delete from producto_ticket where idTicket in (91301,91302);" +
                "insert into producto_ticket (idTicket,idProducto,cantidad,total) values (91301,91301,2,20),(91301,91302,3,30),(91302,91301,100,999);" +
                "delete from producto_remision where idRemision=91301; insert into producto_remision (idRemision,idProducto,cantidad,total) values (91301,91301,5,50)");
            remision(91301, 0, 91301, "'2013-01-13 12:00'", "'2013-01-14'");

            var reporte = dto();
            var tickets = repositorio.reportePorProductoTickets(reporte, TipoConexion.Local).reporte;
            // Each product is listed separately, 2 of R13A and 3 of R13B. The 100 units of the
            // estatus 4 ticket are left out.
            Assert.Equal(new[] { "R13A", "R13B" }, columna(tickets, "codigoInterno"));
            Assert.Equal(new[] { "2", "3" }, columna(tickets, "cantidad"));

            // With contabilizarReferenciados on, the referencing product is folded into its
            // reference: only R13A appears, with 2 + 3 from tickets + 5 from the remision = 10.
            // With it off, both products come back.
            reporte.contabilizarReferenciados = true;
            var contabilizado = repositorio.reportePorProductoContabilizar(reporte, TipoConexion.Local).reporte;
            Assert.Equal("R13A", contabilizado.Rows.Cast<DataRow>().Single()["codigoInterno"]);
            Assert.Equal(10d, Convert.ToDouble(contabilizado.Rows[0]["cantidad"]));
            reporte.contabilizarReferenciados = false;
            Assert.Equal(2, repositorio.reportePorProductoContabilizar(reporte, TipoConexion.Local).reporte.Rows.Count);

            // Filtered to 91301, one row holds ticket and remision quantities side by side, 2 and
            // 5, so R13B's 3 is not added here.
            reporte.idProducto = 91301;
            var ambas = repositorio.reportePorProductoAmbas(reporte, TipoConexion.Local).reporte.Rows.Cast<DataRow>().Single();
            Assert.Equal(2d, Convert.ToDouble(ambas["cantidadTickets"]));
            Assert.Equal(5d, Convert.ToDouble(ambas["cantidadRemisiones"]));
        }

        [Fact]
        public void remisionesPorClienteFiltranYArmanLaDireccionConZona()
        {
            // Two clients share one persona. Only 91311 has a remision on the day, with domicilio
            // 91311, envioExpress 1 and canal 2. The remision of 91312 is dated December 2012.
            Db.execute("replace into persona (idPersona,nombre,apellidoPaterno,fechaNacimiento,fechaCreacion,fechaModificacion) values (91311,'ANA','TRECE',now(),now(),now());" +
                "replace into cliente (idCliente,idPersona,telefono,idSegmentoCliente,estatus,fechaCreacion,fechaModificacion) values (91311,91311,'9131313',0,1,now(),now()),(91312,91311,'9131314',0,1,now(),now());" +
                "replace into colonia (idColonia,descripcion,fechaCreacion,fechaModificacion) values (91311,'CENTRO13',now(),now());" +
                "replace into domicilio (idDomicilio,calle,numero,idColonia,fechaCreacion,fechaModificacion) values (91311,'CALLE','13',91311,now(),now());" +
                "delete from zona_colonia where idColonia=91311; insert into zona_colonia (idColonia,zona,idSucursal) values (91311,'Z13',91301)");
            remision(91311, 91311, 91301, "'2013-01-13 09:00'", "'2013-01-14'", "idDomicilio,envioExpress,canal=91311,1,2");
            remision(91312, 91312, 91301, "'2012-12-01 09:00'", "'2012-12-02'");

            var reporte = dto();
            reporte.idCliente = 91311;
            var pedido = repositorio.reporteRemisionesPorCliente(reporte, TipoConexion.Local).Single();
            // The address is built as zone, a dash, then calle, numero and colonia, with the zone
            // taken from zona_colonia for that colonia. envioExpress 1 is shown as "SI".
            Assert.Equal("Z13-CALLE 13 CENTRO13", pedido.direccion);
            Assert.Equal("ANA TRECE", pedido.cliente);
            Assert.Equal("SI", pedido.esExpress);
            Assert.Equal("2", pedido.canal);

            // idCliente 0 drops the client filter. desdeInicio drops the start date, so the
            // December remision appears too.
            reporte.idCliente = 0;
            Assert.Equal(new long[] { 91311 }, repositorio.reporteRemisionesPorCliente(reporte, TipoConexion.Local).Select(x => x.idRemision).Where(x => x > 91310 && x < 91320));
            reporte.desdeInicio = true;
            Assert.Equal(new long[] { 91311, 91312 }, repositorio.reporteRemisionesPorCliente(reporte, TipoConexion.Local).Select(x => x.idRemision).Where(x => x > 91310 && x < 91320));
        }

        [Fact]
        public void pedidosQuemadosSonLosQueNoSalenConEntregaVencidaYSeColoreanPorHoras()
        {
            // Uses the real clock because the report compares against the time passed in. Expected
            // in: an express remision due today with flujo estatus 1, and yesterday's on trip 2
            // with estatus 0. Expected out: one due tomorrow, and one due today with estatus 4.
            DateTime ahora = DateTime.Now, ayer = ahora.AddDays(-1);
            remision(91321, 0, 91301, "now()", "curdate()", "envioExpress=1");
            remision(91322, 0, 91301, string.Format("'{0:yyyy-MM-dd HH:mm:ss}'", ayer), string.Format("'{0:yyyy-MM-dd}'", ayer));
            remision(91323, 0, 91301, "now()", "curdate() + interval 1 day");
            remision(91324, 0, 91301, "now()", "curdate()");
            Db.execute("delete from flujo_remision where idRemision between 91321 and 91324;" +
                "insert into flujo_remision (idRemision,numeroViaje,estatus) values (91321,1,1),(91322,2,0),(91323,1,0),(91324,1,4)");

            var quemados = repositorio.reportePedidosQuemados(ahora, TipoConexion.Local).Where(x => x.idRemision > 91320 && x.idRemision < 91330).OrderBy(x => x.idRemision).ToList();
            Assert.Equal(new long[] { 91321, 91322 }, quemados.Select(x => x.idRemision));
            // The express remision is labelled EXPRESS on LimeGreen, and the day-old one is
            // IndianRed. Its consecutivo 22 on trip 2 shows as "00022-2", padded to five digits
            // plus the trip number.
            Assert.Equal("EXPRESS", quemados[0].tipo);
            Assert.Equal(Color.LimeGreen, quemados[0].colorFondo);
            Assert.Equal("00022-2", quemados[1].consecutivo);
            Assert.Equal(Color.IndianRed, quemados[1].colorFondo);
        }

        [Fact]
        public void metasJuntanLoVendidoConLaMetaDeCadaUsuarioDelArea()
        {
            // Area 91331 gives META13A and META13B goals of 500 and 300, and META13C an express
            // goal of 100. All three remisiones are then moved to META13A, with 91333 set to
            // estatus 4.
            Db.execute("replace into area (idArea,descripcion) values (91331,'AREA TRECE'); delete from meta_area where idArea=91331;" +
                "insert into meta_area (idArea,usuario,tipoRelacion,meta,esExpress) values (91331,'META13A',1,500,0),(91331,'META13B',1,300,0),(91331,'META13C',1,100,1)");
            remision(91331, 0, 91301, "'2013-01-13 10:00'", "'2013-01-13'");
            remision(91332, 0, 91301, "'2013-01-13 11:00'", "'2013-01-13'", "envioExpress=1");
            remision(91333, 0, 91301, "'2013-01-13 12:00'", "'2013-01-13'");
            Db.execute("update remision set usuarioCreacion='META13A', estatus=if(idRemision=91333,4,1) where idRemision in (91331,91332,91333)");

            var reporte = dto();
            reporte.idElemento = 91331;
            var metas = repositorio.reporteMetas(reporte).reporte;
            // Only users with a non-express goal are listed, including META13B with no sales. For
            // META13A, two remisiones count at 100 each, giving 200. esExpress then switches the
            // report to the express goal, leaving only META13C.
            Assert.Equal(new[] { "META13A", "META13B" }, columna(metas, "usuarioCreacion"));
            Assert.Equal(new[] { "200", "0" }, columna(metas, "total").Select(x => double.Parse(x).ToString()));
            Assert.Equal(new[] { "2", "0" }, columna(metas, "cuantos"));
            Assert.Equal(new[] { "500", "300" }, columna(metas, "meta"));
            reporte.esExpress = true;
            Assert.Equal(new[] { "META13C" }, columna(repositorio.reporteMetas(reporte).reporte, "usuarioCreacion"));

            // A user's area list starts with a "Seleccione..." entry. A user with no goal gets
            // null rather than an empty list.
            var areas = repositorio.reporteAreasMetas("META13A", TipoRelacion.Reporte);
            Assert.Equal(new[] { "Seleccione...", "AREA TRECE" }, areas.Select(x => x.descripcion));
            Assert.Null(repositorio.reporteAreasMetas("NADIE13", TipoRelacion.Reporte));
        }

        [Fact]
        public void pendientesEntregadosJuntanLocalesFrentesYTraspasosYLasEntregasPorChofer()
        {
            // Seeds a driver and traspaso 44 from 91301 to 91302, plus three flujos. 91341 is
            // local and 91342 has idSucursalFrente 91301, both with fechaEntregado set. 91343 is
            // at estatus 2 with a zero date.
            Db.execute("replace into persona (idPersona,nombre,apellidoPaterno,fechaNacimiento,fechaCreacion,fechaModificacion) values (91341,'CHOFER','TRECE',now(),now(),now());" +
                "replace into empleado (idEmpleado,idPersona,fechaIngreso,fechaCreacion,fechaModificacion) values (91341,91341,now(),now(),now());" +
                "replace into traspaso (idTraspaso,consecutivo,idSucursalOrigen,idSucursalDestino,estatus,fechaEntrega) values (91341,44,91301,91302,1,'2013-01-13');" +
                "delete from flujo_remision where idRemision between 91341 and 91343; delete from flujo_traspaso where idTraspaso=91341;" +
                "insert into flujo_remision (idRemision,numeroViaje,estatus,fechaImpreso,fechaProceso,fechaEntregado,chofer,idSucursalFrente) values " +
                "(91341,1,5,'2013-01-13 10:00','2013-01-13 11:30','2013-01-13 15:00',91341,-1),(91342,1,5,'2013-01-13 10:00','2013-01-13 10:30','2013-01-13 16:00',91341,91301)," +
                "(91343,1,2,'2013-01-13 10:00','2013-01-13 10:30','0001-01-01',91341,-1);" +
                "insert into flujo_traspaso (idTraspaso,numeroViaje,estatus,fechaEntregado) values (91341,1,5,'2013-01-13 17:00')");
            remision(91341, 0, 91301, "'2013-01-12'", "'2013-01-13'");
            remision(91342, 0, 91302, "'2013-01-12'", "'2013-01-13'", "esFrente=1");
            remision(91343, 0, 91301, "'2013-01-12'", "'2013-01-13'");

            var reporte = dto();
            reporte.esTodos = true;
            reporte.esEntregados = true;
            // esTodos with esEntregados returns remisiones, frentes and traspasos together, picked
            // by consecutivo and labelled in that order. impresoProceso is the hours from
            // fechaImpreso to fechaProceso: 10:00 to 11:30 gives 1.5.
            var todos = repositorio.informacionPendientesEntregados(reporte).Rows.Cast<DataRow>().Where(x => new[] { "41", "42", "44" }.Contains(x["consecutivo"].ToString())).ToList();
            Assert.Equal(new[] { "REMISION", "FRENTE", "TRASPASO" }, todos.Select(x => x["elemento"].ToString()));
            Assert.Equal(1.5m, todos[0]["impresoProceso"]);

            // With no flags, only the undelivered 43 is listed. With esEntregados and esFrentes,
            // the frente is matched on origin 91302, the idSucursal of remision 91342, and an
            // unknown branch gives no rows.
            reporte = dto();
            Assert.Equal(new[] { "43" }, columna(repositorio.informacionPendientesEntregados(reporte), "consecutivo"));
            reporte.esEntregados = true;
            reporte.esFrentes = true;
            reporte.idSucursalOrigen = 91302;
            Assert.Equal(new[] { "42" }, columna(repositorio.informacionPendientesEntregados(reporte), "consecutivo"));
            reporte.idSucursalOrigen = 91399;
            Assert.Empty(repositorio.informacionPendientesEntregados(reporte).Rows);

            reporte = dto();
            // With operacion 7, both delivered remisiones appear as LOCAL then FRENTE, with the
            // driver name built from nombre and apellidoPaterno.
            reporte.operacion = 7;
            var entregas = repositorio.reporteEntregasChofer(reporte).reporte;
            Assert.Equal(new[] { "LOCAL", "FRENTE" }, columna(entregas, "origen"));
            Assert.Equal(new[] { "CHOFER TRECE", "CHOFER TRECE" }, columna(entregas, "chofer"));
        }

        [Fact]
        public void pedidosDelChoferJuntanLocalesYFrentes()
        {
            // Two remisiones on route with driver 91361, one local and one frente. Both reports
            // return them as LOCAL then FRENTE, the second filtered by idElemento.
            Db.execute("delete from flujo_remision where idRemision in (91361,91362);" +
                "insert into flujo_remision (idRemision,numeroViaje,estatus,fechaRuta,chofer,idSucursalFrente) values (91361,1,4,'2013-01-13 09:00',91361,-1),(91362,1,4,'2013-01-13 10:00',91361,91301)");
            remision(91361, 0, 91301, "'2013-01-12'", "'2013-01-13'");
            remision(91362, 0, 91302, "'2013-01-12'", "'2013-01-13'", "esFrente=1");

            var reporte = dto();
            var pedidos = repositorio.reportePedidosChofer(reporte).reporte.Rows.Cast<DataRow>().Where(x => x["idChofer"].ToString() == "91361");
            Assert.Equal(new[] { "LOCAL", "FRENTE" }, pedidos.Select(x => x["origen"].ToString()));
            reporte.idElemento = 91361;
            Assert.Equal(new[] { "LOCAL", "FRENTE" }, columna(repositorio.reporteElementos(reporte).reporte, "origen"));
        }

        [Fact]
        public void notificacionesDeFoliosRojosSegunLoQueElUsuarioVe()
        {
            remision(91351, 0, 91301, "'2013-01-13'", "'2013-01-13'");
            // Remision 91351 has one folio_rojo entry with folioRojo 0 and one with a value.
            // Traspaso 91352 has a single entry with 0, created by OTRO13.
            Db.execute("replace into traspaso (idTraspaso,consecutivo,idSucursalOrigen,idSucursalDestino,estatus) values (91352,52,91301,91302,1);" +
                "delete from folio_rojo where idElemento in (91351,91352);" +
                "insert into folio_rojo (idElemento,consecutivo,folioRojo,usuarioCreacion,fechaCreacion,elemento,consecutivoElemento) values " +
                "(91351,1,0,'FR13',now(),1,51),(91351,2,913512,'FR13',now(),1,51),(91352,1,0,'OTRO13',now(),1,52)");

            // Keeps only messages ending in " 51" or " 52", so other folio_rojo rows do not change
            // the counts.
            Func<IEnumerable<NotificacionDTO>, string[]> mensajes = x => x.Where(n => n.mensaje.EndsWith(" 51") || n.mensaje.EndsWith(" 52")).Select(n => n.mensaje).ToArray();
            // The two flags choose remisiones, traspasos or both, and with both false nothing
            // comes back at all. Per user, FR13 gets one message and OTRO13 none.
            Assert.Equal(new[] { "FOLIO ROJO PENDIENTE DE LA REMISION 51" }, mensajes(repositorio.reporteNotificaciones(true, false)));
            Assert.Equal(new[] { "FOLIO ROJO PENDIENTE DEL TRASPASO 52" }, mensajes(repositorio.reporteNotificaciones(false, true)));
            Assert.Equal(2, mensajes(repositorio.reporteNotificaciones(true, true)).Length);
            Assert.Empty(repositorio.reporteNotificaciones(false, false));
            Assert.Single(mensajes(repositorio.reporteNotificacionesFoliosRojos("FR13")));
            Assert.Empty(mensajes(repositorio.reporteNotificacionesFoliosRojos("OTRO13")));
        }

        [Fact]
        public void movimientosDeNominaFiltranConceptoEmpleadoPercepcionesYFecha()
        {
            // Concept 913 has modo 0 and 914 has modo 1. Both movements of employee 91361 are
            // dated the 13th but were created on 1 February.
            Db.execute("replace into concepto_nomina (codigoConcepto,descripcion,modo,estatus) values ('913','PERCEPCION 13',0,0),('914','DEDUCCION 13',1,0);" +
                "replace into persona (idPersona,nombre,fechaNacimiento,fechaCreacion,fechaModificacion) values (91361,'NOMINA13',now(),now(),now());" +
                "replace into empleado (idEmpleado,codigo,idPersona,fechaIngreso,fechaCreacion,fechaModificacion) values (91361,'E13',91361,now(),now(),now());" +
                "replace into nomina_movimiento (idMovimientoNomina,idNomina,idEmpleado,codigoConcepto,fechaMovimiento,monto,fechaCreacion) values " +
                "(91361,1,91361,'913','2013-01-13',100,'2013-02-01'),(91362,1,91361,'914','2013-01-13',50,'2013-02-01')");

            var reporte = dto();
            reporte.idEntidad = 91361;
            // By default only 914 comes back, and verPercepciones adds 913. codigoConcepto narrows
            // the result to one concept. filtroFechaCreacion tests the February creation date
            // instead, which is outside the day, so nothing matches.
            Assert.Equal(new[] { "914" }, columna(repositorio.reporteMovimientosNomina(reporte).reporte, "codigoConcepto"));
            reporte.verPercepciones = true;
            Assert.Equal(new[] { "913", "914" }, columna(repositorio.reporteMovimientosNomina(reporte).reporte, "codigoConcepto").OrderBy(x => x));
            reporte.codigoConcepto = "913";
            Assert.Equal(new[] { "913" }, columna(repositorio.reporteMovimientosNomina(reporte).reporte, "codigoConcepto"));
            reporte.filtroFechaCreacion = true;
            Assert.Empty(repositorio.reporteMovimientosNomina(reporte).reporte.Rows);
        }

        [Fact]
        public void registroDelReporteBerelYGraficaDeEncuestas()
        {
            // The delete makes the first call repeatable. A check on an unregistered date gives
            // -1, registering gives 1, and a later check gives 0.
            Db.execute("delete from registro_reporte_berel where fecha='2013-01-13'");
            Assert.Equal(-1, repositorio.registroReporteBerel("2013-01-13", false));
            Assert.Equal(1, repositorio.registroReporteBerel("2013-01-13", true));
            Assert.Equal(0, repositorio.registroReporteBerel("2013-01-13", false));

            // ENC13 has two surveys on the day, and only 91371 has answers (two). The row
            // therefore counts encuestas 2 and respondidas 1, counting elements rather than
            // answers.
            Db.execute("delete from encuesta_elemento where idElemento in (91371,91372); delete from respuesta_encuesta where idElemento=91371;" +
                "insert into encuesta_elemento (tipoEncuesta,idElemento,usuarioCreacion,fechaCreacion,sucursal) values (1,91371,'ENC13','2013-01-13',301),(1,91372,'ENC13','2013-01-13',301);" +
                "insert into respuesta_encuesta (idPreguntaEncuesta,idElemento,respuesta,usuario,fecha,tipo) values (1,91371,'SI','ENC13','2013-01-13',1),(2,91371,'NO','ENC13','2013-01-13',1)");
            var encuesta = repositorio.reporteGraficaEncuesta(dto()).reporte.Rows.Cast<DataRow>().Single(x => x["usuario"].ToString() == "ENC13");
            Assert.Equal("2", encuesta["encuestas"].ToString());
            Assert.Equal("1", encuesta["respondidas"].ToString());
        }

        [Fact]
        public void agendaDeConteoFiltraClasificacionUbicacionYReferenciados()
        {
            // Branch 91381 stocks A-class C13A and C13R, which references 91381, at U13A, and
            // B-class C13B at U13B.
            Db.execute("replace into ubicacion (idUbicacion,claveUbicacion,idSucursal) values (91381,'U13A',91301),(91382,'U13B',91301);" +
                "replace into producto (idProducto,codigoInterno,descripcion,productoReferencia,fechaCreacion,fechaModificacion) values (91381,'C13A','CONTEO A',0,now(),now()),(91382,'C13B','CONTEO B',0,now(),now()),(91383,'C13R','CONTEO REF',91381,now(),now());" +
                "replace into producto_sucursal (idProducto,idSucursal,existencia,idUbicacion,clasificacion,estatus) values (91381,91381,7,91381,'A',1),(91382,91381,8,91382,'B',1),(91383,91381,9,91381,'A',1)");
            var reporte = new Reporte { tipoReporte = TipoReporte.Semanal, sucursal = new Sucursal { idSucursal = 91381 }, ubicacion = new Ubicacion { claveUbicacion = "" } };

            // The weekly report lists only C13A and has no existencia column. Lineal with both
            // flags lists all three, with C13R right after its reference. Location U13B then
            // leaves only C13B with existencia 8.
            var semanal = repositorio.reporteGenerico(reporte, TipoConexion.Local).reporte;
            Assert.Equal(new[] { "C13A" }, columna(semanal, "codigoInterno"));
            Assert.False(semanal.Columns.Contains("existencia"));
            reporte.tipoReporte = TipoReporte.Lineal;
            reporte.muestraExistencia = true;
            reporte.mostrarProductosReferenciados = true;
            Assert.Equal(new[] { "C13A", "C13R", "C13B" }, columna(repositorio.reporteGenerico(reporte, TipoConexion.Local).reporte, "codigoInterno"));
            reporte.ubicacion.claveUbicacion = "U13B";
            Assert.Equal(new[] { "8" }, columna(repositorio.reporteGenerico(reporte, TipoConexion.Local).reporte, "existencia"));
        }

        [Fact]
        public void movimientosDeAlmacenYTallerFiltranTipoMovimientoYProductoEHistorialTomaElUltimo()
        {
            // Product 91391 has an entry of 10 on the 12th and exits of 4 and 1 on the 13th, and
            // 91392 an entry of 3. Refaccion 91391 has one taller exit of 2.
            Db.execute("replace into producto (idProducto,codigoInterno,descripcion,fechaCreacion,fechaModificacion) values (91391,'M13A','MOVIMIENTO A',now(),now()),(91392,'M13B','MOVIMIENTO B',now(),now());" +
                "replace into refaccion (idRefaccion,codigo,descripcion,fechaCreacion,fechaModificacion) values (91391,'F13','REFACCION 13',now(),now());" +
                "delete from ajustes_almacen where idProducto in (91391,91392); delete from ajustes_taller where idRefaccion=91391;" +
                "insert into ajustes_almacen (idProducto,cantidad,idSucursal,tipo,fecha,idCatalogoMovimiento,cantidadAnterior,cantidadPosterior) values " +
                "(91391,10,91301,1,'2013-01-12 09:00',1,0,10),(91391,4,91301,2,'2013-01-13 09:00',2,10,6),(91391,1,91301,2,'2013-01-13 18:00',2,6,5),(91392,3,91301,1,'2013-01-13 10:00',1,0,3);" +
                "insert into ajustes_taller (idRefaccion,cantidad,idSucursal,tipo,fecha,idCatalogoMovimiento) values (91391,2,91301,2,'2013-01-13 11:00',2)");

            var reporte = dto();
            reporte.operacion = 1;
            // operacion 1 lists the day's three movements in time order (09:00, 10:00, 18:00). The
            // entry on the 12th falls outside the range.
            Assert.Equal(new[] { "M13A", "M13B", "M13A" }, columna(repositorio.reporteMovimientos(reporte, TipoConexion.Local).reporte, "codigoInterno"));
            // SALIDA keeps only the exits 4 and 1. Setting tipo back to 0 clears that filter, and
            // idProducto narrows the list to M13B. The taller report with idProducto 91391 finds
            // refaccion F13.
            reporte.tipo = (int)TipoAjuste.SALIDA;
            Assert.Equal(new[] { "4", "1" }, columna(repositorio.reporteMovimientos(reporte, TipoConexion.Local).reporte, "cantidad"));
            reporte.tipo = 0;
            reporte.idProducto = 91392;
            Assert.Equal(new[] { "M13B" }, columna(repositorio.reporteMovimientos(reporte, TipoConexion.Local).reporte, "codigoInterno"));
            reporte.operacion = 2;
            reporte.idProducto = 91391;
            Assert.Equal(new[] { "F13" }, columna(repositorio.reporteMovimientosTaller(reporte, TipoConexion.Local).reporte, "codigoInterno"));

            // History keeps each product's last cantidadPosterior: M13A goes 10 → 6 → 5 and M13B
            // ends at 3. Widening the range to the 12th gives the same values, so only the latest
            // movement counts.
            var historial = repositorio.reporteHistorialInventario(dto()).Rows.Cast<DataRow>().Where(x => x["codigoInterno"].ToString().StartsWith("M13")).ToList();
            Assert.Equal(new[] { "5", "3" }, historial.Select(x => x["existencia"].ToString()));
            var dosDias = dto();
            dosDias.fechaInicio = dia.AddDays(-1);
            historial = repositorio.reporteHistorialInventario(dosDias).Rows.Cast<DataRow>().Where(x => x["codigoInterno"].ToString().StartsWith("M13")).ToList();
            Assert.Equal(new[] { "5", "3" }, historial.Select(x => x["existencia"].ToString()));
        }
    }
}
