/*
 * Stores and reads consumption records in MySQL, together with their per-period movement rows and,
 * for some concept codes, their product lines, passing a TipoConexion value to every query helper
 * to pick the database. Most methods refill the inherited parameters list and then hand SQL text
 * to the base class helpers, so the @names in that text must match what was added just before the
 * call. Each method replaces that list, except the product save, which appends to whatever list
 * the previous call left. Saving a consumption runs its own insert or update first, and only on
 * success rewrites the movements and then the products. Reads build entities by parsing each
 * DataRow column as text, and the single-record reads also attach movements and products.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataAccess.Contracts;
using Common.Manager;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using Common.Utils;
using Common.Resources;

namespace DataAccess.Repositories
{
    /// <summary>
    /// SQL templates are built once in the constructor and reused. Some of them keep a literal {0}
    /// slot that later string.Format calls fill with an extra clause or with nothing.
    /// </summary>
    public class RepositorioConsumo : RepositorioMaestro, IRepositorioConsumo
    {
        /// <summary>
        /// Movement select for one consumption. The constructor leaves a {0} right after the
        /// idConsumo filter for an optional date condition.
        /// </summary>
        private StringBuilder selectMovimientos;
	    /// <summary>
	    /// Fixed select for a single movement, filtered by both the consumption key and the
	    /// movement key.
	    /// </summary>
	    private StringBuilder selectMovimientosPorids;
        /// <summary>
        /// Changes only the status and the modification audit columns of one movement, matched on
        /// both keys.
        /// </summary>
        private StringBuilder updateMovimientoConsumo;
        /// <summary>
        /// Produces new identifiers from the database clock. Its {0} slot takes an optional leading
        /// column.
        /// </summary>
        private StringBuilder selectObtenerId;
        /// <summary>
        /// Sets the remaining amount and current period of a consumption. Its {0} slot takes an
        /// optional extra SET assignment.
        /// </summary>
        private StringBuilder updateMontoConsumo;
        /// <summary>
        /// Rebuilt on every call of guardarMovimientos, and holds the statement that call is about
        /// to run.
        /// </summary>
        private StringBuilder statementMovimientos;
        /// <summary>
        /// Rebuilt on every call of guardarProductosConsumo, starting with a delete of the
        /// consumption's existing product lines.
        /// </summary>
        private StringBuilder insertProductoConsumo;
        /// <summary>
        /// Rebuilt on every call of terminarConsumos, ending in the IN list of ids.
        /// </summary>
        private StringBuilder updateTerminados;

        public RepositorioConsumo()
        {
            // The second format argument is the literal "{0}". After this call the text ends in
            // idConsumo=@idConsumo{0}, so obtenerMovimientosPorIdConsumo can append a date filter
            // or nothing.
            selectMovimientos = new StringBuilder(string.Format("select idMovimientoConsumo,idConsumo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion " +
                "from {0} where idConsumo=@idConsumo{1}", Tablas.CONSUMO_MOVIMIENTOS,"{0}"));

            selectMovimientosPorids = new StringBuilder(string.Format("select idMovimientoConsumo,idConsumo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion " +
                "from {0} where idConsumo=@idConsumo and idMovimientoConsumo=@idMovimientoConsumo", Tablas.CONSUMO_MOVIMIENTOS));

            updateMovimientoConsumo = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idMovimientoConsumo=@idMovimientoConsumo and idConsumo=@idConsumo", Tablas.CONSUMO_MOVIMIENTOS));

            // Both ids are a model code followed by the first 16 characters of a %Y%m%d%H%i%s%f
            // timestamp. That is 14 digits down to the second plus the first two fractional
            // digits, so a clock reading of 10:15:30.123 ends the value in 10153012. Two lookups
            // with the same code within the same hundredth of a second return the same value.
            selectObtenerId = new StringBuilder(string.Format("select {0}CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idConsumo, CONCAT(@CODIGO_MODELO_MOVIMIENTO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMovimientoConsumo", "{0}"));
            // Same trick as above: " {0}" lands just before the WHERE, so procesarMovimiento can
            // add ",estatus=@estatusConsumo" or an empty string.
            updateMontoConsumo = new StringBuilder(string.Format("update {0} set montoRestante=@montoRestante, periodoActual=@periodoActual, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion{1} where idConsumo=@idConsumo" ,Tablas.CONSUMO," {0}"));
        }

        /// <summary>
        /// Inserts a consumption and returns its id. Returns 0 when the id lookup yields no row or
        /// the insert affects no rows.
        /// </summary>
        public long entityAdd(Consumo consumo, TipoConexion tipoConexion)
        {
            long idGenerado = 0;

            parameters = new List<MySqlParameter>();

            // Only a remote connection with no id yet asks the database for new identifiers. Any
            // other connection inserts with the id and consecutivo already on the object.
            if (consumo.idConsumo == 0 && tipoConexion == TipoConexion.remoto)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", consumo.CODIGO_MODELO));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", new MovimientoConsumo().CODIGO_MODELO));
                parameters.Add(new MySqlParameter("@idSucursal", consumo.sucursal.idSucursal));

                // The slot adds a consecutivo column taken from obtenerSecuencia for the
                // consumption's branch. One round trip therefore returns both the consumption id
                // and its consecutive number.
                var dt = ExecuteReaderParameters(string.Format(this.selectObtenerId.ToString(), "obtenerSecuencia('28',@idSucursal) as consecutivo,"), tipoConexion);
                // Without a row there is no id, so nothing is inserted and 0 is returned.
                if (dt == null || dt.Rows.Count == 0)
                    return idGenerado;

                DataRow dr = dt.Rows[0];
                // The id column is a model code joined to digits, so long.Parse succeeds only
                // while that code is numeric. The values are written back onto the object, and the
                // later movement and product saves read them from there.
                consumo.idConsumo = long.Parse(dr["idConsumo"].ToString());
                consumo.consecutivo = int.Parse(dr["consecutivo"].ToString());
            }

            // Clear drops the lookup parameters, so the insert sees only the names bound below.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idConsumo", consumo.idConsumo));
            parameters.Add(new MySqlParameter("@consecutivo", consumo.consecutivo));
            parameters.Add(new MySqlParameter("@idEmpleado", consumo.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@codigoConcepto", consumo.codigoConcepto));
            parameters.Add(new MySqlParameter("@fechaConsumo", consumo.fechaConsumo));
            parameters.Add(new MySqlParameter("@fechaInicio", consumo.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", consumo.fechaFin));
            parameters.Add(new MySqlParameter("@monto", consumo.monto));
            parameters.Add(new MySqlParameter("@montoDescuento", consumo.montoDescuento));
            parameters.Add(new MySqlParameter("@montoRestante", consumo.montoRestante));
            parameters.Add(new MySqlParameter("@tipoDescuento", consumo.tipoDescuento));
            parameters.Add(new MySqlParameter("@periodoSemanas", consumo.periodoSemanas));
            parameters.Add(new MySqlParameter("@periodoActual", consumo.periodoActual));
            parameters.Add(new MySqlParameter("@idSucursal", consumo.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@autoriza", consumo.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", consumo.comentarios));
            parameters.Add(new MySqlParameter("@estatus", consumo.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", consumo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", consumo.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", consumo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", consumo.usuarioModificacion));
            parameters.Add(new MySqlParameter("@idEntidad", consumo.idEntidad));
            // A null cut user is stored as an empty string, and the caller's object is changed as
            // well.
            if (consumo.usuarioCorte == null)
                consumo.usuarioCorte = "";
            parameters.Add(new MySqlParameter("@usuarioCorte", consumo.usuarioCorte));

            // The insert text comes from ConsultaConsumo.insertar and relies on every name bound
            // above.
            var resultado = ExecuteNonQuery(new ConsultaConsumo().insertar().ToString(), tipoConexion, "");
            if (resultado > 0)
            {
                // Movements and products are written only after the header row exists. Their
                // results do not affect the returned id.
                this.guardarMovimientos(consumo, tipoConexion);
                // Only these three concept codes carry product lines. guardarProductosConsumo
                // checks the same codes again.
                if (consumo.codigoConcepto.Equals("008") || consumo.codigoConcepto.Equals("014") || consumo.codigoConcepto.Equals("026"))
                {
                    this.guardarProductosConsumo(consumo, tipoConexion);
                }

                idGenerado = consumo.idConsumo;
            }

            return idGenerado;
        }

        /// <summary>
        /// Replaces all product lines of a consumption with consumo.productos, using one batch that
        /// holds a delete and a multi-row insert. When the code is not one of the three, or the
        /// list is null or empty, nothing runs and existing lines are kept.
        /// </summary>
        public void guardarProductosConsumo(Consumo consumo, TipoConexion tipoConexion)
        {
            // idConsumo is a long and is written into the text directly, not bound as a parameter.
            this.insertProductoConsumo = new StringBuilder(string.Format("delete from {0} where idConsumo={1}; insert into {0} (idConsumo,idProducto,cantidad,precio,importe,codigoConcepto) values ",Tablas.CONSUMO_PRODUCTOS, consumo.idConsumo));
            if ((consumo.codigoConcepto.Equals("008") || consumo.codigoConcepto.Equals("014")|| consumo.codigoConcepto.Equals("026")) &&  consumo.productos != null && consumo.productos.Count() > 0)
            {
                // The list is not reset here. When this runs after guardarMovimientos, the
                // movement parameters stay in the list next to the product ones, so product
                // parameter names must not clash with them.
                if (parameters == null)
                    parameters = new List<MySqlParameter>();
                List<string> valoresInsertProducto = new List<string>();
                int indice = 0;
                foreach (ProductoConsumo producto in consumo.productos)
                {
                    // Only the concept code is passed as a parameter. Each row gets its own name
                    // by index, and a null code becomes an empty string.
                    parameters.Add(new MySqlParameter("@codigoConceptoProducto" + indice, producto.codigoConcepto ?? ""));
                    // Numbers are formatted with the invariant culture so decimals use a dot. For
                    // example, idProducto 5, cantidad 2, precio 10.5 and importe 21 at index 0
                    // give (idConsumo,5,2,10.5,21,@codigoConceptoProducto0).
                    valoresInsertProducto.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},@codigoConceptoProducto{5})", consumo.idConsumo, producto.idProducto, producto.cantidad, producto.precio, producto.importe, indice));
                    indice++;
                }
                // Rows are joined with commas into a single VALUES list, and a semicolon closes
                // the batch.
                this.insertProductoConsumo.Append(string.Join(",", valoresInsertProducto));
                this.insertProductoConsumo.Append(";");

                // The affected-row count is not checked, and this method returns nothing.
                ExecuteNonQuery(this.insertProductoConsumo.ToString(), tipoConexion, "");
            }
        }

        /// <summary>
        /// Rewrites or cancels the movements of a consumption depending on its status. Returns true
        /// when the statement it ran affected at least one row. Any other status leaves the
        /// statement empty, so nothing runs and false is returned.
        /// </summary>
        public bool guardarMovimientos(Consumo consumo, TipoConexion tipoConexion)
        {
            // Starts empty, so a branch that builds nothing is detected by the length check
            // further down.
            this.statementMovimientos = new StringBuilder("");
            bool existo = false;
            //atraves de tipoConexion se define a donde se guarda
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idConsumo", consumo.idConsumo));

            // Concepts listed in Listas.conceptosAprobados are written once the consumption is
            // approved, and all others once it is received. Any other pairing of status and
            // concept falls through to the cancel check.
            if ((consumo.estatus == EstatusPrestamo.recibido && !Listas.conceptosAprobados().Contains(consumo.codigoConcepto)) ||
                (consumo.estatus == EstatusPrestamo.aprobado && Listas.conceptosAprobados().Contains(consumo.codigoConcepto)))
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", consumo.CODIGO_MODELO));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", new MovimientoConsumo().CODIGO_MODELO));

                // An empty slot means no consecutivo column is added. Only idMovimientoConsumo is
                // read from the row.
                var dt = ExecuteReaderParameters(string.Format(this.selectObtenerId.ToString(), ""), tipoConexion);
                // Without an id row the method stops here and returns false without touching
                // movements.
                if (dt == null || dt.Rows.Count == 0)
                    return existo;
                DataRow dr = dt.Rows[0];
                // This value is the first id. Each row below takes the next one by post-increment,
                // so three movements get base, base+1 and base+2.
                long idMovimientoConsumo = long.Parse(dr["idMovimientoConsumo"].ToString());

                // With no movements the statement stays empty, so neither the delete nor an insert
                // runs and old movements remain.
                if (consumo.movimientos != null && consumo.movimientos.Count() > 0)
                {
                    // Rows with status 2 or 3 survive the delete. The new list is added alongside
                    // those kept rows.
                    this.statementMovimientos = new StringBuilder(string.Format("delete from {0} where idConsumo={1} and estatus not in (2,3); insert into {0} (idMovimientoConsumo,idConsumo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) values ",Tablas.CONSUMO_MOVIMIENTOS, consumo.idConsumo));

                    List<string> valoresInsertMovimiento = new List<string>();
                    int indice = 0;
                    foreach (MovimientoConsumo movimiento in consumo.movimientos)
                    {
                        // Free-text columns go through indexed parameters, with null becoming an
                        // empty string. Numeric and date columns are written inline.
                        parameters.Add(new MySqlParameter("@descripcion" + indice, movimiento.descripcion ?? ""));
                        parameters.Add(new MySqlParameter("@usuarioCreacion" + indice, movimiento.usuarioCreacion ?? ""));
                        parameters.Add(new MySqlParameter("@usuarioModificacion" + indice, movimiento.usuarioModificacion ?? ""));
                        // Amounts are rounded to two decimals and written with the invariant
                        // culture, so 33.336 becomes '33.34'. Enum values are written as their
                        // integer and dates as yyyy-MM-dd HH:mm:ss.
                        valoresInsertMovimiento.Add("('" + idMovimientoConsumo++ + "','"
                            + consumo.idConsumo + "','"
                            + Math.Round(movimiento.montoInicial, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "','"
                            + Math.Round(movimiento.montoCobrar, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "','"
                            + Math.Round(movimiento.montoFinal, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "','"
                            + (int)movimiento.periodoInicial + "','"
                            + (int)movimiento.periodoFinal + "','"
                            + movimiento.fechaInicial.ToString("yyyy-MM-dd HH:mm:ss") + "','"
                            + movimiento.fechaFinal.ToString("yyyy-MM-dd HH:mm:ss") + "',"
                            + "@descripcion" + indice + ",'"
                            + (int)movimiento.estatus + "',"
                            + "@usuarioCreacion" + indice + ",'"
                            + movimiento.fechaCreacion.ToString("yyyy-MM-dd HH:mm:ss") + "','"
                            + movimiento.fechaModificacion.ToString("yyyy-MM-dd HH:mm:ss") + "',"
                            + "@usuarioModificacion" + indice + ")");
                        indice++;
                    }
                    this.statementMovimientos.Append(string.Join(",", valoresInsertMovimiento));
                    this.statementMovimientos.Append(";");
                }
            }
            else if (consumo.estatus == EstatusPrestamo.cancelado) {
                // A cancelled consumption keeps its movement rows. Only movements with status 0 or
                // 1 switch to the cancelled movement status, and rows in other states stay as they
                // are.
                this.statementMovimientos = new StringBuilder(string.Format("update {0} set estatus={1} where idConsumo=@idConsumo and estatus in (0,1) ", Tablas.CONSUMO_MOVIMIENTOS,(int)EstatusMovimientoPrestamoAhorro.cancelado));
            }

            // Skips execution when no branch produced a statement.
            if (this.statementMovimientos != null &&  this.statementMovimientos.ToString().Trim().Length > 0)
            {
                var resultado = ExecuteNonQuery(this.statementMovimientos.ToString(), tipoConexion, "");
                // The result reflects rows affected by the whole batch.
                existo = resultado > 0;
            }
            return existo;
        }

        /// <summary>
        /// Listing without filters is not supported here and throws; listadoConsumos covers
        /// filtered listing.
        /// </summary>
        public IEnumerable<Consumo> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException; this repository does not remove a consumption by id.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Consumo consumo, TipoConexion tipoConexion)
        {
            long idConsumo = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConsumo", consumo.idConsumo));
            parameters.Add(new MySqlParameter("@idEmpleado", consumo.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@fechaConsumo", consumo.fechaConsumo));
            parameters.Add(new MySqlParameter("@fechaInicio", consumo.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", consumo.fechaFin));
            parameters.Add(new MySqlParameter("@monto", consumo.monto));
            parameters.Add(new MySqlParameter("@montoDescuento", consumo.montoDescuento));
            parameters.Add(new MySqlParameter("@tipoDescuento", consumo.tipoDescuento));
            parameters.Add(new MySqlParameter("@periodoSemanas", consumo.periodoSemanas));
            parameters.Add(new MySqlParameter("@autoriza", consumo.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", consumo.comentarios));
            parameters.Add(new MySqlParameter("@estatus", consumo.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", consumo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", consumo.usuarioModificacion));

            var resultado = ExecuteNonQuery(new ConsultaConsumo().update(consumo.estatus,consumo.soloActualizarEstatus).ToString(), tipoConexion, "");
            if (resultado > 0)
            {
                // As in entityAdd, movements and products follow only a successful update.
                // guardarMovimientos acts on the new status, so an update to cancelled also
                // cancels the open movements.
                this.guardarMovimientos(consumo, tipoConexion);
                if (consumo.codigoConcepto.Equals("008") || consumo.codigoConcepto.Equals("014") || consumo.codigoConcepto.Equals("026"))
                {
                    this.guardarProductosConsumo(consumo, tipoConexion);
                }
                idConsumo = consumo.idConsumo;
            }
            return idConsumo;
        }

        /// <summary>
        /// Lists consumptions for an employee and branch, with further filtering built by
        /// ConsultaConsumo from the other arguments. Returns an empty list, never null, when
        /// nothing matches.
        /// </summary>
        public List<Consumo> listadoConsumos(long idEmpleado,long idSucursal, Nomina nomina, bool mostrarTerminados, List<UsuarioConcepto> conceptos, TipoConexion tipoConexion)
        {
            bool minimizarInformacion = false;
            List<Consumo> consumos = new List<Consumo>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            // A payroll supplies @fechaInicio as a plain yyyy-MM-dd date. Without a payroll that
            // parameter is not bound.
            if (nomina != null) {
                parameters.Add(new MySqlParameter("@fechaInicio",nomina.fechaInicio.ToString("yyyy-MM-dd")));
                // A closed payroll asks the query for reduced information.
                minimizarInformacion = nomina.estatus == EstatusNomina.cerrada;
            }
            // Row fields are parsed from text, so a NULL in any numeric or date column makes the
            // parse throw.
            DataTable dt = ExecuteReaderParameters(new ConsultaConsumo().listadoConsumos(0, idEmpleado, idSucursal, 0, minimizarInformacion,mostrarTerminados,conceptos).ToString(), tipoConexion);
            Consumo consumo = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    consumo = new Consumo()
                    {
                        idConsumo = long.Parse(dr["idConsumo"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        empleado = new Empleado()
                        {
                            idEmpleado = long.Parse(dr["idEmpleado"].ToString())
                        },
                        empleadoStr = dr["empleadoStr"].ToString(),
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        conceptoStr = dr["conceptoStr"].ToString(),
                        fechaConsumo = Convert.ToDateTime(dr["fechaConsumo"].ToString()),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                        monto = double.Parse(dr["monto"].ToString()),
                        montoDescuento = double.Parse(dr["montoDescuento"].ToString()),
                        montoRestante = double.Parse(dr["montoRestante"].ToString()),
                        tipoDescuento = (TipoDescuentoPrestamo)int.Parse(dr["tipoDescuento"].ToString()),
                        periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                        periodoActual = (PeriodoSemanas)int.Parse(dr["periodoActual"].ToString()),
                        sucursal = new Sucursal()
                        {
                            idSucursal = long.Parse(dr["idSucursal"].ToString()),
                            abreviatura = dr["abreviatura"].ToString()
                        },
                        autoriza = dr["autoriza"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        estatus = (EstatusPrestamo)int.Parse(dr["estatus"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        idEntidad = long.Parse(dr["idEntidad"].ToString()),
                        usuarioCorte = dr["usuarioCorte"].ToString()
                    };
                    // Movements are loaded only when no specific employee was requested. With a
                    // payroll they are limited to those whose date range contains its start date.
                    if (idEmpleado == 0)
                    {
                        // This call replaces the parameters list, which is harmless because the
                        // table has already been read into dt.
                        consumo.movimientos = this.obtenerMovimientosPorIdConsumo(long.Parse(dr["idConsumo"].ToString()),consumo.codigoConcepto,nomina, tipoConexion);
                    }

                    consumos.Add(consumo);
                }
            }

            return consumos;
        }

        /// <summary>
        /// Loads one consumption with all its movements and, for concept codes 008, 014 and 026,
        /// its products. Returns null when no row matches. Unlike listadoConsumos it also reads the
        /// employee codigo column.
        /// </summary>
        public Consumo consumoPorId(long idConsumo, TipoConexion tipoConexion)
        {
            Consumo consumo = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConsumo", idConsumo));
            // Only @idConsumo is bound; the remaining arguments go to ConsultaConsumo as
            // constants.
            DataTable dt = ExecuteReaderParameters(new ConsultaConsumo().listadoConsumos(idConsumo, 1, 0,0, false, false, null).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                consumo = new Consumo()
                {
                    idConsumo = long.Parse(dr["idConsumo"].ToString()),
                    consecutivo = int.Parse(dr["consecutivo"].ToString()),
                    empleado = new Empleado()
                    {
                        idEmpleado = long.Parse(dr["idEmpleado"].ToString()),
                        codigo = dr["codigo"].ToString()
                    },
                    empleadoStr = dr["empleadoStr"].ToString(),
                    codigoConcepto = dr["codigoConcepto"].ToString(),
                    conceptoStr = dr["conceptoStr"].ToString(),
                    fechaConsumo = Convert.ToDateTime(dr["fechaConsumo"].ToString()),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    monto = double.Parse(dr["monto"].ToString()),
                    montoDescuento = double.Parse(dr["montoDescuento"].ToString()),
                    montoRestante = double.Parse(dr["montoRestante"].ToString()),
                    tipoDescuento = (TipoDescuentoPrestamo)int.Parse(dr["tipoDescuento"].ToString()),
                    periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                    periodoActual = (PeriodoSemanas)int.Parse(dr["periodoActual"].ToString()),
                    sucursal = new Sucursal()
                    {
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        abreviatura = dr["abreviatura"].ToString()
                    },
                    autoriza = dr["autoriza"].ToString(),
                    comentarios = dr["comentarios"].ToString(),
                    estatus = (EstatusPrestamo)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    idEntidad = long.Parse(dr["idEntidad"].ToString()),
                    usuarioCorte = dr["usuarioCorte"].ToString()
                };
                // A null payroll means no date filter, so every movement is returned, or null when
                // there are none.
                consumo.movimientos = this.obtenerMovimientosPorIdConsumo(idConsumo,consumo.codigoConcepto,null, tipoConexion);
                // For other concept codes productos is left as the object had it.
                if (consumo.codigoConcepto.Equals("008") || consumo.codigoConcepto.Equals("014") || consumo.codigoConcepto.Equals("026")) {
                    consumo.productos = this.productosConsumo(idConsumo, consumo.codigoConcepto, tipoConexion);
                }
                
            }
            return consumo;
        }

        /// <summary>
        /// Reads the product lines of a consumption, using the query ConsultaConsumo builds for the
        /// given concept code.
        /// </summary>
        public List<ProductoConsumo> productosConsumo(long idConsumo, string codigoConcepto, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConsumo", idConsumo));

            // Stays null rather than empty when there are no rows, so callers must check for null
            // before iterating.
            List<ProductoConsumo> productos = null;
            DataTable dt = ExecuteReaderParameters(new ConsultaConsumo().productosConsumo(codigoConcepto).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                productos = new List<ProductoConsumo>();
                foreach (DataRow dr in dt.Rows)
                {
                    productos.Add(new ProductoConsumo()
                    {
                        idProductoConsumo = int.Parse(dr["idProductoConsumo"].ToString()),
                        idConsumo = long.Parse(dr["idConsumo"].ToString()),
                        idProducto = long.Parse(dr["idProducto"].ToString()),
                        cantidad = double.Parse(dr["cantidad"].ToString()),
                        precio = double.Parse(dr["precio"].ToString()),
                        importe = double.Parse(dr["importe"].ToString()),
                        codigoInterno = dr["codigoInterno"].ToString(),
                        descripcion = dr["descripcion"].ToString(),
                        productoReferencia = long.Parse(dr["productoReferencia"].ToString()),
                        cantidadVenta = double.Parse(dr["cantidadVenta"].ToString()),
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        codigoProducto = dr["codigoProducto"].ToString()
                    });
                }
            }
            return productos;
        }

        /// <summary>
        /// Reads the movements of a consumption, optionally only those active on a payroll's start
        /// date. Returns null when there are none.
        /// </summary>
        private List<MovimientoConsumo> obtenerMovimientosPorIdConsumo(long idConsumo,string codigoConcepto, Nomina nomina, TipoConexion tipoConexion)
        {
            string whereFecha = "";
            List<MovimientoConsumo> movimientos = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConsumo", idConsumo));
            if (nomina != null) {
                parameters.Add(new MySqlParameter("@fechaInicio", nomina.fechaInicio.ToString("yyyy-MM-dd")));
                // The comparison uses day-only strings, so times are ignored. A payroll that
                // starts on a movement's last day still matches that movement.
                whereFecha = " and DATE_FORMAT(@fechaInicio,'%Y-%m-%d') between DATE_FORMAT(fechaInicial,'%Y-%m-%d') and DATE_FORMAT(fechaFinal,'%Y-%m-%d')";
            }
            // The filter fills the {0} slot the constructor kept; an empty filter adds nothing to
            // the WHERE.
            DataTable dt = ExecuteReaderParameters(string.Format(this.selectMovimientos.ToString(),whereFecha), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The movement select has no concept code column, so each movement takes the
                // codigoConcepto passed by the caller.
                movimientos = new List<MovimientoConsumo>();
                foreach (DataRow dr in dt.Rows)
                    movimientos.Add(new MovimientoConsumo()
                    {
                        idMovimientoConsumo = long.Parse(dr["idMovimientoConsumo"].ToString()),
                        idConsumo = long.Parse(dr["idConsumo"].ToString()),
                        codigoConcepto = codigoConcepto,
                        montoInicial = double.Parse(dr["montoInicial"].ToString()),
                        montoCobrar = double.Parse(dr["montoCobrar"].ToString()),
                        montoFinal = double.Parse(dr["montoFinal"].ToString()),
                        periodoInicial = (PeriodoSemanas)int.Parse(dr["periodoInicial"].ToString()),
                        periodoFinal = (PeriodoSemanas)int.Parse(dr["periodoFinal"].ToString()),
                        fechaInicial = Convert.ToDateTime(dr["fechaInicial"].ToString()),
                        fechaFinal = Convert.ToDateTime(dr["fechaFinal"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        estatus = (EstatusMovimientoPrestamoAhorro)int.Parse(dr["estatus"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString()
                    });
            }
            return movimientos;
        }

        /// <summary>
        /// Stores a new status on one movement. When that status is aplicado, it also carries the
        /// movement's closing amount and starting period onto its consumption. Returns true
        /// whenever the movement update changed a row, whatever the second update does.
        /// </summary>
        public bool procesarMovimiento(MovimientoConsumo movimientoConsumo, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoConsumo", movimientoConsumo.idMovimientoConsumo));
            parameters.Add(new MySqlParameter("@idConsumo", movimientoConsumo.idConsumo));
            parameters.Add(new MySqlParameter("@estatus", movimientoConsumo.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoConsumo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoConsumo.usuarioModificacion));
            // The movement's montoFinal becomes the consumption's montoRestante.
            parameters.Add(new MySqlParameter("@montoRestante", movimientoConsumo.montoFinal));
            // The movement's periodoInicial becomes the consumption's periodoActual.
            parameters.Add(new MySqlParameter("@periodoActual", movimientoConsumo.periodoInicial));
            // Always bound, but used only when the SET clause below includes it.
            parameters.Add(new MySqlParameter("@estatusConsumo", EstatusPrestamo.finalizado));

            // The consumption is touched only if this movement update changed a row.
            var resultado = ExecuteNonQuery(this.updateMovimientoConsumo.ToString(), tipoConexion, "");
            if (resultado > 0)
            {
                if (movimientoConsumo.estatus == EstatusMovimientoPrestamoAhorro.aplicado) {
                    string queryConsumo = string.Format(this.updateMontoConsumo.ToString(),"");
                    // When a movement's start and end periods are equal, the consumption is also
                    // marked finalizado in the same update.
                    if (movimientoConsumo.periodoInicial == movimientoConsumo.periodoFinal) {
                        queryConsumo = string.Format(this.updateMontoConsumo.ToString(), ",estatus=@estatusConsumo");
                    }
                    // This count is not used for the return value.
                    resultado = ExecuteNonQuery(queryConsumo, tipoConexion, "");
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads one movement by both keys, or returns null. Unlike the list read, it leaves
        /// codigoConcepto unset.
        /// </summary>
        public MovimientoConsumo obtenerMovimientosPorIds(long idConsumo, long idMovimientoConsumo, TipoConexion tipoConexion)
        {
            MovimientoConsumo movimiento = null;
	        parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConsumo", idConsumo));
	        parameters.Add(new MySqlParameter("@idMovimientoConsumo", idMovimientoConsumo));
            DataTable dt = ExecuteReaderParameters(this.selectMovimientosPorids.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // Only the first row is read, even if several match.
                movimiento = new MovimientoConsumo()
                {
                    idMovimientoConsumo = long.Parse(dr["idMovimientoConsumo"].ToString()),
                    idConsumo = long.Parse(dr["idConsumo"].ToString()),
                    montoInicial = double.Parse(dr["montoInicial"].ToString()),
                    montoCobrar = double.Parse(dr["montoCobrar"].ToString()),
                    montoFinal = double.Parse(dr["montoFinal"].ToString()),
                    periodoInicial = (PeriodoSemanas)int.Parse(dr["periodoInicial"].ToString()),
                    periodoFinal = (PeriodoSemanas)int.Parse(dr["periodoFinal"].ToString()),
                    fechaInicial = Convert.ToDateTime(dr["fechaInicial"].ToString()),
                    fechaFinal = Convert.ToDateTime(dr["fechaFinal"].ToString()),
                    descripcion = dr["descripcion"].ToString(),
                    estatus = (EstatusMovimientoPrestamoAhorro)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
            }
            return movimiento;
        }

        /**
        * guarda movimiento con un consumo existente
        **/
        public long guardarMovimiento(MovimientoConsumo movimientoConsumo,TipoConexion tipoConexion) { 
            // Inserts a movement for an existing consumption and returns its id. Returns 0 when
            // the id lookup yields no row or the insert changes nothing.
            long idGenerado = 0;

            parameters = new List<MySqlParameter>();

            // As in entityAdd, only a remote connection with id 0 gets a new id. Any other
            // connection inserts the id already set on the movement.
            if (movimientoConsumo.idMovimientoConsumo == 0 && tipoConexion == TipoConexion.remoto)
            {
                // The lookup also builds a consumption id from this code, but only the movement id
                // column is read.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", "91"));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", movimientoConsumo.CODIGO_MODELO));                

                var dt = ExecuteReaderParameters(string.Format(this.selectObtenerId.ToString(),""), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                    return idGenerado;

                DataRow dr = dt.Rows[0];
                long idMovimientoConsumo = long.Parse(dr["idMovimientoConsumo"].ToString());
                // The new id is written back onto the caller's movement before the insert.
                movimientoConsumo.idMovimientoConsumo = idMovimientoConsumo;
            }

            // Clear removes the lookup parameters before the insert values are bound.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idMovimientoConsumo", movimientoConsumo.idMovimientoConsumo));
            parameters.Add(new MySqlParameter("@idConsumo", movimientoConsumo.idConsumo));
            parameters.Add(new MySqlParameter("@montoInicial", movimientoConsumo.montoInicial));
            parameters.Add(new MySqlParameter("@montoCobrar", movimientoConsumo.montoCobrar));
            parameters.Add(new MySqlParameter("@montoFinal", movimientoConsumo.montoFinal));
            parameters.Add(new MySqlParameter("@periodoInicial", movimientoConsumo.periodoInicial));
            parameters.Add(new MySqlParameter("@periodoFinal", movimientoConsumo.periodoFinal));
            parameters.Add(new MySqlParameter("@fechaInicial", movimientoConsumo.fechaInicial));
            parameters.Add(new MySqlParameter("@fechaFinal", movimientoConsumo.fechaFinal));
            parameters.Add(new MySqlParameter("@descripcion", movimientoConsumo.descripcion));
            parameters.Add(new MySqlParameter("@estatus", movimientoConsumo.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientoConsumo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientoConsumo.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoConsumo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoConsumo.usuarioModificacion));

            // The insert text comes from ConsultaConsumo.insertarMovimientoConsumo and uses the
            // names bound above.
            var resultado = ExecuteNonQuery(new ConsultaConsumo().insertarMovimientoConsumo().ToString(), tipoConexion, "");
            if (resultado > 0)
            {
                idGenerado = movimientoConsumo.idMovimientoConsumo;
            }          

            return idGenerado;
        }

        /// <summary>
        /// Deletes every movement of the consumption regardless of status. Returns true when at
        /// least one row was removed.
        /// </summary>
        public bool eliminarMovimientos(long idConsumo, TipoConexion tipoConexion)
        {
            var resultado = ExecuteNonQuery(string.Format("delete from {0} where idConsumo={1}",Tablas.CONSUMO_MOVIMIENTOS, idConsumo), tipoConexion, "");
            return resultado > 0;
        }

        public Consumo consumoPorConsecutivo(int consecutivo, TipoConexion tipoConexion)
        {
            Consumo consumo = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            // The consecutive number is passed both to the query builder and as @consecutivo.
            DataTable dt = ExecuteReaderParameters(new ConsultaConsumo().listadoConsumos(0, 1, 0, consecutivo, false, false, null).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                consumo = new Consumo()
                {
                    idConsumo = long.Parse(dr["idConsumo"].ToString()),
                    consecutivo = int.Parse(dr["consecutivo"].ToString()),
                    empleado = new Empleado()
                    {
                        idEmpleado = long.Parse(dr["idEmpleado"].ToString()),
                        codigo = dr["codigo"].ToString()
                    },
                    empleadoStr = dr["empleadoStr"].ToString(),
                    codigoConcepto = dr["codigoConcepto"].ToString(),
                    conceptoStr = dr["conceptoStr"].ToString(),
                    fechaConsumo = Convert.ToDateTime(dr["fechaConsumo"].ToString()),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    monto = double.Parse(dr["monto"].ToString()),
                    montoDescuento = double.Parse(dr["montoDescuento"].ToString()),
                    montoRestante = double.Parse(dr["montoRestante"].ToString()),
                    tipoDescuento = (TipoDescuentoPrestamo)int.Parse(dr["tipoDescuento"].ToString()),
                    periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                    periodoActual = (PeriodoSemanas)int.Parse(dr["periodoActual"].ToString()),
                    sucursal = new Sucursal()
                    {
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        abreviatura = dr["abreviatura"].ToString()
                    },
                    autoriza = dr["autoriza"].ToString(),
                    comentarios = dr["comentarios"].ToString(),
                    estatus = (EstatusPrestamo)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    idEntidad = long.Parse(dr["idEntidad"].ToString()),
                    usuarioCorte = dr["usuarioCorte"].ToString()
                };
                consumo.movimientos = this.obtenerMovimientosPorIdConsumo(consumo.idConsumo, consumo.codigoConcepto,null, tipoConexion);
                if (consumo.codigoConcepto.Equals("008") || consumo.codigoConcepto.Equals("014") || consumo.codigoConcepto.Equals("026"))
                {
                    consumo.productos = this.productosConsumo(consumo.idConsumo, consumo.codigoConcepto, tipoConexion);
                }

            }
            return consumo;
        }

        /// <summary>
        /// Marks the listed consumptions terminado on both the remote and the central database,
        /// stamping the time with the server's now() and the given user. Only the central update's
        /// row count decides the result.
        /// </summary>
        public bool terminarConsumos(List<long> idsConsumoTerminar, string usuarioTerminado)
        {
            updateTerminados = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaTerminado=now(),usuarioTerminado=@usuarioTerminado where idConsumo in ",Tablas.CONSUMO));
            // Ids are longs joined with commas into the IN list, so [5, 7] gives in (5,7).
            string ids = string.Join(",",idsConsumoTerminar);
            parameters = new List<MySqlParameter>();            
            parameters.Add(new MySqlParameter("@estatus", (int)EstatusPrestamo.terminado));
            parameters.Add(new MySqlParameter("@usuarioTerminado", usuarioTerminado));
            updateTerminados.Append("(" + ids + ")");

            var resultado = ExecuteNonQuery(this.updateTerminados.ToString(), TipoConexion.remoto, "");
            // Both updates share the same text and the same parameters list.
            resultado = ExecuteNonQuery(this.updateTerminados.ToString(), TipoConexion.central, "");

            return resultado > 0;
        }

        /// <summary>
        /// Deletes the movements of one consumption that have the given status, compared as the
        /// enum's integer value. Returns true when any row was removed.
        /// </summary>
        public bool eliminarMovimientosporEstatus(long idConsumo, EstatusMovimientoPrestamoAhorro estatus, TipoConexion tipoConexion)
        {
            var resultado = ExecuteNonQuery(string.Format("delete from {0} where idConsumo={1} and estatus = {2} ",Tablas.CONSUMO_MOVIMIENTOS, idConsumo,(int)estatus), tipoConexion, "");
            return resultado > 0;
        }

        /// <summary>
        /// Updates one movement with every column bound below. Returns its id when a row changed,
        /// else 0.
        /// </summary>
        public long actualizarMovimiento(MovimientoConsumo movimientoConsumo, TipoConexion tipoConexion) {
            long idGenerado = 0;

            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idMovimientoConsumo", movimientoConsumo.idMovimientoConsumo));
            parameters.Add(new MySqlParameter("@idConsumo", movimientoConsumo.idConsumo));
            parameters.Add(new MySqlParameter("@montoInicial", movimientoConsumo.montoInicial));
            parameters.Add(new MySqlParameter("@montoCobrar", movimientoConsumo.montoCobrar));
            parameters.Add(new MySqlParameter("@montoFinal", movimientoConsumo.montoFinal));
            parameters.Add(new MySqlParameter("@periodoInicial", movimientoConsumo.periodoInicial));
            parameters.Add(new MySqlParameter("@periodoFinal", movimientoConsumo.periodoFinal));
            parameters.Add(new MySqlParameter("@fechaInicial", movimientoConsumo.fechaInicial));
            parameters.Add(new MySqlParameter("@fechaFinal", movimientoConsumo.fechaFinal));
            parameters.Add(new MySqlParameter("@descripcion", movimientoConsumo.descripcion));
            parameters.Add(new MySqlParameter("@estatus", movimientoConsumo.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientoConsumo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientoConsumo.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoConsumo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoConsumo.usuarioModificacion));

            // The UPDATE text comes from ConsultaConsumo.actualizarMovimiento; this method only
            // supplies the values.
            var resultado = ExecuteNonQuery(new ConsultaConsumo().actualizarMovimiento().ToString(), tipoConexion, "");
            if (resultado > 0)
            {
                idGenerado = movimientoConsumo.idMovimientoConsumo;
            }
            return idGenerado;
        }
    }
}
