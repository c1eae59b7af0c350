/*
 * Reads and writes payroll data in MySQL: payroll periods, their per-employee movements, payroll
 * concept catalogs, savings plans with their detail rows, and the concepts allowed to each user.
 * Most methods follow one pattern: fill the inherited parameters list, run SQL text that is either
 * built in the constructor or produced by a ConsultaNomina query builder, then map DataTable rows
 * to entities by parsing each column's string form. New ids for payrolls, movements and savings
 * records come from a database timestamp query run just before the insert, and only on DIRECTA
 * connections. All methods share one parameters list, so each query must finish before the next
 * method refills it, and obtenerAhorro relies on this when it loads detail rows last.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Objetos;
using Common;
using Common.Reportes;

namespace DataAccess.Repositories
{
  /// <summary>
  /// Repository behind IRepositorioNomina; the base RepositorioMaestro supplies the parameters list
  /// and the ExecuteReader, ExecuteReaderParameters and ExecuteNonQuery calls that every method
  /// here uses.
  /// </summary>
  public  class RepositorioNomina : RepositorioMaestro, Contracts.IRepositorioNomina
    {
        /// <summary>Atributos globales</summary>
        private StringBuilder insert;
        /// <summary>
        /// Delete statement that needs both the movement id and the employee id to match, used by
        /// eliminarMovimiento.
        /// </summary>
        private StringBuilder eliminarMovimientoNomina;
        private StringBuilder selectConceptosNomina;
        /// <summary>
        /// Update statement for a payroll header, used by entityUpdate.
        /// </summary>
        private StringBuilder update;
        /// <summary>
        /// Query that yields a new payroll id, used by entityAdd.
        /// </summary>
        private StringBuilder selectObtenerId;
        /// <summary>
        /// Query that yields a new movement id, used by altaMovimientoNomina and procesarNomina.
        /// </summary>
        private StringBuilder selectObtenerIdMovimiento;
        /// <summary>
        /// Id query whose column alias is left open, so one text serves both savings plans and
        /// savings detail rows.
        /// </summary>
        private StringBuilder selectObtenerAhorro;
        private StringBuilder accionAgregarQuitarArea;

        /// <summary>
        /// Builds the SQL texts once per instance, taking table names from the Tablas constants so
        /// the statements and the query builders refer to the same tables.
        /// </summary>
        public RepositorioNomina()
        {
            
            // Full insert for a payroll header; the twelve columns match the twelve parameters
            // that entityAdd adds, and each name must line up with one of them.
            insert = new StringBuilder(string.Format(@"insert into {0} (idNomina, semana, fechaInicio, fechaFin, idSucursal, estatus,fechaBase, usuarioCreacion, fechaCreacion, fechaModificacion, usuarioModificacion,identificador) 
            values (@idNomina, @semana, @fechaInicio, @fechaFin, @idSucursal, @estatus,@fechaBase, @usuarioCreacion, @fechaCreacion, @fechaModificacion, @usuarioModificacion,@identificador)", Common.Objetos.Tablas.NOMINA));

            // Only estatus, idSucursal and the modification audit columns change here, so week,
            // dates, fechaBase and identificador stay as they were first inserted.
            update = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaModificacion=@fechaModificacion, " +
                "usuarioModificacion=@usuarioModificacion,idSucursal=@idSucursal where idNomina=@idNomina ", Common.Objetos.Tablas.NOMINA));

            // Builds an id from the database clock: date_format gives 20 digits (14 for date and
            // time, 6 for the fractional part) and left(...,16) keeps the date, the time and the
            // first two fractional digits, that is hundredths of a second. With a model code of 7
            // the result is 7 followed by those 16 digits, 17 digits in all, parsed as a long by
            // the caller.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idNomina ");
            // Same id scheme as the payroll query, but the column is named idMovimientoNomina so
            // callers can read it by that name.
            selectObtenerIdMovimiento = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMovimientoNomina");

            // Formatting "{0}" into the text leaves a literal {0} placeholder at the end;
            // guardaAhorro and guardarDetalleAhorro later format it again with "idAhorro" or
            // "idDetalleAhorro" so the returned column carries the name they read.
            this.selectObtenerAhorro = new StringBuilder(string.Format("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as {0}", "{0}"));

            this.accionAgregarQuitarArea = new StringBuilder(string.Format("insert into {0} (idEmpleado, idArea) values (@idEmpleado, @idArea)", Common.Objetos.Tablas.EMPLEADO_AREA));

            // Requiring the employee id as well keeps a movement id from deleting a row that
            // belongs to a different employee.
            eliminarMovimientoNomina = new StringBuilder(string.Format("delete from {0} where idMovimientoNomina=@idMovimientoNomina and idEmpleado=@idEmpleado", Common.Objetos.Tablas.NOMINA_MOVIMIENTO));
        }
        #region Funciones y Procedimientos públicos

        //MOVIMIENTOS DE NOMINA
        public long altaMovimientoNomina(MovimientoNomina movimientoNomina, TipoConexion tipoConexion)
        {
            // Returns the stored movement id on success and 0 when the id query returns nothing or
            // the insert affects no rows.
            long returnLastId = 0;
            parameters = new List<MySqlParameter>();

            // A fresh id is fetched only for new movements (id 0) on a DIRECTA connection; any
            // other connection keeps the id already on the object, which may still be 0.
            if (movimientoNomina.idMovimientoNomina == 0 && tipoConexion == TipoConexion.DIRECTA)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", movimientoNomina.CODIGO_MODELO));
                // This query reads only @CODIGO_MODELO, which is why that parameter alone is added
                // before it.
                DataTable dtId = base.ExecuteReaderParameters(selectObtenerIdMovimiento.ToString(), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                    return returnLastId;

                DataRow dr = dtId.Rows[0];

                // Writes the generated id back to the caller's object, so the caller sees it even
                // if the insert below then fails.
                movimientoNomina.idMovimientoNomina = long.Parse(dr["idMovimientoNomina"].ToString());
            }


            // Clears the id query's parameter before the insert parameters are added, so the
            // insert receives only its own values.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idMovimientoNomina", movimientoNomina.idMovimientoNomina));
            parameters.Add(new MySqlParameter("@idNomina", movimientoNomina.nomina.idNomina));
            parameters.Add(new MySqlParameter("@idEmpleado", movimientoNomina.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@codigoConcepto", movimientoNomina.codigoConcepto));
            parameters.Add(new MySqlParameter("@fechaMovimiento", movimientoNomina.fechaMovimiento));
            parameters.Add(new MySqlParameter("@monto", movimientoNomina.monto));
            parameters.Add(new MySqlParameter("@referencia", movimientoNomina.referencia));
            parameters.Add(new MySqlParameter("@periodoSemanas", movimientoNomina.periodoSemanas));
            parameters.Add(new MySqlParameter("@comentarios", movimientoNomina.comentarios));
            parameters.Add(new MySqlParameter("@codigoModelo", movimientoNomina.codigoModelo));
            parameters.Add(new MySqlParameter("@idModelo", movimientoNomina.idModelo));
            parameters.Add(new MySqlParameter("@ventanaMovimientos", movimientoNomina.ventanaMovimientos));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientoNomina.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientoNomina.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoNomina.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoNomina.usuarioModificacion));

            // Insert text comes from ConsultaNomina; every parameter name above must appear in it,
            // and the third argument passes an empty string to the base call.
            int resultado = ExecuteNonQuery(new Common.Querys.ConsultaNomina().altaMovimientoNomina().ToString(), tipoConexion, string.Empty);

            if (resultado > 0)
            {
                returnLastId = movimientoNomina.idMovimientoNomina;
            }

            return returnLastId;
        }

        /// <summary>
        /// Sends only the movement, payroll and employee ids plus the amount; returns the movement
        /// id when a row was affected, otherwise 0.
        /// </summary>
        public long modificarMovimientoNomina(MovimientoNomina movimientoNomina, TipoConexion tipoConexion)
        {
            long returnLastId = 0;
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idMovimientoNomina", movimientoNomina.idMovimientoNomina));
            parameters.Add(new MySqlParameter("@idNomina", movimientoNomina.nomina.idNomina));
            parameters.Add(new MySqlParameter("@idEmpleado", movimientoNomina.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@monto", movimientoNomina.monto));

            int resultado = ExecuteNonQuery(new Common.Querys.ConsultaNomina().modificarMovimientoNomina().ToString(), tipoConexion, string.Empty);

            if (resultado > 0)
            {
                returnLastId = movimientoNomina.idMovimientoNomina;
            }

            return returnLastId;
        }

        //NOMINA

        public long entityAdd(Nomina nomina, TipoConexion tipoConexion)
        {
            // Same flow as altaMovimientoNomina: on DIRECTA with id 0, fetch a timestamp id, write
            // it into the object, then insert; returns the id on success and 0 otherwise.
            long returnLastId = 0;
            parameters = new List<MySqlParameter>();

            if (nomina.idNomina == 0 && tipoConexion == TipoConexion.DIRECTA)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", nomina.CODIGO_MODELO));
                // If this returns no row, the method ends before any insert runs and returns 0.
                DataTable dtId = base.ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                    return returnLastId;

                DataRow dr = dtId.Rows[0];

                nomina.idNomina = long.Parse(dr["idNomina"].ToString());
            }

            // Removes @CODIGO_MODELO so the insert is given only its own values.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idNomina", nomina.idNomina));
            parameters.Add(new MySqlParameter("@semana", nomina.semana));
            parameters.Add(new MySqlParameter("@fechaInicio", nomina.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", nomina.fechaFin));
            parameters.Add(new MySqlParameter("@idSucursal", nomina.sucursal.idSucursal));
            // The status enum is stored as its integer value; the readers below cast it back with
            // (EstatusNomina).
            parameters.Add(new MySqlParameter("@estatus", ((int)nomina.estatus)));
            parameters.Add(new MySqlParameter("@fechaBase", nomina.fechaBase));
            parameters.Add(new MySqlParameter("@usuarioCreacion", nomina.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", nomina.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", nomina.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", nomina.usuarioModificacion));
            parameters.Add(new MySqlParameter("@identificador", nomina.identificador));

            int resultado = ExecuteNonQuery(insert.ToString(), tipoConexion, string.Empty);

            if (resultado > 0)
            {
                returnLastId = nomina.idNomina;
            }

            return returnLastId;
        }

        /// <summary>
        /// Listing every payroll is not offered here; it throws NotSupportedException, and
        /// listaNomina is the filtered alternative.
        /// </summary>
        public IEnumerable<Nomina> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removing a payroll by id is not offered here; it throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the fields in the prepared update statement are sent; returns the payroll id when a
        /// row changed, otherwise 0.
        /// </summary>
        public long entityUpdate(Nomina nomina, TipoConexion tipoConexion)
        {
            long returnLastId = 0;
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idNomina", nomina.idNomina));
            parameters.Add(new MySqlParameter("@idSucursal", nomina.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", ((int)nomina.estatus)));
            parameters.Add(new MySqlParameter("@fechaModificacion", nomina.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", nomina.usuarioModificacion));

            int resultado = ExecuteNonQuery(update.ToString(), tipoConexion, string.Empty);

            if (resultado > 0)
            {
                returnLastId = nomina.idNomina;
            }

            return returnLastId;
        }

        /// <summary>
        /// esCombo puts a "000" / "SELECCIONE..." placeholder at the head of the list for selection
        /// controls; quitarPercepciones and the user's concepts are handed to the query builder,
        /// which shapes the SQL from them, so no parameters are set.
        /// </summary>
        public List<ConceptoNomina> listaConceptosNomina(bool esCombo, bool quitarPercepciones, List<UsuarioConcepto> conceptos)
        {
            List<ConceptoNomina> lista = new List<ConceptoNomina>();

            // Runs through ExecuteReader with no parameter list, because the query text already
            // holds every filter value.
            DataTable dt = base.ExecuteReader(new Common.Querys.ConsultaNomina().listaConceptosNomina(quitarPercepciones, conceptos).ToString());
            if (esCombo)
                lista.Add(new ConceptoNomina { codigoConcepto = "000", descripcion = "SELECCIONE..."});

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The description is the numeric code zero-padded to three digits plus a dash:
                    // code "7" with description "Bono" becomes "007-Bono". A code that is not an
                    // integer makes int.Parse throw.
                    lista.Add(new ConceptoNomina
                    {
                        idConceptoNomina = int.Parse(dr["idConceptoNomina"].ToString()),
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        descripcion = int.Parse(dr["codigoConcepto"].ToString()).ToString("000") + "-" + dr["descripcion"].ToString(),
                        descuentoSemanal = bool.Parse(dr["descuentoSemanal"].ToString()),
                        modo = (TipoMovimientoFinanciero)int.Parse(dr["modo"].ToString()),
                        estatus = (EstatusEntidad)int.Parse(dr["estatus"].ToString())
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Returns null, not an empty list, when the employee has no movements in that payroll, so
        /// callers must check for null.
        /// </summary>
        public List<MovimientoNomina> movimientosNominaEmpleado(long idEmpleado, long idNomina, bool verPercepciones, TipoConexion tipoConexion)
        {
            List<MovimientoNomina> lista = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idNomina", idNomina));

            // verPercepciones and idEmpleado shape the SQL text, while @idEmpleado and @idNomina
            // carry the values into it.
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().movimientosNominaEmpleado(idEmpleado, verPercepciones).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                lista = new List<MovimientoNomina>();

                foreach (DataRow dr in dt.Rows)
                {
                    // ventanaMovimientos is read twice: as a bool, and as 1 or 0 in
                    // ventanaMovimientosStr for display.
                    lista.Add(new MovimientoNomina
                    {
                        idMovimientoNomina = long.Parse(dr["idMovimientoNomina"].ToString()),
                        nomina = new Nomina { idNomina = long.Parse(dr["idNomina"].ToString()) },
                        empleado = new Empleado { idEmpleado = long.Parse(dr["idEmpleado"].ToString())},
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        descripcionConcepto = dr["descripcionConcepto"].ToString(),
                        fechaMovimiento = Convert.ToDateTime(dr["fechaMovimiento"].ToString()),
                        monto = double.Parse(dr["monto"].ToString()),
                        referencia = dr["referencia"].ToString(),
                        periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                        comentarios = dr["comentarios"].ToString(),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        modo = (TipoMovimientoFinanciero)int.Parse(dr["modo"].ToString()),
                        ventanaMovimientos = Convert.ToBoolean(dr["ventanaMovimientos"].ToString()),
                        ventanaMovimientosStr = Convert.ToBoolean(dr["ventanaMovimientos"].ToString()) ?1:0
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Looks up the payroll that covers a date at a branch; returns null when none is found.
        /// </summary>
        public Nomina nominaPorFecha(DateTime fechaPeriodo, long idSucursal, TipoConexion tipoConexion)
        {
            Nomina nomina = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaPeriodo", fechaPeriodo));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            // Passes 0 as the id to the builder that nominaPorId also uses, and supplies the date
            // and branch as parameters instead of an id.
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().nominaPorFechaId(0).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // Unlike nominaPorId and listaNomina, identificador is not read here, so it keeps
                // the Nomina default.
                nomina = new Nomina
                {
                    idNomina = long.Parse(dr["idNomina"].ToString()),
                    semana = dr["semana"].ToString(),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                    estatus = (EstatusNomina)int.Parse(dr["estatus"].ToString()),
                    fechaBase = Convert.ToDateTime(dr["fechaBase"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
            }

            return nomina;
        }

        /// <summary>
        /// Returns an empty list, never null, when nothing matches, unlike most single-row readers
        /// in this class.
        /// </summary>
        public List<Nomina> listaNomina(long idSucursal, bool esDescargar, int identificador, int anio, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            parameters.Add(new MySqlParameter("@esDescargar", esDescargar));
            parameters.Add(new MySqlParameter("@identificador", identificador));
            parameters.Add(new MySqlParameter("@anio", anio));

            List<Nomina> lista = new List<Nomina>();

            // idSucursal and esDescargar also shape the SQL text, while all four values are sent
            // as parameters.
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().listaNomina(idSucursal, esDescargar).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    lista.Add(new Nomina
                    {
                        idNomina = long.Parse(dr["idNomina"].ToString()),
                        semana = dr["semana"].ToString(),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                        sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                        sucursalStr = dr["sucursalStr"].ToString(),
                        estatus = (EstatusNomina)int.Parse(dr["estatus"].ToString()),
                        fechaBase = Convert.ToDateTime(dr["fechaBase"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        identificador = int.Parse(dr["identificador"].ToString())
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Returns null when the id matches no payroll; the mapping adds identificador, which
        /// nominaPorFecha leaves unset.
        /// </summary>
        public Nomina nominaPorId(long idNomina, TipoConexion tipoConexion)
        {
            Nomina nomina = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idNomina", idNomina));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().nominaPorFechaId(idNomina).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                nomina = new Nomina
                {
                    idNomina = long.Parse(dr["idNomina"].ToString()),
                    semana = dr["semana"].ToString(),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                    estatus = (EstatusNomina)int.Parse(dr["estatus"].ToString()),
                    fechaBase = Convert.ToDateTime(dr["fechaBase"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    identificador = int.Parse(dr["identificador"].ToString())
                };
            }

            return nomina;
        }

        /// <summary>
        /// Rebuilds the generated movements of one payroll in a single batch: a delete step, then a
        /// multi-row insert with one row for each employee and concept that qualifies. The text is
        /// run only when there is at least one employee; otherwise nothing is deleted and 0 is
        /// returned.
        /// </summary>
        public long procesarNomina(Nomina nomina, TipoConexion tipoConexion)
        {
            long returnLastId = 0;

            StringBuilder queryFinal = new StringBuilder("");
            string andEmpleado = "";

            // With more than one employee, savings detail rows of this payroll that have no linked
            // movement (idMovimientoNomina 0) are cleared as well; a run for a single employee
            // leaves them alone.
            if (nomina.empleados.Count() > 1)
            {
                queryFinal.Append(string.Format("delete from {0} where idNomina={1} and idMovimientoNomina = 0; ", Tablas.DETALLE_AHORRO, nomina.idNomina));
            }

            // With exactly one employee, the movement delete below is limited to that employee by
            // appending an idEmpleado condition.
            if (nomina.empleados.Count() == 1)
            {
                long idEmpleado = nomina.empleados.First().idEmpleado;
                andEmpleado = string.Format("and idEmpleado={0}", idEmpleado);
            }

            // Only rows with ventanaMovimientos = 0 are deleted, so movements with a nonzero
            // ventanaMovimientos flag survive reprocessing.
            queryFinal.Append(string.Format("delete from {0} where idNomina={1} and ventanaMovimientos = 0 {2}; ", Tablas.NOMINA_MOVIMIENTO, nomina.idNomina, andEmpleado));
            // Starts the insert; the value tuples joined below complete it, and each tuple must
            // list fifteen values in the same column order.
            queryFinal.Append(string.Format("insert into {0} (idMovimientoNomina,idNomina,idEmpleado,codigoConcepto,fechaMovimiento,monto,referencia,periodoSemanas,comentarios,codigoModelo,idModelo,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) values ", Tablas.NOMINA_MOVIMIENTO));

            if (nomina.empleados != null && nomina.empleados.Count() > 0)
            {
                parameters = new List<MySqlParameter>();

                // A fixed model code is used for the id base here instead of one taken from the
                // payroll or the employees.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", "88"));
                // @usuarioModificacion stays in the list after the id query, because each value
                // tuple fills both user columns with it.
                parameters.Add(new MySqlParameter("@usuarioModificacion", nomina.usuarioModificacion));
                DataTable dtId = base.ExecuteReaderParameters(selectObtenerIdMovimiento.ToString(), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                    return returnLastId;

                DataRow dr = dtId.Rows[0];

                // Only one id is fetched for the whole batch; each inserted row takes the next
                // integer. Example: base B, two employees, one with procesarInfonavit, gives five
                // rows numbered B+1 to B+5, and B+5 is returned.
                long idMovimientoNomina = long.Parse(dr["idMovimientoNomina"].ToString()); //obtenemos el ultimo idMovimientoNomina del nuevo Id de de la nomina
                List<string> valoresInsertar = new List<string>();

                // Each employee is checked against these three codes, in this order, which also
                // sets the order of the ids.
                List<string> conceptos = new List<string> { "001", "002", "022" };
                //001 sueldo
                //002 ajuste
                //022 prestamo infonavit

                double montoMovimiento = 0;
                bool procesar = true;

                foreach (CatalogoEmpleado empleado in nomina.empleados)
                {
                    foreach (string codigoConcepto in conceptos)
                    {
                        montoMovimiento = 0;
                        procesar = true;

                        // Codes 001 and 002 always produce a row, even when the amount is 0; code
                        // 022 produces one only when procesarInfonavit is set.
                        if (codigoConcepto.Equals("001"))
                        {
                            montoMovimiento = empleado.sueldo;
                        }
                        else if (codigoConcepto.Equals("002"))
                        {
                            montoMovimiento = empleado.ajuste;
                        }
                        else if (codigoConcepto.Equals("022") && empleado.procesarInfonavit)
                        {
                            montoMovimiento = empleado.montoInfonavit;
                        }
                        else
                        {
                            // An unmatched code, in practice 022 without procesarInfonavit, adds
                            // no row and does not use up an id.
                            procesar = false;
                        }

                        if (procesar)
                        {
                            // Incremented before use, so the first row gets base+1 and the fetched
                            // base id itself is never inserted.
                            idMovimientoNomina++;

                            // InvariantCulture keeps a period as the decimal separator in the
                            // amount, for example 1500.5 rather than 1500,5. Referencia and
                            // comentarios are empty, periodoSemanas is UNA, and codigoModelo and
                            // idModelo are 0; the timestamps are taken from DateTime.Now each time
                            // a tuple is built.
                            valoresInsertar.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}',@usuarioModificacion,'{11}','{12}',@usuarioModificacion)",
                                    idMovimientoNomina, nomina.idNomina, empleado.idEmpleado, codigoConcepto, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    montoMovimiento, "", (int)PeriodoSemanas.UNA, "", 0, 0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                        }

                    }
                    
                }

                // The tuples are joined with commas into one VALUES list, so the deletes and the
                // insert go to the database as one command text.
                queryFinal.Append(string.Join(",", valoresInsertar));
                queryFinal.Append(";");

                // The affected-row count is not read; the method's result does not depend on it.
                ExecuteNonQuery(queryFinal.ToString(), tipoConexion);

                // The value returned is the last id handed out, that is the base id plus the
                // number of inserted rows.
                returnLastId = idMovimientoNomina;
            }

            return returnLastId;
        }

        /// <summary>
        /// Turns the payrolls of a branch and year into a generic catalog whose id is idNomina and
        /// whose text is the week label, for selection lists.
        /// </summary>
        public List<CatalogoGenerico> semanasNomina(long idSucursal, int anio, TipoConexion tipoConexion)
        {
            List<CatalogoGenerico> semanas = new List<CatalogoGenerico>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            parameters.Add(new MySqlParameter("@anio", anio));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().semanasNomina().ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    semanas.Add(new CatalogoGenerico
                    {
                        idCatalogoGenerico = long.Parse(dr["idNomina"].ToString()),
                        descripcion = dr["semana"].ToString()
                    });
                }
            }

            return semanas;
        }

        /// <summary>
        /// Returns the raw DataTable for display; an empty result is returned as null rather than
        /// as an empty table.
        /// </summary>
        public DataTable tablaMovimientosNomina(long idNomina, long idEmpleado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idNomina", idNomina));
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));

            // Only idEmpleado shapes the SQL text; both ids travel as parameters.
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().tablaMovimientosNomina(idEmpleado).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }

            return null;
        }


        public bool migrarDescargarMovimientosNomina(Nomina nomina, ModoMovimiento modoMovimiento)
        {
            bool hecho = false;

            return hecho;
        }
        #endregion

        /// <summary>
        /// Existence check: true when at least one row matches both the movement id and the
        /// employee id.
        /// </summary>
        public bool movimientosNominaPorIds(long idMovimientoNomina, long idEmpleado, TipoConexion tipoConexion)
        {
            bool encontrado = false;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idMovimientoNomina", idMovimientoNomina));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().movimientosNominaPorIds(idMovimientoNomina,idEmpleado).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                encontrado = true;
            }

            return encontrado;
        }

        public MovimientoNomina movimientosNominaPorId(long idMovimientoNomina, TipoConexion tipoConexion)
        {
            MovimientoNomina mov = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", MySqlDbType.Decimal));
            parameters.Add(new MySqlParameter("@idMovimientoNomina", idMovimientoNomina));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().movimientosNominaPorIds(idMovimientoNomina, 0).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // Unlike movimientosNominaEmpleado, this mapping skips descripcionConcepto, modo
                // and ventanaMovimientos, which keep their defaults.
                mov = new MovimientoNomina
                {
                    idMovimientoNomina = long.Parse(dr["idMovimientoNomina"].ToString()),
                    nomina = new Nomina { idNomina = long.Parse(dr["idNomina"].ToString()) },
                    empleado = new Empleado { idEmpleado = long.Parse(dr["idEmpleado"].ToString()) },
                    codigoConcepto = dr["codigoConcepto"].ToString(),
                    fechaMovimiento = Convert.ToDateTime(dr["fechaMovimiento"].ToString()),
                    monto = double.Parse(dr["monto"].ToString()),
                    referencia = dr["referencia"].ToString(),
                    periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                    comentarios = dr["comentarios"].ToString(),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
            }

            return mov;
        }

        /// <summary>
        /// Same mapping as listaConceptosNomina, but the "000" placeholder is always added, so the
        /// result is never empty.
        /// </summary>
        public List<ConceptoNomina> listaConceptosVacaciones()
        {
            List<ConceptoNomina> lista = new List<ConceptoNomina>();

            DataTable dt = base.ExecuteReader(new Common.Querys.ConsultaNomina().listaConceptosVacaciones().ToString());
            lista.Add(new ConceptoNomina { codigoConcepto = "000", descripcion = "SELECCIONE..." });

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    lista.Add(new ConceptoNomina
                    {
                        idConceptoNomina = int.Parse(dr["idConceptoNomina"].ToString()),
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        descripcion = int.Parse(dr["codigoConcepto"].ToString()).ToString("000") + "-" + dr["descripcion"].ToString(),
                        descuentoSemanal = bool.Parse(dr["descuentoSemanal"].ToString()),
                        modo = (TipoMovimientoFinanciero)int.Parse(dr["modo"].ToString()),
                        estatus = (EstatusEntidad)int.Parse(dr["estatus"].ToString())
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Returns true only when the delete removed at least one row whose movement id and
        /// employee id both match.
        /// </summary>
        public bool eliminarMovimiento(long idMovimientoNomina, long idEmpleado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoNomina", idMovimientoNomina));
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));

            int result = ExecuteNonQuery(eliminarMovimientoNomina.ToString(), tipoConexion);

            if (result > 0)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns the same instance it receives. On DIRECTA with idAhorro 0 it first writes a
        /// generated id into it; if the id query returns nothing it returns the object unchanged
        /// and inserts nothing.
        /// </summary>
        public Ahorro guardaAhorro(Ahorro ahorro, TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>();

            if (ahorro.idAhorro == 0 && tipoConexion == TipoConexion.DIRECTA)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", ahorro.CODIGO_MODELO));
                // Formats the open placeholder with "idAhorro", so the id comes back in a column
                // of that name and is read below.
                DataTable dtId = base.ExecuteReaderParameters(string.Format(selectObtenerAhorro.ToString(), "idAhorro"), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                    return ahorro;

                DataRow dr = dtId.Rows[0];

                ahorro.idAhorro = long.Parse(dr["idAhorro"].ToString());
            }
            // Removes @CODIGO_MODELO before the insert values are added.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAhorro", ahorro.idAhorro));
            parameters.Add(new MySqlParameter("@idEmpleado", ahorro.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@fechaInicio", ahorro.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaUltimoMovimiento", ahorro.fechaUltimoMovimiento));
            parameters.Add(new MySqlParameter("@montoAhorro", ahorro.montoAhorro));
            parameters.Add(new MySqlParameter("@montoAhorrado", ahorro.montoAhorrado));
            parameters.Add(new MySqlParameter("@inicioOmision", ahorro.inicioOmision));
            parameters.Add(new MySqlParameter("@finOmision", ahorro.finOmision));
            parameters.Add(new MySqlParameter("@idSucursal", ahorro.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@autoriza", ahorro.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", ahorro.comentarios));
            parameters.Add(new MySqlParameter("@estatus", (int)ahorro.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", ahorro.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", ahorro.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", ahorro.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", ahorro.usuarioModificacion));

            // The affected-row count is not passed back, so callers read the outcome from the
            // returned object's id.
            var result = ExecuteNonQuery(new Common.Querys.ConsultaNomina().guardaAhorro().ToString(), tipoConexion);

            return ahorro;

        }

        /// <summary>
        /// actualizarSoloEstatus on the object selects which update text the builder produces;
        /// every field below is always sent, and the same instance is returned.
        /// </summary>
        public Ahorro actualizarAhorro(Ahorro ahorro, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAhorro", ahorro.idAhorro));
            parameters.Add(new MySqlParameter("@montoAhorro", ahorro.montoAhorro));
            parameters.Add(new MySqlParameter("@montoAhorrado", ahorro.montoAhorrado));
            parameters.Add(new MySqlParameter("@inicioOmision", ahorro.inicioOmision));
            parameters.Add(new MySqlParameter("@finOmision", ahorro.finOmision));
            parameters.Add(new MySqlParameter("@autoriza", ahorro.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", ahorro.comentarios));
            parameters.Add(new MySqlParameter("@estatus", (int)ahorro.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", ahorro.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", ahorro.usuarioModificacion));

            var result = ExecuteNonQuery(new Common.Querys.ConsultaNomina().actualizarAhorro(ahorro.actualizarSoloEstatus).ToString(), tipoConexion);
            return ahorro;
        }

        /// <summary>
        /// Lists savings plans by employee and branch, passing 0 as the plan id to the shared
        /// builder; returns null when nothing matches.
        /// </summary>
        public List<Ahorro> buscarAhorros(long idEmpleado, long idSucursal, TipoConexion tipoConexion)
        {
            List<Ahorro> ahorros = null;

            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().buscarAhorros(idEmpleado, idSucursal,0).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                ahorros = new List<Ahorro>();

                foreach (DataRow dr in dt.Rows)
                {
                    // Plan rows also carry the employee's code, sueldo and ajuste, which fill a
                    // partial Empleado. No sucursal is set here, unlike obtenerAhorro.
                    ahorros.Add(new Ahorro
                    {
                        idAhorro = long.Parse(dr["idAhorro"].ToString()),
                        empleado = new Empleado {
                            idEmpleado = long.Parse(dr["idEmpleado"].ToString()),
                                codigo = dr["codigo"].ToString(),
                                sueldo = double.Parse(dr["sueldo"].ToString()),
                                ajuste = double.Parse(dr["ajuste"].ToString())
                        },
                        empleadoStr = dr["empleadoStr"].ToString(),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaUltimoMovimiento = Convert.ToDateTime(dr["fechaUltimoMovimiento"].ToString()),
                        montoAhorro = double.Parse(dr["montoAhorro"].ToString()),
                        montoAhorrado = double.Parse(dr["montoAhorrado"].ToString()),
                        inicioOmision = Convert.ToDateTime(dr["inicioOmision"].ToString()),
                        finOmision = Convert.ToDateTime(dr["finOmision"].ToString()),
                        estatus = (EstatusAhorro)(double.Parse(dr["estatus"].ToString())),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        autoriza = dr["autoriza"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString())
                    });
                }
            }

            return ahorros;
        }

        /// <summary>
        /// Loads one plan by id, using the same builder as buscarAhorros with employee and branch
        /// set to 0, then attaches its detail rows; returns null when not found.
        /// </summary>
        public Ahorro obtenerAhorro(long idAhorro, TipoConexion tipoConexion)
        {
            Ahorro ahorro = null;

            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAhorro", idAhorro));
            
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().buscarAhorros(0, 0, idAhorro).ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // The status column is parsed as a double and then cast to EstatusAhorro, so "2"
                // and "2.0" both give status 2.
                ahorro =new Ahorro
                    {
                        idAhorro = long.Parse(dr["idAhorro"].ToString()),
                        empleado = new Empleado
                        {
                            idEmpleado = long.Parse(dr["idEmpleado"].ToString()),
                            codigo = dr["codigo"].ToString(),
                            sueldo = double.Parse(dr["sueldo"].ToString()),
                            ajuste = double.Parse(dr["ajuste"].ToString())
                        },
                        empleadoStr = dr["empleadoStr"].ToString(),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaUltimoMovimiento = Convert.ToDateTime(dr["fechaUltimoMovimiento"].ToString()),
                        montoAhorro = double.Parse(dr["montoAhorro"].ToString()),
                        montoAhorrado = double.Parse(dr["montoAhorrado"].ToString()),
                        inicioOmision = Convert.ToDateTime(dr["inicioOmision"].ToString()),
                        finOmision = Convert.ToDateTime(dr["finOmision"].ToString()),
                        sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                        autoriza = dr["autoriza"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        estatus = (EstatusAhorro)(double.Parse(dr["estatus"].ToString())),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString())
                    };
                // The employee shares the plan's Sucursal instance rather than a copy, so a change
                // to one shows in the other.
                ahorro.empleado.sucursal = ahorro.sucursal;
                // This must come after the row has been mapped, because obtenerDetallesAhorro
                // clears and refills the shared parameters list.
                ahorro.detalles = obtenerDetallesAhorro(ahorro.idAhorro, tipoConexion);

            }

            return ahorro;
        }

        /// <summary>
        /// Returns every detail row of a plan, or an empty list; it clears and reuses the inherited
        /// parameters list instead of creating a new one.
        /// </summary>
        public List<DetalleAhorro> obtenerDetallesAhorro(long idAhorro, TipoConexion tipoConexion)
        {
            List<DetalleAhorro> detalles = new List<DetalleAhorro>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAhorro", idAhorro));
            // @idNomina is declared by type only with no value, and obtenerDetalleAhorro(false)
            // selects the query form that does not narrow by payroll.
            parameters.Add(new MySqlParameter("@idNomina", MySqlDbType.Decimal));
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().obtenerDetalleAhorro(false).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    detalles.Add(new DetalleAhorro
                    {
                        idDetalleAhorro = long.Parse(dr["idDetalleAhorro"].ToString()),
                        idAhorro = long.Parse(dr["idAhorro"].ToString()),
                        montoInicial = double.Parse(dr["montoInicial"].ToString()),
                        montoAhorro = double.Parse(dr["montoAhorro"].ToString()),
                        montoFinal = double.Parse(dr["montoFinal"].ToString()),
                        nomina = new Nomina { idNomina = long.Parse(dr["idNomina"].ToString()) },
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        comentarios = dr["comentarios"].ToString()
                    });
                }
            }

            return detalles;
        }

        /// <summary>
        /// Same id and insert flow as guardaAhorro, with the "idDetalleAhorro" alias; returns the
        /// same instance, carrying a generated id when one was made.
        /// </summary>
        public DetalleAhorro guardarDetalleAhorro(DetalleAhorro detalleAhorro, TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>();

            if (detalleAhorro.idDetalleAhorro == 0 && tipoConexion == TipoConexion.DIRECTA)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", detalleAhorro.CODIGO_MODELO));
                DataTable dtId = base.ExecuteReaderParameters(string.Format(selectObtenerAhorro.ToString(), "idDetalleAhorro"), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                    return detalleAhorro;

                DataRow dr = dtId.Rows[0];

                detalleAhorro.idDetalleAhorro = long.Parse(dr["idDetalleAhorro"].ToString());
            }
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDetalleAhorro", detalleAhorro.idDetalleAhorro));
            parameters.Add(new MySqlParameter("@idAhorro", detalleAhorro.idAhorro));
            parameters.Add(new MySqlParameter("@montoInicial", detalleAhorro.montoInicial));
            parameters.Add(new MySqlParameter("@montoAhorro", detalleAhorro.montoAhorro));
            parameters.Add(new MySqlParameter("@montoFinal", detalleAhorro.montoFinal));
            parameters.Add(new MySqlParameter("@idNomina", detalleAhorro.nomina.idNomina));
            parameters.Add(new MySqlParameter("@usuarioCreacion", detalleAhorro.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", detalleAhorro.fechaCreacion));
            parameters.Add(new MySqlParameter("@comentarios", detalleAhorro.comentarios));
            // A detail saved with idMovimientoNomina 0 is one that procesarNomina deletes when it
            // reprocesses a payroll for more than one employee.
            parameters.Add(new MySqlParameter("@idMovimientoNomina", detalleAhorro.idMovimientoNomina));

            var result = ExecuteNonQuery(new Common.Querys.ConsultaNomina().guardarDetalleAhorro().ToString(), tipoConexion);

            return detalleAhorro;

        }

        /// <summary>
        /// Fills the given instance in place from the row matching its idAhorro and payroll id;
        /// when no row exists, the object comes back unchanged, including its idDetalleAhorro.
        /// </summary>
        public DetalleAhorro obtenerDetalleAhorro(DetalleAhorro detalleAhorro, TipoConexion tipoConexion)
        {
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAhorro", detalleAhorro.idAhorro));
            parameters.Add(new MySqlParameter("@idNomina", detalleAhorro.nomina.idNomina));
            // obtenerDetalleAhorro(true) selects the query form that narrows by payroll as well as
            // by plan.
            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().obtenerDetalleAhorro(true).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                detalleAhorro.idDetalleAhorro = long.Parse(dr["idDetalleAhorro"].ToString());
                detalleAhorro.idAhorro = long.Parse(dr["idAhorro"].ToString());
                detalleAhorro.montoInicial = double.Parse(dr["montoInicial"].ToString());
                detalleAhorro.montoAhorro = double.Parse(dr["montoAhorro"].ToString());
                detalleAhorro.montoFinal = double.Parse(dr["montoFinal"].ToString());
                detalleAhorro.nomina = new Nomina { idNomina = long.Parse(dr["idNomina"].ToString()) };
                detalleAhorro.usuarioCreacion = dr["usuarioCreacion"].ToString();
                detalleAhorro.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                detalleAhorro.comentarios = dr["comentarios"].ToString();
            }

            return detalleAhorro;
        }

        /// <summary>
        /// Returns how many rows the query yields for the payroll, 0 when none; the count itself is
        /// the result, no columns are read.
        /// </summary>
        public int validarEmpledosInactivosEnMovimientos(long idNomina, TipoConexion tipoConexion)
        {
            int resultado = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idNomina", idNomina));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().validarEmpledosInactivosEnMovimientos().ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                resultado = dt.Rows.Count;
            }

            return resultado;
        }

        /// <summary>
        /// Lists the concepts tied to a user, always over a DIRECTA connection; returns null when
        /// the user has none.
        /// </summary>
        public List<UsuarioConcepto> conceptosUsuario(string usuario)
        {
            List<UsuarioConcepto> lista = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario", usuario));

            DataTable dt = base.ExecuteReaderParameters(new Common.Querys.ConsultaNomina().conceptosUsuario().ToString(), TipoConexion.DIRECTA);

            if (dt != null && dt.Rows.Count > 0)
            {
                lista = new List<UsuarioConcepto>();

                foreach (DataRow dr in dt.Rows)
                {
                    // codigoConcepto is stored wrapped in single quotes, so "7" becomes "'7'", and
                    // the quotes stay part of the value; a list of this type is what
                    // listaConceptosNomina hands to its query builder.
                    lista.Add(new UsuarioConcepto
                    {
                        id = int.Parse(dr["id"].ToString()),
                        usuario = dr["usuario"].ToString(),
                        codigoConcepto = string.Format("'{0}'", dr["codigoConcepto"])
                    });
                }
            }

            return lista;
        }
    }

    
}
