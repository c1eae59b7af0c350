/*
 * Reads and writes truck workshop orders, their stage records (revision, in shop, finished,
 * delivered), each order's status flow, the general fault catalogue and logistics reports in
 * MySQL. Every public method fills the inherited parameters list, gets SQL text from a new
 * ConsultaCamion builder, and runs it through the base class's ExecuteNonQuery, ExecuteScalar,
 * ExecuteReader or ExecuteReaderParameters with the caller's connection type. Those calls receive
 * only the SQL text and connection type, so the bound values travel through that one shared field.
 * Each method therefore rebuilds the list just before its query, and any helper it calls replaces
 * the list, so overlapping calls on one instance would overwrite each other's values. Child rows
 * (faults, spare parts) are written only after the parent statement reports affected rows. Reads
 * map columns by name through Parse and Convert calls that need non-null, well-formed text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Cache;
using Common.Entities;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioOrdenTaller on top of RepositorioMaestro, which supplies the
    /// parameters field and the Execute helpers used by every method below.
    /// </summary>
    public class RepositorioOrdenTaller : RepositorioMaestro, IRepositorioOrdenTaller
    {
        StringBuilder selectObtenerId;
        StringBuilder selectConsecutivoTallerLogistica;
        /// <summary>
        /// Both templates are built once per instance and afterwards only read through ToString, so
        /// every call reuses them without changing them.
        /// </summary>
        public RepositorioOrdenTaller()
        {
            // This text goes through string.Format, so it must hold no braces other than the {0}
            // placeholder. entityAdd parses the concatenated id as Int64, so the model code plus
            // the 16 time digits must be all digits and fit in 19 digits, which leaves room for a
            // model code of at most three digits.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idOrdenTaller, obtenerSecuencia('{0}',@idSucursal) as consecutivo ");
            selectConsecutivoTallerLogistica = new StringBuilder("select obtenerSecuencia('39',@idSucursal) as consecutivo ");
        }
        /// <summary>
        /// Inserts a workshop order, including the reported stage of its flow and its faults, and
        /// returns the order id only when both the order insert and the fault insert affect rows;
        /// otherwise it returns 0. An order with a null or empty fault list therefore returns 0
        /// even when its own row was written.
        /// </summary>
        public long entityAdd(OrdenTaller ordenTaller, TipoConexion tipoConexion)
        {
            long resultado = 0;
            // Default sequence code placed into the {0} slot of selectObtenerId; it is switched
            // below for quick revisions.
            string codigoSecuencia = "33";
            // Only @idSucursal is bound for the id query; @CODIGO_MODELO is added inside the
            // branch, and the list is cleared before the insert so neither value carries over.
            parameters = new List<MySqlParameter>
            {
                new MySqlParameter { ParameterName = "@idSucursal", Value = ordenTaller.sucursal.idSucursal }
            };
            // A new id and consecutive are generated only for an order whose id is still 0 and
            // only on the Desarrollo connection; in every other case the idOrdenTaller and
            // consecutivo already on the entity are written as they are.
            if (ordenTaller.idOrdenTaller == 0 && tipoConexion == TipoConexion.Desarrollo)
            {
                // validacion de revision rapida
                if(ordenTaller.tipoOrden == TipoOrdenTaller.RevisionRapida)
                {
                    // Quick-revision orders call obtenerSecuencia with code 41 instead of the
                    // default 33.
                    codigoSecuencia = "41";
                }
                parameters.Add(new MySqlParameter { ParameterName = "@CODIGO_MODELO", Value = ordenTaller.CODIGO_MODELO });
                // string.Format places the sequence code into the query text itself, not as a
                // bound parameter; the expected result is one row with idOrdenTaller and
                // consecutivo columns.
                DataTable dtIdConsecutivo = ExecuteReaderParameters(string.Format(selectObtenerId.ToString(), codigoSecuencia), tipoConexion);
                // With no row, no id can be built: the method returns 0 before any insert, and the
                // entity's id stays 0.
                if (dtIdConsecutivo == null || dtIdConsecutivo.Rows.Count == 0)
                { return resultado; }
                var row = dtIdConsecutivo.Rows[0];
                // The generated values are written back onto the caller's entity, so the caller
                // sees the new id and consecutive even if the later inserts fail. Example: a model
                // code of 12 followed by 16 time digits gives an 18-digit id, which fits in Int64.
                ordenTaller.idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString());
                ordenTaller.consecutivo = Int32.Parse(row["consecutivo"].ToString());
            }
            // Drops the id-query parameters; @idSucursal is added again below so that the insert
            // gets exactly the list it binds.
            parameters.Clear();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTaller.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@idCamion", Value = ordenTaller.camion.idCamion });
            parameters.Add(new MySqlParameter { ParameterName = "@consecutivo", Value = ordenTaller.consecutivo });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaOrden", Value = ordenTaller.fechaOrden });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoOrden", Value = ordenTaller.tipoOrden });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTaller.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoProgramacion", Value = ordenTaller.tipoProgramacion });
            parameters.Add(new MySqlParameter { ParameterName = "@tiempoEspera", Value = ordenTaller.tiempoEspera });
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = ordenTaller.estatus });
            parameters.Add(new MySqlParameter { ParameterName = "@idSucursal", Value = ordenTaller.sucursal.idSucursal });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = ordenTaller.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = ordenTaller.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTaller.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTaller.fechaModificacion });
            // The reported-stage values are fixed here rather than taken from the entity: a
            // constant comment, the creating user, this machine's current local time and this
            // machine's name.
            parameters.Add(new MySqlParameter { ParameterName = "@comentarioReportado", Value = "REPORTE REGISTRADO" });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioReportado", Value = ordenTaller.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaReportado", Value = DateTime.Now });
            parameters.Add(new MySqlParameter { ParameterName = "@maquinaReportado", Value = Environment.MachineName });
            // The order's origin comes from the first fault's origen. With a null or empty fault
            // list, or a null first fault, it falls back to OrigenFallaTaller.Reporte. The int?
            // cast covers the whole null-conditional chain so that ?? can apply.
            parameters.Add(new MySqlParameter { ParameterName = "@origen", Value = (int?)ordenTaller.fallas?.FirstOrDefault()?.origen ?? (int)OrigenFallaTaller.Reporte });
            parameters.Add(new MySqlParameter { ParameterName = "@idChofer", Value = ordenTaller.idChofer });
            parameters.Add(new MySqlParameter { ParameterName = "@lugar", Value = ordenTaller.lugarRevision });
            parameters.Add(new MySqlParameter { ParameterName = "@estatusUnidad", Value = (int)ordenTaller.estatusUnidad });
            parameters.Add(new MySqlParameter { ParameterName = "@clasificacion", Value = (int)ordenTaller.clasificacion });
            // A null quick diagnosis is stored as an empty string on insert.
            parameters.Add(new MySqlParameter { ParameterName = "@diagnosticoRapido", Value = ordenTaller.diagnosticoRapido ?? "" });

            int registrosAfectados = ExecuteNonQuery(new ConsultaCamion().guardarOrdenTaller().ToString(), tipoConexion);
            if(registrosAfectados > 0)
            {
                // The fault statement text is generated from the fault list itself and runs with
                // the same parameter list, and it runs only after the order insert affected rows.
                if(ordenTaller.fallas != null && ordenTaller.fallas.Count()>0)
                {
                    registrosAfectados = ExecuteNonQuery(new ConsultaCamion().guardarFallasOrdenTaller(ordenTaller.fallas).ToString(), tipoConexion);
                    if(registrosAfectados > 0)
                    {
                        // The id is returned only when the fault insert also affected rows.
                        resultado = ordenTaller.idOrdenTaller;
                    }
                }
            }
            return resultado;
        }

        public IEnumerable<OrdenTaller> entityList()
        {
            throw new NotImplementedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates an order's editable fields and, depending on its type and status, inserts its
        /// faults. Returns the order id on success or 0. Truck, consecutive, branch and creation
        /// data are not bound here.
        /// </summary>
        public long entityUpdate(OrdenTaller ordenTaller, TipoConexion tipoConexion)
        {
            long resultado = 0;
            // A new list rather than a cleared one, so nothing bound by an earlier call on this
            // instance remains.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTaller.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoOrden", Value = ordenTaller.tipoOrden });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTaller.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoProgramacion", Value = ordenTaller.tipoProgramacion });
            parameters.Add(new MySqlParameter { ParameterName = "@tiempoEspera", Value = ordenTaller.tiempoEspera });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTaller.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTaller.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@origen", Value = (int?)ordenTaller.fallas?.FirstOrDefault()?.origen ?? (int)OrigenFallaTaller.Reporte });
            parameters.Add(new MySqlParameter { ParameterName = "@idChofer", Value = ordenTaller.idChofer });
            parameters.Add(new MySqlParameter { ParameterName = "@lugar", Value = ordenTaller.lugarRevision });
            parameters.Add(new MySqlParameter { ParameterName = "@estatusUnidad", Value = (int)ordenTaller.estatusUnidad });
            parameters.Add(new MySqlParameter { ParameterName = "@clasificacion", Value = (int)ordenTaller.clasificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@diagnosticoRapido", Value = ordenTaller.diagnosticoRapido });
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = (int)ordenTaller.estatus });

            // actualizarOrden receives tipoOrden and estatus, so the update text can differ by
            // both; the status itself is bound above as its int value.
            int registrosAfectados = ExecuteNonQuery(new ConsultaCamion().actualizarOrden(ordenTaller.tipoOrden, ordenTaller.estatus).ToString(), tipoConexion);
            if (registrosAfectados > 0)
            {
                // A quick revision closed with no repairs counts as done as soon as the update
                // touches a row, and its faults are not written.
                if(ordenTaller.tipoOrden == TipoOrdenTaller.RevisionRapida && ordenTaller.estatus == EstatusOrdenTaller.FinalizadoSinReparaciones)
                {
                    resultado = ordenTaller.idOrdenTaller;
                }
                else
                {
                    // In every other case the id is returned only when the entity carries at least
                    // one fault, so an update without faults returns 0 even though rows changed.
                    if (ordenTaller.fallas != null && ordenTaller.fallas.Count() > 0)
                    {
                        // noAgregarFallas lets a caller update an order that still carries faults
                        // without inserting them again. The id is returned either way, and the
                        // fault insert's row count is not checked.
                        if (!ordenTaller.noAgregarFallas)
                        {
                            registrosAfectados = ExecuteNonQuery(new ConsultaCamion().guardarFallasOrdenTaller(ordenTaller.fallas).ToString(), tipoConexion);
                        }
                        resultado = ordenTaller.idOrdenTaller;
                    }
                }
            }
            return resultado;
        }

        public List<OrdenTaller> ordenes(long idOrdenTaller, DateTime fechaInicio, DateTime fechaFin, bool todosNoEntregados, bool incluirRapidos, TipoOrdenTaller tipoOrdenTaller, TipoConexion tipoConexion)
        {
            List<OrdenTaller> ordenesTaller = new List<OrdenTaller>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            // Dates are sent as yyyy-MM-dd text, so the time of day is dropped; a fechaFin late in
            // the day becomes just that day's string.
            parameters.Add(new MySqlParameter { ParameterName = "@fechaInicio", Value = fechaInicio.ToString("yyyy-MM-dd") });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaFin", Value = fechaFin.ToString("yyyy-MM-dd") });

            // The row set comes from the filters given to the builder plus the three bound values;
            // a null or empty table leaves the returned list empty.
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().ordenes(idOrdenTaller, todosNoEntregados, incluirRapidos, tipoOrdenTaller).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Every numeric, enum and date column must be non-null: a DBNull gives empty
                    // text, which makes Int32.Parse, Int64.Parse or Convert.ToDateTime throw.
                    // filtro joins consecutivo and the truck's internal code and uppercases the
                    // result, so 15 and cam-7 give 15CAM-7.
                    OrdenTaller ordenTaller = new OrdenTaller
                    {
                        idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                        consecutivo = Int32.Parse(row["consecutivo"].ToString()),
                        camion = new Camion { idCamion = Int64.Parse(row["idCamion"].ToString()), codigoInterno = row["codigoInternoCamion"].ToString(), descripcion = row["descripcion"].ToString() },
                        codigoInternoCamion = row["codigoInternoCamion"].ToString(),
                        tipoOrden = (TipoOrdenTaller)Int32.Parse(row["tipoOrden"].ToString()),
                        observaciones = row["observaciones"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        estatus = (EstatusOrdenTaller)Int32.Parse(row["estatus"].ToString()),
                        tipoProgramacion = (TipoProgramacionTaller)Int32.Parse(row["tipoProgramacion"].ToString()),
                        tiempoEspera = Int32.Parse(row["tiempoEspera"].ToString()),
                        filtro = string.Format("{0}{1}", row["consecutivo"].ToString(), row["codigoInternoCamion"]).ToUpper(),
                        fechaRevision = Convert.ToDateTime(row["fechaRevision"].ToString()),
                        fechaEntrega = Convert.ToDateTime(row["fechaEntrega"].ToString()),
                        idChofer = Int64.Parse(row["idChofer"].ToString()),
                        lugarRevision = (LugarRevision)Int32.Parse(row["lugar"].ToString()),
                        estatusUnidad = (EstatusUnidadRevisionRapida)Int32.Parse(row["estatusUnidad"].ToString()),
                        clasificacion = (ClasificacionRevisionRapida)Int32.Parse(row["clasificacion"].ToString()),
                        diagnosticoRapido = row["diagnosticoRapido"].ToString()
                    };
                    // Details load only for a single-order lookup, so a list query with id 0
                    // returns headers only. Every query inside uses the @idOrdenTaller bound from
                    // the argument rather than each row's id.
                    if(idOrdenTaller > 0)
                    {
                        // obtenerFlujoOrdenTaller and obtenerTallerRevision below each replace the
                        // shared list with one that holds only @idOrdenTaller, so every query in
                        // this block must need nothing beyond that id.
                        DataTable dtFallas = ExecuteReaderParameters(new ConsultaCamion().obtenerFallas().ToString(), tipoConexion);
                        if(dtFallas != null && dtFallas.Rows.Count > 0)
                        {
                            List<FallaGeneralTaller> fallas = new List<FallaGeneralTaller>();
                            foreach(DataRow rowFalla in dtFallas.Rows)
                            {
                                // Quick revisions keep every fault; other orders keep only rows
                                // whose origen parses to 0. Example: on a normal order, rows with
                                // origen 0, 1 and 0 keep two faults.
                                if (ordenTaller.tipoOrden == TipoOrdenTaller.RevisionRapida || Int32.Parse(rowFalla["origen"].ToString())==0)
                                {
                                    fallas.Add(new FallaGeneralTaller
                                    {
                                        idFallaGeneralTaller = Int32.Parse(rowFalla["idFallaGeneralTaller"].ToString()),
                                        codigoFalla = rowFalla["codigoFalla"].ToString(),
                                        descripcion = rowFalla["descripcion"].ToString(),
                                        comentarios = rowFalla["comentarios"].ToString()
                                    });
                                }
                            }
                            // When nothing passes the filter, fallas keeps the entity's default
                            // instead of becoming an empty list.
                            if(fallas.Count()> 0)
                            {
                                ordenTaller.fallas = fallas;
                            }
                        }
                        // Loads the flow with its own query, which replaces the shared parameter
                        // list.
                        ordenTaller.flujo = obtenerFlujoOrdenTaller(idOrdenTaller, tipoConexion);
                        if(ordenTaller.flujo!= null)
                        {
                            // The flow's consecutivo is overwritten with the order's, so both
                            // carry the same number whatever the flow row held.
                            ordenTaller.flujo.consecutivo = ordenTaller.consecutivo;
                        }
                        if(ordenTaller.tipoOrden == TipoOrdenTaller.RevisionRapida)
                        {
                            // The revision record is null when no revision row exists for the
                            // order.
                            ordenTaller.ordenTallerRevision = obtenerTallerRevision(ordenTaller.idOrdenTaller, tipoConexion);
                            // Runs with the list left by obtenerTallerRevision, which holds only
                            // @idOrdenTaller.
                            DataTable dtRefacciones = ExecuteReaderParameters(new ConsultaCamion().obtenerRefacciones().ToString(), tipoConexion);
                            if (dtRefacciones != null && dtRefacciones.Rows.Count > 0)
                            {
                                List<RefaccionEnTaller> refacciones = new List<RefaccionEnTaller>();
                                foreach (DataRow rowRefaccion in dtRefacciones.Rows)
                                {
                                    refacciones.Add(new RefaccionEnTaller
                                    {
                                        idRefaccionEnTaller = Int32.Parse(rowRefaccion["idRefaccionEnTaller"].ToString()),
                                        idOrdenTaller = Int64.Parse(rowRefaccion["idOrdenTaller"].ToString()),
                                        idRefaccion = Int64.Parse(rowRefaccion["idRefaccion"].ToString()),
                                        cantidad = Double.Parse(rowRefaccion["cantidad"].ToString()),
                                        descripcion = rowRefaccion["descripcion"].ToString(),
                                        codigo = rowRefaccion["codigo"].ToString()
                                    });
                                }
                                if (refacciones.Count() > 0)
                                {
                                    // Spare parts are attached to the revision record, not to the
                                    // order itself.
                                    ordenTaller.ordenTallerRevision.refacciones = refacciones;
                                }
                            }
                        }
                    }
                    ordenesTaller.Add(ordenTaller);
                }
            }
            return ordenesTaller;
        }

        /// <summary>
        /// Reads the first flow row for the order and returns null when there is none; any extra
        /// rows are ignored. The row holds one comment, user, date and machine for each stage:
        /// reported, revision, in shop, finished, delivered and cancelled. Every stage date goes
        /// through Convert.ToDateTime on the column's text, so each must hold a parseable value,
        /// because an empty text, which is what a DBNull gives, throws FormatException.
        /// </summary>
        public FlujoOrdenTaller obtenerFlujoOrdenTaller(long idOrdenTaller, TipoConexion tipoConexion)
        {
            FlujoOrdenTaller ordenTallerFlujo = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().obtenerFlujoOrdenTaller().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                ordenTallerFlujo = new FlujoOrdenTaller
                {
                    idFlujoOrdenTaller = Int32.Parse(row["idFlujoOrdenTaller"].ToString()),
                    idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                    estatus = (EstatusOrdenTaller)Int32.Parse(row["estatus"].ToString()),
                    comentarioReportado = row["comentarioReportado"].ToString(),
                    usuarioReportado = row["usuarioReportado"].ToString(),
                    fechaReportado = Convert.ToDateTime(row["fechaReportado"].ToString()),
                    maquinaReportado = row["maquinaReportado"].ToString(),
                    comentarioRevision = row["comentarioRevision"].ToString(),
                    usuarioRevision = row["usuarioRevision"].ToString(),
                    fechaRevision = Convert.ToDateTime(row["fechaRevision"].ToString()),
                    maquinaRevision = row["maquinaRevision"].ToString(),
                    comentarioEnTaller = row["comentarioEnTaller"].ToString(),
                    usuarioEnTaller = row["usuarioEnTaller"].ToString(),
                    fechaEnTaller = Convert.ToDateTime(row["fechaEnTaller"].ToString()),
                    maquinaEnTaller = row["maquinaEnTaller"].ToString(),
                    comentarioFinalizado = row["comentarioFinalizado"].ToString(),
                    usuarioFinalizado = row["usuarioFinalizado"].ToString(),
                    fechaFinalizado = Convert.ToDateTime(row["fechaFinalizado"].ToString()),
                    maquinaFinalizado = row["maquinaFinalizado"].ToString(),
                    comentarioEntregado = row["comentarioEntregado"].ToString(),
                    usuarioEntregado = row["usuarioEntregado"].ToString(),
                    fechaEntregado = Convert.ToDateTime(row["fechaEntregado"].ToString()),
                    maquinaEntregado = row["maquinaEntregado"].ToString(),
                    comentarioCancelado = row["comentarioCancelado"].ToString(),
                    usuarioCancelado = row["usuarioCancelado"].ToString(),
                    fechaCancelado = Convert.ToDateTime(row["fechaCancelado"].ToString()),
                    maquinaCancelado = row["maquinaCancelado"].ToString(),
                    consecutivo = Int32.Parse(row["consecutivo"].ToString())
                };

                
            }
            return ordenTallerFlujo;
        }

        /// <summary>
        /// Advances an order's flow with SQL text built by avanzarFlujo from the same flow object,
        /// and returns the affected row count. All six stage dates are bound to the same current
        /// local time, while comments, users and machines come from the object.
        /// </summary>
        public int avanzarFlujo(FlujoOrdenTaller flujoOrdenTaller, TipoConexion tipoConexion)
        {
            int resultado = 0;

            // A flow whose status is Reportado or Revisado is never sent; the method then returns
            // 0 without touching the database.
            if (flujoOrdenTaller.estatus!= EstatusOrdenTaller.Reportado && flujoOrdenTaller.estatus != EstatusOrdenTaller.Revisado)
            {
                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = flujoOrdenTaller.idOrdenTaller });
                parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = flujoOrdenTaller.estatus });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioReportado", Value = flujoOrdenTaller.comentarioReportado });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioReportado", Value = flujoOrdenTaller.usuarioReportado });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaReportado", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaReportado", Value = flujoOrdenTaller.maquinaReportado });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioRevision", Value = flujoOrdenTaller.comentarioRevision });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioRevision", Value = flujoOrdenTaller.usuarioRevision });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaRevision", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaRevision", Value = flujoOrdenTaller.maquinaRevision });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioEnTaller", Value = flujoOrdenTaller.comentarioEnTaller });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioEnTaller", Value = flujoOrdenTaller.usuarioEnTaller });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaEnTaller", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaEnTaller", Value = flujoOrdenTaller.maquinaEnTaller });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioFinalizado", Value = flujoOrdenTaller.comentarioFinalizado });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioFinalizado", Value = flujoOrdenTaller.usuarioFinalizado });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaFinalizado", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaFinalizado", Value = flujoOrdenTaller.maquinaFinalizado });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioEntregado", Value = flujoOrdenTaller.comentarioEntregado });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioEntregado", Value = flujoOrdenTaller.usuarioEntregado });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaEntregado", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaEntregado", Value = flujoOrdenTaller.maquinaEntregado });
                parameters.Add(new MySqlParameter { ParameterName = "@comentarioCancelado", Value = flujoOrdenTaller.comentarioCancelado });
                parameters.Add(new MySqlParameter { ParameterName = "@usuarioCancelado", Value = flujoOrdenTaller.usuarioCancelado });
                parameters.Add(new MySqlParameter { ParameterName = "@fechaCancelado", Value = DateTime.Now });
                parameters.Add(new MySqlParameter { ParameterName = "@maquinaCancelado", Value = flujoOrdenTaller.maquinaCancelado });
                resultado = ExecuteNonQuery(new ConsultaCamion().avanzarFlujo(flujoOrdenTaller).ToString(), tipoConexion);
            }
            return resultado;
        }

        /// <summary>
        /// Inserts the revision-stage record and returns whatever ExecuteScalar yields for that
        /// statement. Null comments become an empty string and the spare-part flag is sent as 1 or
        /// 0; the spare parts themselves are saved only by actualizarTallerRevision.
        /// </summary>
        public int guardarTallerRevision(OrdenTallerRevision ordenTallerRevision, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerRevision.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@tiempoEstimado", Value = ordenTallerRevision.tiempoEstimado });
            parameters.Add(new MySqlParameter { ParameterName = "@trabajoRealizar", Value = ordenTallerRevision.trabajoRealizar });
            parameters.Add(new MySqlParameter { ParameterName = "@mecanicoAsignado", Value = ordenTallerRevision.mecanicoAsignado });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = ordenTallerRevision.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = ordenTallerRevision.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerRevision.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerRevision.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@comentarios", Value = ordenTallerRevision.comentarios ?? "" });
            parameters.Add(new MySqlParameter { ParameterName = "@seUsaronRefacciones", Value = ordenTallerRevision.seUsaronRefacciones ? 1 : 0 });
            return ExecuteScalar(new ConsultaCamion().guardarTallerRevision().ToString(), tipoConexion);
        }

        /// <summary>
        /// Updates the revision record and returns the update's row count. Creation user and date
        /// are not bound. Spare parts are inserted only when the update touched a row, the flag is
        /// set and the list is non-empty, and the result of that insert is ignored.
        /// </summary>
        public int actualizarTallerRevision(OrdenTallerRevision ordenTallerRevision, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerRevision.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@tiempoEstimado", Value = ordenTallerRevision.tiempoEstimado });
            parameters.Add(new MySqlParameter { ParameterName = "@trabajoRealizar", Value = ordenTallerRevision.trabajoRealizar });
            parameters.Add(new MySqlParameter { ParameterName = "@mecanicoAsignado", Value = ordenTallerRevision.mecanicoAsignado });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerRevision.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerRevision.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@comentarios", Value = ordenTallerRevision.comentarios ?? "" });
            parameters.Add(new MySqlParameter { ParameterName = "@seUsaronRefacciones", Value = ordenTallerRevision.seUsaronRefacciones ? 1 : 0 });
            int resultado=ExecuteNonQuery(new ConsultaCamion().actualizarTallerRevision().ToString(), tipoConexion);
            // Example: seUsaronRefacciones true with two parts inserts them, while the same entity
            // with the flag false writes no parts even though the list has items.
            if (resultado>0 && ordenTallerRevision.seUsaronRefacciones && ordenTallerRevision.refacciones!=null && ordenTallerRevision.refacciones.Count() > 0)
            {
                ExecuteNonQuery(new ConsultaCamion().guardarRefaccionesTaller(ordenTallerRevision.refacciones).ToString(), tipoConexion);
            }
            return resultado;
        }

        /// <summary>
        /// Loads the first revision row for the order, or null when there is none.
        /// seUsaronRefacciones is true only when the column text is exactly 1, so any other value,
        /// including an empty one, reads as false.
        /// </summary>
        public OrdenTallerRevision obtenerTallerRevision(long idOrdenTaller, TipoConexion tipoConexion)
        {
            OrdenTallerRevision ordenTallerRevision = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().obtenerTallerRevision().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];

                ordenTallerRevision = new OrdenTallerRevision
                {
                    idOrdenTallerRevision = Int32.Parse(row["idOrdenTallerRevision"].ToString()),
                    idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                    tiempoEstimado = row["tiempoEstimado"].ToString(),
                    trabajoRealizar = row["trabajoRealizar"].ToString(),
                    mecanicoAsignado = Int64.Parse(row["mecanicoAsignado"].ToString()),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                    comentarios = row["comentarios"].ToString(),
                    seUsaronRefacciones = row["seUsaronRefacciones"].ToString().Equals("1")
                };

            }
            return ordenTallerRevision;
        }

        /// <summary>
        /// Inserts the in-shop record, then its faults and spare parts when present, and the child
        /// inserts run only after the header insert affected rows. The return value is the row
        /// count of the last statement that ran: with parts present it is the parts insert's count,
        /// and with neither faults nor parts it is the header's.
        /// </summary>
        public int guardarTallerEnTaller(OrdenTallerEnTaller ordenTallerEnTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerEnTaller.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerEnTaller.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = ordenTallerEnTaller.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = ordenTallerEnTaller.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerEnTaller.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerEnTaller.fechaModificacion });
            // Same origin rule as for orders, but the fallback is OrigenFallaTaller.Taller.
            parameters.Add(new MySqlParameter { ParameterName = "@origen", Value = (int?)ordenTallerEnTaller.fallas?.FirstOrDefault()?.origen ?? (int)OrigenFallaTaller.Taller });
            int resultado = ExecuteNonQuery(new ConsultaCamion().guardarTallerEnTaller().ToString(), tipoConexion);
            if(resultado>0)
            {
                if (ordenTallerEnTaller.fallas != null && ordenTallerEnTaller.fallas.Count() > 0)
                {
                    resultado = ExecuteNonQuery(new ConsultaCamion().guardarFallasOrdenTaller(ordenTallerEnTaller.fallas).ToString(), tipoConexion);
                    
                }
                if(ordenTallerEnTaller.refacciones!=null && ordenTallerEnTaller.refacciones.Count()> 0)
                {
                    resultado = ExecuteNonQuery(new ConsultaCamion().guardarRefaccionesTaller(ordenTallerEnTaller.refacciones).ToString(), tipoConexion);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same sequence as guardarTallerEnTaller for an update: the header first, then faults and
        /// parts only after it affected rows, returning the last statement's count. The same fault
        /// and part save statements as on insert run on every call whose lists are non-empty.
        /// </summary>
        public int actualizarTallerEnTaller(OrdenTallerEnTaller ordenTallerEnTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerEnTaller.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerEnTaller.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerEnTaller.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerEnTaller.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@origen", Value = (int?)ordenTallerEnTaller.fallas?.FirstOrDefault()?.origen ?? (int)OrigenFallaTaller.Taller });

            int resultado = ExecuteNonQuery(new ConsultaCamion().actualizarTallerEnTaller().ToString(), tipoConexion);
            if (resultado > 0)
            {
                if (ordenTallerEnTaller.fallas != null && ordenTallerEnTaller.fallas.Count() > 0)
                {
                    resultado = ExecuteNonQuery(new ConsultaCamion().guardarFallasOrdenTaller(ordenTallerEnTaller.fallas).ToString(), tipoConexion);

                }
                if (ordenTallerEnTaller.refacciones != null && ordenTallerEnTaller.refacciones.Count() > 0)
                {
                    resultado = ExecuteNonQuery(new ConsultaCamion().guardarRefaccionesTaller(ordenTallerEnTaller.refacciones).ToString(), tipoConexion);
                }
            }
            return resultado;
        }

        public OrdenTallerEnTaller obtenerTallerEnTaller(long idOrdenTaller, TipoConexion tipoConexion)
        {
            OrdenTallerEnTaller ordenTallerEnTaller = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().obtenerTallerEnTaller().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];

                ordenTallerEnTaller = new OrdenTallerEnTaller
                {
                    idOrdenTallerEnTaller = Int32.Parse(row["idOrdenTallerEnTaller"].ToString()),
                    idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                    observaciones = row["observaciones"].ToString(),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                };
                DataTable dtFallas = ExecuteReaderParameters(new ConsultaCamion().obtenerFallas().ToString(), tipoConexion);
                if(dtFallas!=null && dtFallas.Rows.Count > 0)
                {
                    List<FallaGeneralTaller> fallas = new List<FallaGeneralTaller>();
                    foreach(DataRow rowFalla in dtFallas.Rows)
                    {
                        // Only faults whose origen parses to 1 are kept for this stage, and the
                        // list is assigned only when at least one passes.
                        if (Int32.Parse(rowFalla["origen"].ToString()) == 1)
                        {
                            fallas.Add(new FallaGeneralTaller
                            {
                                idFallaGeneralTaller = Int32.Parse(rowFalla["idFallaGeneralTaller"].ToString()),
                                codigoFalla = rowFalla["codigoFalla"].ToString(),
                                descripcion = rowFalla["descripcion"].ToString(),
                                comentarios = rowFalla["comentarios"].ToString()
                            });
                        }
                    }
                    if (fallas.Count() > 0)
                    {
                        ordenTallerEnTaller.fallas = fallas;
                    }
                }
                // Every part row returned is kept, unlike the faults, which are filtered by
                // origen.
                DataTable dtRefacciones = ExecuteReaderParameters(new ConsultaCamion().obtenerRefacciones().ToString(), tipoConexion);
                if (dtRefacciones != null && dtRefacciones.Rows.Count > 0)
                {
                    List<RefaccionEnTaller> refacciones = new List<RefaccionEnTaller>();
                    foreach(DataRow rowRefaccion in dtRefacciones.Rows)
                    {
                        refacciones.Add(new RefaccionEnTaller
                        {
                            idRefaccionEnTaller= Int32.Parse(rowRefaccion["idRefaccionEnTaller"].ToString()),
                            idOrdenTaller= Int64.Parse(rowRefaccion["idOrdenTaller"].ToString()),
                            idRefaccion= Int64.Parse(rowRefaccion["idRefaccion"].ToString()),
                            cantidad= Double.Parse(rowRefaccion["cantidad"].ToString()),
                            descripcion= rowRefaccion["descripcion"].ToString(),
                            codigo = rowRefaccion["codigo"].ToString()
                        });
                    }
                    if (refacciones.Count() > 0)
                    {
                        ordenTallerEnTaller.refacciones = refacciones;
                    }
                }
            }
            return ordenTallerEnTaller;
        }
        /// <summary>
        /// Inserts the finished-stage record with repair type, hours, mechanic, total amount and
        /// audit fields, and returns the affected row count.
        /// </summary>
        public int guardarTallerFinalizado(OrdenTallerFinalizado ordenTallerFinalizado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerFinalizado.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoReparacion", Value = ordenTallerFinalizado.tipoReparacion });
            parameters.Add(new MySqlParameter { ParameterName = "@horasTrabajo", Value = ordenTallerFinalizado.horasTrabajo });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerFinalizado.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@mecanicoAsignado", Value = ordenTallerFinalizado.mecanicoAsignado });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = ordenTallerFinalizado.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = ordenTallerFinalizado.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerFinalizado.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerFinalizado.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@montoTotal", Value = ordenTallerFinalizado.montoTotal });
            
            return ExecuteNonQuery(new ConsultaCamion().guardarTallerFinalizado().ToString(), tipoConexion);
        }

        /// <summary>
        /// Binds the same fields as the insert except the creation user and date, and returns the
        /// row count.
        /// </summary>
        public int actualizarTallerFinalizado(OrdenTallerFinalizado ordenTallerFinalizado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerFinalizado.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoReparacion", Value = ordenTallerFinalizado.tipoReparacion });
            parameters.Add(new MySqlParameter { ParameterName = "@horasTrabajo", Value = ordenTallerFinalizado.horasTrabajo });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerFinalizado.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@mecanicoAsignado", Value = ordenTallerFinalizado.mecanicoAsignado });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerFinalizado.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerFinalizado.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@montoTotal", Value = ordenTallerFinalizado.montoTotal });

            return ExecuteNonQuery(new ConsultaCamion().actualizarTallerFinalizado().ToString(), tipoConexion);
        }

        /// <summary>
        /// Loads the first finished-stage row or null. horasTrabajo and montoTotal go through
        /// Double.Parse, which reads the decimal separator according to the current culture.
        /// </summary>
        public OrdenTallerFinalizado obtenerTallerFinalizado(long idOrdenTaller, TipoConexion tipoConexion)
        {
            OrdenTallerFinalizado ordenTallerFinalizado = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().obtenerTallerFinalizado().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];

                ordenTallerFinalizado = new OrdenTallerFinalizado
                {
                    idOrdenTallerFinalizado = Int32.Parse(row["idOrdenTallerFinalizado"].ToString()),
                    idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                    tipoReparacion = (TipoReparacion)Int32.Parse(row["tipoReparacion"].ToString()),
                    horasTrabajo = Double.Parse(row["horasTrabajo"].ToString()),
                    observaciones = row["observaciones"].ToString(),
                    mecanicoAsignado = Int64.Parse(row["mecanicoAsignado"].ToString()),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                    montoTotal = Double.Parse(row["montoTotal"].ToString()),
                };

            }
            return ordenTallerFinalizado;
        }

        /// <summary>
        /// Inserts the delivered-stage record with entregadoA, remarks and audit fields, and
        /// returns the affected row count.
        /// </summary>
        public int guardarTallerEntregado(OrdenTallerEntregado ordenTallerEntregado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerEntregado.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@entregadoA", Value = ordenTallerEntregado.entregadoA });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerEntregado.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = ordenTallerEntregado.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = ordenTallerEntregado.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerEntregado.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerEntregado.fechaModificacion });

            return ExecuteNonQuery(new ConsultaCamion().guardarTallerEntregado().ToString(), tipoConexion);
        }

        /// <summary>
        /// Binds only entregadoA, remarks and the modification audit fields.
        /// </summary>
        public int actualizarTallerEntregado(OrdenTallerEntregado ordenTallerEntregado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = ordenTallerEntregado.idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@entregadoA", Value = ordenTallerEntregado.entregadoA });
            parameters.Add(new MySqlParameter { ParameterName = "@observaciones", Value = ordenTallerEntregado.observaciones });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = ordenTallerEntregado.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = ordenTallerEntregado.fechaModificacion });
            return ExecuteNonQuery(new ConsultaCamion().actualizarTallerEntregado().ToString(), tipoConexion);
        }

        /// <summary>
        /// Loads the first delivered-stage row or null; both audit dates must be parseable.
        /// </summary>
        public OrdenTallerEntregado obtenerTallerEntregado(long idOrdenTaller, TipoConexion tipoConexion)
        {
            OrdenTallerEntregado ordenTallerEntregado = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().obtenerTallerEntregado().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];

                ordenTallerEntregado = new OrdenTallerEntregado
                {
                    idOrdenTallerEntregado = Int32.Parse(row["idOrdenTallerEntregado"].ToString()),
                    idOrdenTaller = Int64.Parse(row["idOrdenTaller"].ToString()),
                    entregadoA = row["entregadoA"].ToString(),
                    observaciones = row["observaciones"].ToString(),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString())

                };

            }
            return ordenTallerEntregado;
        }

        /// <summary>
        /// Returns the fault catalogue, optionally narrowed by codes, or null rather than an empty
        /// list when there are no rows. It always uses the Desarrollo connection and binds no
        /// parameters, so the codes reach the query only through the text the builder makes from
        /// them. Descriptions are shown as code and text, so code F1 with text Motor gives F1 -
        /// Motor.
        /// </summary>
        public List<FallaGeneralTaller> fallasTaller(params string[] codigosFalla)
        {
            List<FallaGeneralTaller> fallasGeneralTaller = null;
            // An empty first argument goes to fallasTaller, and the codes follow as its params
            // array; with no codes the array is empty.
            DataTable dt = ExecuteReader(new ConsultaCamion().fallasTaller("", codigosFalla).ToString(), TipoConexion.Desarrollo);
            if (dt != null && dt.Rows.Count > 0)
            {
                fallasGeneralTaller = new List<FallaGeneralTaller>();
                foreach (DataRow row in dt.Rows)
                {
                    fallasGeneralTaller.Add(new FallaGeneralTaller
                    {
                        idFallaGeneralTaller = Int32.Parse(row["idFallaGeneralTaller"].ToString()),
                        codigoFalla = row["codigoFalla"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["codigoFalla"], row["descripcion"]),
                        estatus = (EstatusEntidad)Int32.Parse(row["estatus"].ToString())
                    });
                }
            }
            return fallasGeneralTaller;
        }
        public FallaGeneralTaller fallaPorCodigo(string codigoFalla, TipoConexion tipoConexion)
        {
            FallaGeneralTaller falla = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@codigoFalla", Value = codigoFalla });

            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().fallasTaller(codigoFalla).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                falla = new FallaGeneralTaller { idFallaGeneralTaller = Int32.Parse(row["idFallaGeneralTaller"].ToString()), codigoFalla = row["codigoFalla"].ToString(), descripcion = string.Format("{0}", row["descripcion"]) };
            }
            return falla;
        }

        /// <summary>
        /// Saves a fault catalogue entry and returns the affected row count. guardarFallaTaller
        /// receives 0 when the entity's id is 0 and the entity's id otherwise, so the builder can
        /// tell the two cases apart.
        /// </summary>
        public int guardarFallaTaller(FallaGeneralTaller fallaGeneralTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idFallaGeneralTaller", Value = fallaGeneralTaller.idFallaGeneralTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@codigoFalla", Value = fallaGeneralTaller.codigoFalla });
            parameters.Add(new MySqlParameter { ParameterName = "@descripcion", Value = fallaGeneralTaller.descripcion });
            parameters.Add(new MySqlParameter { ParameterName = "@fallaPadre", Value = fallaGeneralTaller.fallaPadre });
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = fallaGeneralTaller.estatus });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = fallaGeneralTaller.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = fallaGeneralTaller.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = fallaGeneralTaller.usuarioModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = fallaGeneralTaller.fechaModificacion });
            if (fallaGeneralTaller.idFallaGeneralTaller == 0)
            {
                return ExecuteNonQuery(new ConsultaCamion().guardarFallaTaller(0).ToString(), tipoConexion);
            }
            {
                return ExecuteNonQuery(new ConsultaCamion().guardarFallaTaller(fallaGeneralTaller.idFallaGeneralTaller).ToString(), tipoConexion);
            }
        }

        /// <summary>
        /// Runs eliminarFallaTaller with only the fault id bound and returns the row count.
        /// </summary>
        public int eliminarFallaTaller(FallaGeneralTaller fallaGeneralTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idFallaGeneralTaller", Value = fallaGeneralTaller.idFallaGeneralTaller });
            return ExecuteNonQuery(new ConsultaCamion().eliminarFallaTaller().ToString(), tipoConexion);
        }

        /// <summary>
        /// Returns the raw DataTable of orders filtered by status, type and yyyy-MM-dd dates, with
        /// no mapping. The builder also receives status and type to shape the text.
        /// </summary>
        public DataTable ordenesTaller(DateTime fechaInicio, DateTime fechaFin, EstatusOrdenTaller estatus, TipoOrdenTaller tipoOrdenTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = (int)estatus });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaInicio", Value = fechaInicio.ToString("yyyy-MM-dd") });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaFin", Value = fechaFin.ToString("yyyy-MM-dd") });
            parameters.Add(new MySqlParameter { ParameterName = "@tipoOrdenTaller", Value = (int)tipoOrdenTaller });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().ordenesTaller(estatus, tipoOrdenTaller).ToString(), tipoConexion);
            return dt;
        }

        /// <summary>
        /// Saves a logistics report and returns the same object with its new id set from
        /// ExecuteScalar. The branch comes from the logged-in user's cache, not from the report. A
        /// consecutivo of 0 draws the next one first; if that query yields no row, the report is
        /// returned unchanged and nothing is inserted.
        /// </summary>
        public ReporteLogisticaTaller guardarReporteLogisticaTaller(ReporteLogisticaTaller reporteLogisticaTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // @idSucursal serves the consecutive query and then stays in the list for the insert,
            // because the list is not rebuilt between the two.
            parameters.Add(new MySqlParameter { ParameterName = "@idSucursal", Value = UsuarioLoginCache.sucursalActual.idSucursal });
            if (reporteLogisticaTaller.consecutivo == 0)
            {
                // selectConsecutivoTallerLogistica binds only @idSucursal, which is the only
                // parameter in the list at this point.
                DataTable dtConsecutivo = ExecuteReaderParameters(selectConsecutivoTallerLogistica.ToString(), tipoConexion);
                if (dtConsecutivo == null || dtConsecutivo.Rows.Count == 0)
                {
                    return reporteLogisticaTaller;
                }
                var row = dtConsecutivo.Rows[0];
                // Written onto the caller's object before the insert, so the number stays there
                // even if the insert fails.
                reporteLogisticaTaller.consecutivo = Int32.Parse(row["consecutivo"].ToString());
            }
            parameters.Add(new MySqlParameter { ParameterName = "@consecutivo", Value = reporteLogisticaTaller.consecutivo });
            parameters.Add(new MySqlParameter { ParameterName = "@idCamion", Value = reporteLogisticaTaller.idCamion });
            parameters.Add(new MySqlParameter { ParameterName = "@lugar", Value = reporteLogisticaTaller.lugar });
            parameters.Add(new MySqlParameter { ParameterName = "@urlMaps", Value = reporteLogisticaTaller.urlMaps });            
            parameters.Add(new MySqlParameter { ParameterName = "@fallaGeneral", Value = reporteLogisticaTaller.fallaGeneral });
            parameters.Add(new MySqlParameter { ParameterName = "@posibleFalla", Value = reporteLogisticaTaller.posibleFalla });
            parameters.Add(new MySqlParameter { ParameterName = "@comentarios", Value = reporteLogisticaTaller.comentarios });
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = (int)reporteLogisticaTaller.estatus });
            parameters.Add(new MySqlParameter { ParameterName = "@idChofer", Value = reporteLogisticaTaller.idChofer });
            parameters.Add(new MySqlParameter { ParameterName = "@telefono", Value = reporteLogisticaTaller.telefono });
            // Booleans are sent as 1 or 0, matching the comparison with the text 1 used when they
            // are read back.
            parameters.Add(new MySqlParameter { ParameterName = "@cargado", Value = reporteLogisticaTaller.cargado ? 1 : 0 });
            parameters.Add(new MySqlParameter { ParameterName = "@noOrillado", Value = reporteLogisticaTaller.noOrillado? 1 : 0 });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaCreacion", Value = reporteLogisticaTaller.fechaCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioCreacion", Value = reporteLogisticaTaller.usuarioCreacion });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = reporteLogisticaTaller.fechaModificacion });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = reporteLogisticaTaller.usuarioModificacion });


            // The scalar result becomes the report id, and the object passed in is modified and
            // returned rather than copied.
            int idReporte = ExecuteScalar(new ConsultaCamion().guardarReporteLogisticaTaller().ToString(), tipoConexion);
            reporteLogisticaTaller.idReporteLogisticaTaller = idReporte;
            return reporteLogisticaTaller;
        }

        /// <summary>
        /// Reads one logistics report by id, or null when there is none. The truck's internal code
        /// comes from a column named codigoInterno here, while ordenesLogisticaTaller reads
        /// codigoInternoCamion. cargado and noOrillado are true only for the text 1.
        /// </summary>
        public ReporteLogisticaTaller obtenerReporteLogisticaTaller(int idReporteLogisticaTaller, TipoConexion tipoConexion)
        {
            ReporteLogisticaTaller reporteLogisticaTaller= null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idReporteLogisticaTaller", Value = idReporteLogisticaTaller });
            DataTable dt=ExecuteReaderParameters(new ConsultaCamion().obtenerReporteLogisticaTaller().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                reporteLogisticaTaller = new ReporteLogisticaTaller();
                var row = dt.Rows[0];
                reporteLogisticaTaller.idReporteLogisticaTaller = Convert.ToInt32(row["idReporteLogisticaTaller"].ToString());
                reporteLogisticaTaller.consecutivo = Convert.ToInt32(row["consecutivo"].ToString());
                reporteLogisticaTaller.idCamion = Convert.ToInt64(row["idCamion"].ToString());
                reporteLogisticaTaller.codigoInternoCamion = row["codigoInterno"].ToString();
                reporteLogisticaTaller.lugar = Convert.ToInt32(row["lugar"].ToString());
                reporteLogisticaTaller.urlMaps = row["urlMaps"].ToString();
                reporteLogisticaTaller.fallaGeneral = row["fallaGeneral"].ToString();
                reporteLogisticaTaller.posibleFalla = row["posibleFalla"].ToString();
                reporteLogisticaTaller.comentarios = row["comentarios"].ToString();
                reporteLogisticaTaller.estatus = (EstatusReporteLogistica)Convert.ToInt32(row["estatus"].ToString());
                reporteLogisticaTaller.idChofer = Convert.ToInt64(row["idChofer"].ToString());
                reporteLogisticaTaller.telefono = row["telefono"].ToString();
                reporteLogisticaTaller.cargado = row["cargado"].ToString().Equals("1");
                reporteLogisticaTaller.noOrillado = row["noOrillado"].ToString().Equals("1");
                reporteLogisticaTaller.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                reporteLogisticaTaller.usuarioCreacion = row["usuarioCreacion"].ToString();
                reporteLogisticaTaller.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                reporteLogisticaTaller.usuarioModificacion = row["usuarioModificacion"].ToString();
            }
            return reporteLogisticaTaller;
        }

        /// <summary>
        /// Links a logistics report to a workshop order and sets the report's status from the
        /// entity. The modification time is the current local time, not the entity's, and the
        /// method returns the affected row count.
        /// </summary>
        public int asignarOrdenTaller(long idOrdenTaller ,ReporteLogisticaTaller reporteLogisticaTaller, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idReporteLogisticaTaller", Value = reporteLogisticaTaller.idReporteLogisticaTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@estatus", Value = reporteLogisticaTaller.estatus });
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaModificacion", Value = DateTime.Now });
            parameters.Add(new MySqlParameter { ParameterName = "@usuarioModificacion", Value = reporteLogisticaTaller.usuarioModificacion });
            int resultado = ExecuteNonQuery(new ConsultaCamion().asignarOrdenTaller().ToString(), tipoConexion);
            return resultado;
        }

        /// <summary>
        /// Lists logistics reports for an order id and a yyyy-MM-dd date range, and returns null
        /// rather than an empty list when none match. lugar 0 is shown as SUCURSAL and any other
        /// value as RUTA.
        /// </summary>
        public List<ReporteLogisticaTaller> ordenesLogisticaTaller(long idOrdenTaller, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion)
        {
            List<ReporteLogisticaTaller> reportes = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter { ParameterName = "@idOrdenTaller", Value = idOrdenTaller });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaInicio", Value = fechaInicio.ToString("yyyy-MM-dd") });
            parameters.Add(new MySqlParameter { ParameterName = "@fechaFin", Value = fechaFin.ToString("yyyy-MM-dd") });
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().ordenesLogisticaTaller().ToString(), tipoConexion);
            if(dt!=null && dt.Rows.Count > 0)
            {
                reportes = new List<ReporteLogisticaTaller>();
                foreach(DataRow row in dt.Rows)
                {
                    // ordenTaller is blank when the column is empty or whitespace, and otherwise
                    // the number padded to five digits, so 42 becomes 00042; a number with more
                    // than five digits is shown in full.
                    reportes.Add(new ReporteLogisticaTaller
                    {
                        idReporteLogisticaTaller = Int32.Parse(row["idReporteLogisticaTaller"].ToString()),
                        consecutivo = Int32.Parse(row["consecutivo"].ToString()),
                        idCamion = Int64.Parse(row["idCamion"].ToString()),
                        codigoInternoCamion = row["codigoInternoCamion"].ToString(),
                        lugar = Int32.Parse(row["lugar"].ToString()),
                        lugarStr= Int32.Parse(row["lugar"].ToString())==0?"SUCURSAL":"RUTA",
                        urlMaps = row["urlMaps"].ToString(),
                        fallaGeneral = row["fallaGeneral"].ToString(),
                        posibleFalla = row["posibleFalla"].ToString(),
                        comentarios = row["comentarios"].ToString(),
                        estatus = (EstatusReporteLogistica)Int32.Parse(row["estatus"].ToString()),
                        ordenTaller = row["ordenTaller"].ToString().Trim().Length==0?"": Int32.Parse(row["ordenTaller"].ToString()).ToString("00000"),
                        fechaCreacion=Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        usuarioCreacion =row["usuarioCreacion"].ToString()
                    });
                }
            }
            return reportes;
        }
    }
}
