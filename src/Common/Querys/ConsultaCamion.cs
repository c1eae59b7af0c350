/*
 * Produces MySQL statements as StringBuilder objects for trucks, their parts and services, the
 * workshop fault catalog, workshop orders and logistics reports; nothing here opens a connection
 * or runs SQL, and callers bind the @-named parameters. Table names come from the shared Tablas
 * class or from the private constants. A workshop order lives in two rows kept in step:
 * guardarOrdenTaller inserts the order and its flow row together, and avanzarFlujo,
 * guardarTallerRevision and one branch of actualizarOrden update both. Each stage (revisión, en
 * taller, finalizado, entregado) has its own table keyed by idOrdenTaller with an insert, update
 * and select builder. Several builders change their text by argument or write list values straight
 * into the statement.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los camiones, sus refacciones y servicios, y de las órdenes del taller
    /// </summary>
    public class ConsultaCamion
    {
        /// <summary>
        /// Table names used only by this class; string.Format places them directly into the SQL
        /// text.
        /// </summary>
        private const string CATEGORIA_REFACCION = "categoria_refaccion";
        private const string ORDEN_TALLER = "orden_taller";
        private const string FLUJO_ORDEN_TALLER = "flujo_orden_taller";
        private const string FALLA_GENERAL_TALLER = "falla_general_taller";
        private const string FALLA_ORDEN_TALLER = "falla_orden_taller";
        private const string REFACCION_EN_TALLER = "refaccion_en_taller";
        private const string ORDEN_TALLER_REVISION = "orden_taller_revision";
        private const string ORDEN_TALLER_EN_TALLER = "orden_taller_en_taller";
        private const string ORDEN_TALLER_FINALIZADO = "orden_taller_finalizado";
        private const string ORDEN_TALLER_ENTREGADO = "orden_taller_entregado";
        private const string REPORTE_LOGISTICA_TALLER = "reporte_logistica_taller";

        #region Camiones y refacciones

        /// <summary>
        /// Overwrites every listed column, so callers must pass current values for fields they
        /// don't change; creation columns are not touched.
        /// </summary>
        public StringBuilder actualizarCamion()
        {
            return new StringBuilder(string.Format("update {0} set codigoInterno=@codigoInterno,nombre=@nombre,descripcion=@descripcion,placas=@placas,numeroSerie=@numeroSerie,capacidad=@capacidad,tipo=@tipo,modelo=@modelo," +
                "adaptacion=@adaptacion,chofer=@chofer,combustible=@combustible,idSucursal=@idSucursal,estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion,costoViaje=@costoViaje where idCamion=@idCamion", Tablas.CAMION));
        }

        /// <summary>
        /// Yields no row when no truck has that code, or several rows if codes repeat in the table,
        /// since this text enforces no uniqueness.
        /// </summary>
        public StringBuilder buscarCamionPorCodigo()
        {
            return new StringBuilder(string.Format("select idCamion from {0} where codigoInterno=@codigoInterno", Tablas.CAMION));
        }

        /// <summary>
        /// The inner join keeps only parts that exist in the parts table, and the part description
        /// comes back under the name refaccion, ordered by part code.
        /// </summary>
        public StringBuilder refaccionesCamion()
        {
            return new StringBuilder(string.Format("select A.idCamionRefaccion,A.idCamion,A.idRefaccion,B.codigo,B.descripcion as refaccion,A.cantidad from {0} A inner join {1} B on (B.idRefaccion=A.idRefaccion) where A.idCamion=@idCamion order by B.codigo",
                Tablas.CAMION_REFACCION, Tablas.REFACCION));
        }

        /// <summary>
        /// Servicios de un camión, o uno solo por su identificador
        /// </summary>
        public StringBuilder serviciosCamion(long idServicioCamion)
        {
            // Example: idServicioCamion 5 gives where idServicioCamion=@idServicioCamion with no
            // ordering; 0 or a negative id gives where idCamion=@idCamion order by descripcion, so
            // the caller must bind the parameter that matches the branch taken.
            return new StringBuilder(string.Format("select idServicioCamion,idCamion,descripcion,periodicidad,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion from {0} where {1}",
                Tablas.SERVICIO_CAMION, idServicioCamion > 0 ? "idServicioCamion=@idServicioCamion" : "idCamion=@idCamion order by descripcion"));
        }

        /// <summary>
        /// Catálogo de refacciones con la descripción de su categoría
        /// </summary>
        public StringBuilder select()
        {
            // The left join keeps parts with no category, and ifnull returns an empty categoria
            // for them instead of null.
            return new StringBuilder(string.Format("select A.idRefaccion,A.codigo,A.descripcion,A.precio,A.usos,A.existencia,A.zona,A.estatus,A.idUnidadCompra,A.idProveedor,A.fechaCreacion,A.usuarioCreacion,A.fechaModificacion,A.usuarioModificacion,A.numeroParte,A.idCategoriaRefaccion,ifnull(B.descripcion,'') as categoria " +
                "from {0} A left join {1} B on (B.idCategoriaRefaccion=A.idCategoriaRefaccion) order by A.codigo", Tablas.REFACCION, CATEGORIA_REFACCION));
        }

        public StringBuilder refaccionesServicio()
        {
            // Lists the parts tied to one service with their quantity; the inner join drops links
            // whose part no longer exists.
            return new StringBuilder(string.Format("select A.idRefaccionServicio,A.idServicioCamion,A.idRefaccion,A.cantidad,B.codigo,B.descripcion from {0} A inner join {1} B on (B.idRefaccion=A.idRefaccion) where A.idServicioCamion=@idServicioCamion order by B.codigo",
                Tablas.REFACCION_SERVICIO, Tablas.REFACCION));
        }

        public StringBuilder categoriaRefaccion()
        {
            // The active status is written in as the integer value of EstatusEntidad.Activo rather
            // than bound, so only active categories come back.
            return new StringBuilder(string.Format("select idCategoriaRefaccion,descripcion,estatus from {0} where estatus={1} order by descripcion", CATEGORIA_REFACCION, (int)EstatusEntidad.Activo));
        }

        #endregion

        #region Ordenes de taller

        /// <summary>
        /// Alta de la orden y de su flujo, en estatus reportado
        /// </summary>
        public StringBuilder guardarOrdenTaller()
        {
            // Two statements in one text share @idOrdenTaller and @estatus, so the caller supplies
            // the order id rather than letting the table assign it, and the flow row starts with
            // only its reportado columns filled.
            return new StringBuilder(string.Format("insert into {0} (idOrdenTaller,idCamion,consecutivo,fechaOrden,tipoOrden,observaciones,tipoProgramacion,tiempoEspera,estatus,idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,idChofer,lugar,estatusUnidad,clasificacion,diagnosticoRapido) " +
                "values (@idOrdenTaller,@idCamion,@consecutivo,@fechaOrden,@tipoOrden,@observaciones,@tipoProgramacion,@tiempoEspera,@estatus,@idSucursal,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@idChofer,@lugar,@estatusUnidad,@clasificacion,@diagnosticoRapido); " +
                "insert into {1} (idOrdenTaller,estatus,comentarioReportado,usuarioReportado,fechaReportado,maquinaReportado) values (@idOrdenTaller,@estatus,@comentarioReportado,@usuarioReportado,@fechaReportado,@maquinaReportado);",
                ORDEN_TALLER, FLUJO_ORDEN_TALLER));
        }

        /// <summary>
        /// Reemplaza las fallas de la orden (@idOrdenTaller) del mismo origen (@origen)
        /// </summary>
        public StringBuilder guardarFallasOrdenTaller(List<FallaGeneralTaller> fallas)
        {
            // The delete keys on @origen while each inserted tuple carries the falla's own origen;
            // they match only when the caller passes fallas of that same origin, otherwise rows
            // inserted now are not cleared by the next call with that @origen.
            var consulta = new StringBuilder(string.Format("delete from {0} where idOrdenTaller=@idOrdenTaller and origen=@origen; insert into {0} (idOrdenTaller,idFallaGeneralTaller,comentarios,origen) values ", FALLA_ORDEN_TALLER));
            // Each falla becomes one tuple: its id and origen as numbers and its comments escaped
            // by MySqlHelper.EscapeString inside single quotes, with null comments written as
            // empty. Example: id 7, comments "no arranca", origen value 1 gives
            // (@idOrdenTaller,7,'no arranca',1).
            consulta.Append(string.Join(",", fallas.Select(x => string.Format("(@idOrdenTaller,{0},'{1}',{2})", x.idFallaGeneralTaller, MySqlHelper.EscapeString(x.comentarios ?? ""), (int)x.origen))));
            // The text ends as a delete followed by a multi-row insert, two statements run
            // together.
            consulta.Append(";");
            return consulta;
        }

        /// <summary>
        /// Reemplaza las refacciones usadas en la orden (@idOrdenTaller)
        /// </summary>
        public StringBuilder guardarRefaccionesTaller(List<RefaccionEnTaller> refacciones)
        {
            // Unlike the fallas, the delete removes every part of the order, so the list passed in
            // must be the order's full set.
            var consulta = new StringBuilder(string.Format("delete from {0} where idOrdenTaller=@idOrdenTaller; insert into {0} (idOrdenTaller,idRefaccion,cantidad) values ", REFACCION_EN_TALLER));
            // The quantity is written with the invariant culture so it always uses a decimal point
            // whatever the machine's culture. Example: part 12 with cantidad 2.5 gives
            // (@idOrdenTaller,12,2.5).
            consulta.Append(string.Join(",", refacciones.Select(x => string.Format("(@idOrdenTaller,{0},{1})", x.idRefaccion, x.cantidad.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
            consulta.Append(";");
            return consulta;
        }

        /// <summary>
        /// Actualiza la orden; una revisión rápida finalizada sin reparaciones también cambia su estatus y su flujo
        /// </summary>
        public StringBuilder actualizarOrden(TipoOrdenTaller tipoOrden, EstatusOrdenTaller estatus)
        {
            // The base update leaves estatus alone, so an ordinary edit never moves the order
            // through its flow.
            var consulta = new StringBuilder(string.Format("update {0} set tipoOrden=@tipoOrden,observaciones=@observaciones,tipoProgramacion=@tipoProgramacion,tiempoEspera=@tiempoEspera,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion," +
                "idChofer=@idChofer,lugar=@lugar,estatusUnidad=@estatusUnidad,clasificacion=@clasificacion,diagnosticoRapido=@diagnosticoRapido", ORDEN_TALLER));
            // Only a RevisionRapida together with FinalizadoSinReparaciones changes status; any
            // other type or status pair gets just the field update.
            if (tipoOrden == TipoOrdenTaller.RevisionRapida && estatus == EstatusOrdenTaller.FinalizadoSinReparaciones)
            {
                // This branch closes the order update with its own where clause and adds a flow
                // update, which records usuarioFinalizado and fechaFinalizado from the
                // modification parameters; the early return keeps the where at the end from being
                // added twice.
                consulta.Append(string.Format(",estatus=@estatus where idOrdenTaller=@idOrdenTaller; update {0} set estatus=@estatus,usuarioFinalizado=@usuarioModificacion,fechaFinalizado=@fechaModificacion where idOrdenTaller=@idOrdenTaller;", FLUJO_ORDEN_TALLER));
                return consulta;
            }
            consulta.Append(" where idOrdenTaller=@idOrdenTaller");
            return consulta;
        }

        /// <summary>
        /// Una orden por su identificador; o todas las no entregadas ni canceladas; o las creadas en el periodo.
        /// Del tipo indicado, y también las revisiones rápidas si se incluyen
        /// </summary>
        public StringBuilder ordenes(long idOrdenTaller, bool todosNoEntregados, bool incluirRapidos, TipoOrdenTaller tipoOrdenTaller)
        {
            // The inner join with the flow table excludes orders with no flow row; fechaEntregado
            // comes back as fechaEntrega.
            var consulta = new StringBuilder(string.Format("select A.idOrdenTaller,A.consecutivo,A.idCamion,B.codigoInterno as codigoInternoCamion,B.descripcion,A.tipoOrden,A.observaciones,A.fechaCreacion,A.usuarioCreacion,A.estatus,A.tipoProgramacion,A.tiempoEspera," +
                "C.fechaRevision,C.fechaEntregado as fechaEntrega,A.idChofer,A.lugar,A.estatusUnidad,A.clasificacion,A.diagnosticoRapido from {0} A inner join {1} B on (B.idCamion=A.idCamion) inner join {2} C on (C.idOrdenTaller=A.idOrdenTaller) where ",
                ORDEN_TALLER, Tablas.CAMION, FLUJO_ORDEN_TALLER));
            // A positive id takes precedence: the other arguments are ignored and no ordering is
            // added.
            if (idOrdenTaller > 0)
            {
                consulta.Append("A.idOrdenTaller=@idOrdenTaller");
                return consulta;
            }
            consulta.Append(todosNoEntregados ? string.Format("A.estatus not in ({0},{1})", (int)EstatusOrdenTaller.Entregado, (int)EstatusOrdenTaller.Cancelado)
                                              : "date(A.fechaCreacion) between @fechaInicio and @fechaFin");
            // With incluirRapidos the filter is tipoOrden in (the given type, RevisionRapida); if
            // the given type is itself RevisionRapida the list just repeats it.
            consulta.Append(incluirRapidos ? string.Format(" and A.tipoOrden in ({0},{1})", (int)tipoOrdenTaller, (int)TipoOrdenTaller.RevisionRapida)
                                           : string.Format(" and A.tipoOrden={0}", (int)tipoOrdenTaller));
            consulta.Append(" order by A.consecutivo");
            return consulta;
        }

        public StringBuilder obtenerFallas()
        {
            // Returns the order's fallas with their catalog code and description plus the origen
            // stored with each, ordered by code.
            return new StringBuilder(string.Format("select A.idFallaGeneralTaller,B.codigoFalla,B.descripcion,A.comentarios,A.origen from {0} A inner join {1} B on (B.idFallaGeneralTaller=A.idFallaGeneralTaller) where A.idOrdenTaller=@idOrdenTaller order by B.codigoFalla",
                FALLA_ORDEN_TALLER, FALLA_GENERAL_TALLER));
        }

        public StringBuilder obtenerRefacciones()
        {
            return new StringBuilder(string.Format("select A.idRefaccionEnTaller,A.idOrdenTaller,A.idRefaccion,A.cantidad,B.descripcion,B.codigo from {0} A inner join {1} B on (B.idRefaccion=A.idRefaccion) where A.idOrdenTaller=@idOrdenTaller order by B.codigo",
                REFACCION_EN_TALLER, Tablas.REFACCION));
        }

        public StringBuilder obtenerFlujoOrdenTaller()
        {
            // Returns every flow column plus the order's consecutivo, so readers map the result by
            // column name.
            return new StringBuilder(string.Format("select A.*,B.consecutivo from {0} A inner join {1} B on (B.idOrdenTaller=A.idOrdenTaller) where A.idOrdenTaller=@idOrdenTaller", FLUJO_ORDEN_TALLER, ORDEN_TALLER));
        }

        /// <summary>
        /// Pasa la orden y su flujo al estatus del flujo, con el comentario, usuario, fecha y máquina de ese paso
        /// </summary>
        public StringBuilder avanzarFlujo(FlujoOrdenTaller flujoOrdenTaller)
        {
            // Column names are built from the status name: Entregado gives comentarioEntregado,
            // usuarioEntregado, fechaEntregado and maquinaEntregado, so each status passed here
            // needs those four flow columns. FinalizadoSinReparaciones writes into the Finalizado
            // columns while @estatus still stores its own value.
            string paso = flujoOrdenTaller.estatus == EstatusOrdenTaller.FinalizadoSinReparaciones ? EstatusOrdenTaller.Finalizado.ToString() : flujoOrdenTaller.estatus.ToString();
            // The order row receives only the new estatus; the step details stay in the flow row.
            return new StringBuilder(string.Format("update {0} set estatus=@estatus,comentario{2}=@comentario{2},usuario{2}=@usuario{2},fecha{2}=@fecha{2},maquina{2}=@maquina{2} where idOrdenTaller=@idOrdenTaller; " +
                "update {1} set estatus=@estatus where idOrdenTaller=@idOrdenTaller;", FLUJO_ORDEN_TALLER, ORDEN_TALLER, paso));
        }

        /// <summary>
        /// Guarda la revisión de la orden y la pasa a revisada; termina con el alta de la revisión para leer su identificador
        /// </summary>
        public StringBuilder guardarTallerRevision()
        {
            // The Revisado status is written in as an integer for both order and flow, and the
            // flow's revision comment, user and date reuse the revision's @comentarios,
            // @usuarioCreacion and @fechaCreacion, so one parameter set fills all three tables.
            return new StringBuilder(string.Format("update {0} set estatus={3} where idOrdenTaller=@idOrdenTaller; update {1} set estatus={3},comentarioRevision=@comentarios,usuarioRevision=@usuarioCreacion,fechaRevision=@fechaCreacion where idOrdenTaller=@idOrdenTaller; " +
                "insert into {2} (idOrdenTaller,tiempoEstimado,trabajoRealizar,mecanicoAsignado,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,comentarios,seUsaronRefacciones) " +
                "values (@idOrdenTaller,@tiempoEstimado,@trabajoRealizar,@mecanicoAsignado,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@comentarios,@seUsaronRefacciones)",
                ORDEN_TALLER, FLUJO_ORDEN_TALLER, ORDEN_TALLER_REVISION, (int)EstatusOrdenTaller.Revisado));
        }

        public StringBuilder actualizarTallerRevision()
        {
            // Keys on idOrdenTaller rather than a revision id, so every revision row of that order
            // gets these values.
            return new StringBuilder(string.Format("update {0} set tiempoEstimado=@tiempoEstimado,trabajoRealizar=@trabajoRealizar,mecanicoAsignado=@mecanicoAsignado,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion,comentarios=@comentarios,seUsaronRefacciones=@seUsaronRefacciones where idOrdenTaller=@idOrdenTaller",
                ORDEN_TALLER_REVISION));
        }

        public StringBuilder obtenerTallerRevision()
        {
            // Returns all columns of the order's revision rows; readers map them by name.
            return new StringBuilder(string.Format("select * from {0} where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_REVISION));
        }

        public StringBuilder guardarTallerEnTaller()
        {
            // Records the en taller stage only; neither the order nor its flow status changes
            // here.
            return new StringBuilder(string.Format("insert into {0} (idOrdenTaller,observaciones,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion) values (@idOrdenTaller,@observaciones,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion)", ORDEN_TALLER_EN_TALLER));
        }

        public StringBuilder actualizarTallerEnTaller()
        {
            // Like the other stage updates, this one keys on idOrdenTaller and changes only
            // observations and modification fields.
            return new StringBuilder(string.Format("update {0} set observaciones=@observaciones,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_EN_TALLER));
        }

        public StringBuilder obtenerTallerEnTaller()
        {
            // Returns all columns of the order's en taller rows.
            return new StringBuilder(string.Format("select * from {0} where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_EN_TALLER));
        }

        public StringBuilder guardarTallerFinalizado()
        {
            // Records the finalizado stage with repair type, hours, mechanic and montoTotal;
            // status is not changed here.
            return new StringBuilder(string.Format("insert into {0} (idOrdenTaller,tipoReparacion,horasTrabajo,observaciones,mecanicoAsignado,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,montoTotal) " +
                "values (@idOrdenTaller,@tipoReparacion,@horasTrabajo,@observaciones,@mecanicoAsignado,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@montoTotal)", ORDEN_TALLER_FINALIZADO));
        }

        public StringBuilder actualizarTallerFinalizado()
        {
            // Replaces every finalizado field except the creation audit columns, keyed on
            // idOrdenTaller.
            return new StringBuilder(string.Format("update {0} set tipoReparacion=@tipoReparacion,horasTrabajo=@horasTrabajo,observaciones=@observaciones,mecanicoAsignado=@mecanicoAsignado,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion,montoTotal=@montoTotal where idOrdenTaller=@idOrdenTaller",
                ORDEN_TALLER_FINALIZADO));
        }

        public StringBuilder obtenerTallerFinalizado()
        {
            // Returns all columns of the order's finalizado rows.
            return new StringBuilder(string.Format("select * from {0} where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_FINALIZADO));
        }

        public StringBuilder guardarTallerEntregado()
        {
            // Records who received the truck; the order status is left to other statements.
            return new StringBuilder(string.Format("insert into {0} (idOrdenTaller,entregadoA,observaciones,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion) values (@idOrdenTaller,@entregadoA,@observaciones,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion)", ORDEN_TALLER_ENTREGADO));
        }

        public StringBuilder actualizarTallerEntregado()
        {
            // Changes only entregadoA, observations and modification fields of the order's
            // delivery rows.
            return new StringBuilder(string.Format("update {0} set entregadoA=@entregadoA,observaciones=@observaciones,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_ENTREGADO));
        }

        public StringBuilder obtenerTallerEntregado()
        {
            // Returns all columns of the order's delivery rows.
            return new StringBuilder(string.Format("select * from {0} where idOrdenTaller=@idOrdenTaller", ORDEN_TALLER_ENTREGADO));
        }

        /// <summary>
        /// Una falla por su código (@codigoFalla), o las activas con los códigos indicados, o todas las activas
        /// </summary>
        public StringBuilder fallasTaller(string codigoFalla, params string[] codigosFalla)
        {
            // The where keyword is already in place, so each branch below must append exactly one
            // condition.
            var consulta = new StringBuilder(string.Format("select idFallaGeneralTaller,codigoFalla,descripcion,fallaPadre,estatus from {0} where ", FALLA_GENERAL_TALLER));
            // A non-empty codigoFalla wins: the lookup ignores estatus, so an inactive falla is
            // still found, and codigosFalla is not used.
            if (!string.IsNullOrEmpty(codigoFalla))
            {
                consulta.Append("codigoFalla=@codigoFalla");
                return consulta;
            }
            // Without a single code only active fallas are listed.
            consulta.Append(string.Format("estatus={0}", (int)EstatusEntidad.Activo));
            // A null or empty codigosFalla means no code filter. Example: codes F01 and F02 give
            // and codigoFalla in ('F01','F02'), each value escaped and quoted.
            if (codigosFalla != null && codigosFalla.Length > 0)
            {
                consulta.Append(string.Format(" and codigoFalla in ({0})", string.Join(",", codigosFalla.Select(x => string.Format("'{0}'", MySqlHelper.EscapeString(x))))));
            }
            consulta.Append(" order by codigoFalla");
            return consulta;
        }

        /// <summary>
        /// Alta de una falla (idFallaGeneralTaller 0) o cambio de la existente
        /// </summary>
        public StringBuilder guardarFallaTaller(int idFallaGeneralTaller)
        {
            // Zero means a new falla: the insert omits idFallaGeneralTaller and sets creation
            // fields; any other value, negatives included, updates that row and keeps its creation
            // fields.
            if (idFallaGeneralTaller == 0)
            {
                return new StringBuilder(string.Format("insert into {0} (codigoFalla,descripcion,fallaPadre,estatus,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion) values (@codigoFalla,@descripcion,@fallaPadre,@estatus,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion)", FALLA_GENERAL_TALLER));
            }
            return new StringBuilder(string.Format("update {0} set codigoFalla=@codigoFalla,descripcion=@descripcion,fallaPadre=@fallaPadre,estatus=@estatus,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idFallaGeneralTaller=@idFallaGeneralTaller", FALLA_GENERAL_TALLER));
        }

        public StringBuilder eliminarFallaTaller()
        {
            // Removes only the catalog row; this text does not touch order fallas that point to
            // it.
            return new StringBuilder(string.Format("delete from {0} where idFallaGeneralTaller=@idFallaGeneralTaller", FALLA_GENERAL_TALLER));
        }

        /// <summary>
        /// Reporte de las órdenes creadas en el periodo, del estatus y el tipo indicados
        /// </summary>
        public StringBuilder ordenesTaller(EstatusOrdenTaller estatus, TipoOrdenTaller tipoOrdenTaller)
        {
            // Filters on the bound @estatus and @tipoOrdenTaller plus the creation date range, and
            // the inner join with the flow table supplies each stage date.
            return new StringBuilder(string.Format("select A.consecutivo,B.codigoInterno,B.descripcion,A.tipoOrden,A.estatus,A.observaciones,A.diagnosticoRapido,A.fechaCreacion,A.usuarioCreacion,C.fechaRevision,C.fechaEnTaller,C.fechaFinalizado,C.fechaEntregado " +
                "from {0} A inner join {1} B on (B.idCamion=A.idCamion) inner join {2} C on (C.idOrdenTaller=A.idOrdenTaller) where date(A.fechaCreacion) between @fechaInicio and @fechaFin and A.estatus=@estatus and A.tipoOrden=@tipoOrdenTaller order by A.consecutivo",
                ORDEN_TALLER, Tablas.CAMION, FLUJO_ORDEN_TALLER));
        }

        public StringBuilder guardarReporteLogisticaTaller()
        {
            // The insert sets no idOrdenTaller; asignarOrdenTaller fills it later together with
            // the new estatus.
            return new StringBuilder(string.Format("insert into {0} (consecutivo,idSucursal,idCamion,lugar,urlMaps,fallaGeneral,posibleFalla,comentarios,estatus,idChofer,telefono,cargado,noOrillado,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@consecutivo,@idSucursal,@idCamion,@lugar,@urlMaps,@fallaGeneral,@posibleFalla,@comentarios,@estatus,@idChofer,@telefono,@cargado,@noOrillado,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion)", REPORTE_LOGISTICA_TALLER));
        }

        public StringBuilder obtenerReporteLogisticaTaller()
        {
            // Returns every report column plus the truck's codigoInterno; the inner join drops the
            // report if its truck row is missing.
            return new StringBuilder(string.Format("select A.*,B.codigoInterno from {0} A inner join {1} B on (B.idCamion=A.idCamion) where A.idReporteLogisticaTaller=@idReporteLogisticaTaller", REPORTE_LOGISTICA_TALLER, Tablas.CAMION));
        }

        public StringBuilder asignarOrdenTaller()
        {
            // Sets estatus and idOrdenTaller in one statement, so a report never gets its order
            // without its status change.
            return new StringBuilder(string.Format("update {0} set estatus=@estatus,idOrdenTaller=@idOrdenTaller,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idReporteLogisticaTaller=@idReporteLogisticaTaller", REPORTE_LOGISTICA_TALLER));
        }

        /// <summary>
        /// Reportes de logística asignados a la orden (@idOrdenTaller), o con orden 0 los creados en el periodo
        /// </summary>
        public StringBuilder ordenesLogisticaTaller()
        {
            // Both filters share @idOrdenTaller: 0 turns on the date range, while a positive id
            // makes that part false and returns just that order's reports. The left join gives the
            // order's consecutivo, or an empty string when no order matches.
            return new StringBuilder(string.Format("select A.idReporteLogisticaTaller,A.consecutivo,A.idCamion,B.codigoInterno as codigoInternoCamion,A.lugar,A.urlMaps,A.fallaGeneral,A.posibleFalla,A.comentarios,A.estatus,ifnull(C.consecutivo,'') as ordenTaller,A.fechaCreacion,A.usuarioCreacion " +
                "from {0} A inner join {1} B on (B.idCamion=A.idCamion) left join {2} C on (C.idOrdenTaller=A.idOrdenTaller) where (@idOrdenTaller=0 and date(A.fechaCreacion) between @fechaInicio and @fechaFin) or A.idOrdenTaller=@idOrdenTaller order by A.consecutivo",
                REPORTE_LOGISTICA_TALLER, Tablas.CAMION, ORDEN_TALLER));
        }

        #endregion
    }
}
