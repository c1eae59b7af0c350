/*
 * Records payments against elements identified by an Elemento type, groups several elements into
 * one consolidated payment, reverses payments, and keeps a daily withdrawal balance per user.
 * Every method first replaces the inherited parameters list and then runs SQL whose @names must
 * match that list. Because that list is per-instance state, two calls must not run at the same
 * time on one instance. Most SQL text is built once in the constructor, and the rest is built
 * inside each call. Many writes go to the requested connection first and are then repeated on
 * TipoConexion.Centro, depending on the element type or the connection used.
 */
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioPago:RepositorioMaestro,IRepositorioPago
    {
        /// <summary>
        /// SQL kept for the life of the instance. updateForDespago is rebuilt on each reversal
        /// call, and eliminarPagoConsolidado declares a local deleteForDespago that hides this
        /// field.
        /// </summary>
        StringBuilder insert, selectSecuenciaIdentificador, selectIdConsolidado, selectPagosConsolidado, deleteForDespago, updateForDespago, selectPagoExistente, selectDespago,insertDespago;
        
        public RepositorioPago()
        {
            insert = new StringBuilder(string.Format(@"insert into {0} (elemento,idElemento,idFormaPago,monto,fecha,fechaElemento,maquina,estatus,comision,cambio,referencia,usuarioReportar,usuario,consecutivoElemento,idSucursalElemento,numeroViaje,idSucursal) values (@elemento,@idElemento,@idFormaPago,@monto,@fecha,@fechaElemento,@maquina,@estatus,@comision,@cambio,@referencia,@usuarioReportar,@usuario,@consecutivoElemento,@idSucursalElemento,@numeroViaje,@idSucursal)", Tablas.PAGO));
            // Prefixes @CODIGO_MODELO to the first 16 characters of the server time as
            // yyyyMMddHHmmss plus microseconds, which keeps time to hundredths of a second. The
            // result is parsed as a long, which has at most 19 digits, so the prefix can have no
            // more than 3 digits. Two calls in the same hundredth of a second get the same value.
            selectSecuenciaIdentificador = new StringBuilder(@" select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPagoConsolidado");
            selectIdConsolidado = new StringBuilder(string.Format(@"select idPagoConsolidado from {0} where idElemento=@idElemento",Tablas.PAGO_CONSOLIDADO));
            selectPagosConsolidado = new StringBuilder(string.Format("select idPagoConsolidado,elemento,idElemento,monto,fecha,fechaElemento,estatus,consecutivoElemento,tipoElemento,totalConsolidado,idSucursalElemento,idSucursalElemento from {0} where idPagoConsolidado=@idPagoConsolidado", Tablas.PAGO_CONSOLIDADO));
            deleteForDespago = new StringBuilder(string.Format(@" delete from {0} where idElemento=@idElemento and elemento=@elemento and consecutivoElemento=@consecutivoElemento and idSucursal=@idSucursal ",Tablas.PAGO));
            // UNION also removes duplicate rows, and only rows with estatus=0 in either table
            // count, so one match in either table is enough for elementoPagado.
            selectPagoExistente = new StringBuilder(string.Format(@" select idElemento,elemento,consecutivoElemento from {0}
                                                                    where idElemento=@idElemento and elemento=@elemento and consecutivoElemento=@consecutivoElemento and estatus=0
                                                                    union
                                                                    select idElemento,elemento,consecutivoElemento from {1}
                                                                    where idElemento=@idElemento and elemento=@elemento and consecutivoElemento=@consecutivoElemento and estatus=0
                                                                    ",Tablas.PAGO,Tablas.PAGO_CONSOLIDADO));
            insertDespago = new StringBuilder(string.Format(@" insert into {0} (consecutivo,elemento,idElemento,monto,fechaElemento,maquina,idSucursal,consecutivoElemento,usuarioCreacion,fechaCreacion,motivo)
                                                                values (@consecutivo,@elemento,@idElemento,@monto,@fechaElemento,@maquina,@idSucursal,@consecutivoElemento,@usuarioCreacion,@fechaCreacion,@motivo) ",Tablas.DESPAGO));
            selectDespago = new StringBuilder(string.Format(@" select idDespago,consecutivo,elemento,idElemento,monto,fechaElemento,maquina,idSucursal,consecutivoElemento,usuarioCreacion,fechaCreacion,motivo
                                        from {0} where idDespago = @idDespago ",Tablas.DESPAGO));
        }
        /// <summary>
        /// First finds the consolidated id stored for the element, then returns every row of that
        /// consolidated group. It returns null when no row is found or the id is 0. Only the first
        /// matching row is used, and long.Parse throws if that column is NULL.
        /// </summary>
        public DataTable buscarPagoConsolidado(long idElemento,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            DataTable consecutivo = ExecuteReaderParameters(selectIdConsolidado.ToString(), tipoConexion);
            if (consecutivo != null && consecutivo.Rows.Count > 0)
            {
                DataRow row = consecutivo.Rows[0];
                long idPagoConsolidado=long.Parse(row["idPagoConsolidado"].ToString());
                if (idPagoConsolidado == 0)
                    return null;


                // Clearing the list first leaves only @idPagoConsolidado bound for the second
                // query.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idPagoConsolidado", idPagoConsolidado));
                consecutivo = ExecuteReaderParameters(selectPagosConsolidado.ToString(), tipoConexion);
                return consecutivo;
            }
            return null;
        }
        /// <summary>
        /// Inserts one payment row on the requested connection. Reposicion and MGV payments made on
        /// Planta are also written to Centro. The result is whatever the last ExecuteNonQuery call
        /// reports, so after a mirror write it reflects the Centro write only.
        /// </summary>
        public long entityAdd(Pago pago, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPago", pago.idPago));
            parameters.Add(new MySqlParameter("@elemento", pago.elemento));
            parameters.Add(new MySqlParameter("@idElemento", pago.idElemento));
            parameters.Add(new MySqlParameter("@idFormaPago", pago.formaPago.idFormaPago));
            parameters.Add(new MySqlParameter("@monto", pago.monto));
            parameters.Add(new MySqlParameter("@fecha", pago.fecha));
            parameters.Add(new MySqlParameter("@fechaElemento", pago.fechaElemento));
            parameters.Add(new MySqlParameter("@maquina", pago.maquina));
            parameters.Add(new MySqlParameter("@estatus", pago.estatus));
            parameters.Add(new MySqlParameter("@comision", pago.comision));
            parameters.Add(new MySqlParameter("@cambio", pago.cambio));
            parameters.Add(new MySqlParameter("@referencia", pago.referencia));
            parameters.Add(new MySqlParameter("@usuarioReportar", pago.usuarioReportar));
            parameters.Add(new MySqlParameter("@usuario", pago.usuario));
            parameters.Add(new MySqlParameter("@consecutivoElemento", pago.consecutivoElemento));
            parameters.Add(new MySqlParameter("@idSucursalElemento", pago.idSucursalElemento));
            parameters.Add(new MySqlParameter("@numeroViaje", pago.numeroViaje));
            parameters.Add(new MySqlParameter("@idSucursal", pago.idSucursal));
            int idBusqueda = ExecuteNonQuery(insert.ToString(), tipoConexion, "");
            // Keep this condition in step with pagar, which leaves out exactly this case so these
            // rows are not written to Centro twice.
            if ((pago.elemento==Elemento.Reposicion || pago.elemento==Elemento.MGV) && tipoConexion == TipoConexion.Planta)
            {
                idBusqueda =ExecuteNonQuery(insert.ToString(), TipoConexion.Centro, "");
            }
            return idBusqueda;
        }
        public IEnumerable<Pago> entityList()
        {
            throw new NotSupportedException();
        }
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        public long entityUpdate(Pago pago, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Inserts each payment in turn and returns false on any exception. Writes made before the
        /// failure stay in place, because no transaction is opened here.
        /// </summary>
        public bool pagar(IEnumerable<Pago> pagos,TipoConexion tipoConexion)
        {
            try
            {
                foreach (Pago pago in pagos)
                {
                    entityAdd(pago, tipoConexion);
                    // The test covers the whole batch: if any one payment has contieneFrente,
                    // every payment in it is also written to Centro. For example, three payments
                    // with one front-flagged payment on a non-Centro connection give three extra
                    // Centro inserts, except for Reposicion or MGV on Planta, which entityAdd has
                    // already mirrored.
                    if (pagos.Where(x => x.contieneFrente).Count() > 0 && tipoConexion != TipoConexion.Centro
                        && !((pago.elemento == Elemento.Reposicion || pago.elemento == Elemento.MGV) && tipoConexion == TipoConexion.Planta))
                    {
                        entityAdd(pago, TipoConexion.Centro);
                    }
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Gets a new consolidated id from the server, then writes one row per element in a single
        /// multi-row insert that shares that id. It returns the id even if the insert affects no
        /// rows, and returns 0 when the id query gives no row or gives 0.
        /// </summary>
        public long pagoConsolidado(List<PagoConsolidado> elementosPagar,TipoConexion tipoConexion)
        {
            long idPagoConsolidado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", new PagoConsolidado().CODIGO_MODELO));
            DataTable consecutivo = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
            if (consecutivo != null && consecutivo.Rows.Count>0)
            {
                DataRow row = consecutivo.Rows[0];
                idPagoConsolidado = long.Parse(row["idPagoConsolidado"].ToString());
                if (idPagoConsolidado == 0)
                    return idPagoConsolidado;

                // This local insert hides the field with the same name, so the single-payment
                // insert SQL is left unchanged.
                StringBuilder insert = new StringBuilder(string.Format("insert into {0} (idPagoConsolidado,elemento,idElemento,monto,fecha,fechaElemento,estatus,consecutivoElemento,tipoElemento,totalConsolidado,usuarioReportar,usuario,referencia,idSucursalElemento) values ", Tablas.PAGO_CONSOLIDADO));
                List<string> pagosElemento = new List<string>();
                int indice = 0;
                foreach (PagoConsolidado elementoPagar in elementosPagar)
                {
                    // Numbers and enum codes are written straight into the SQL text, using
                    // InvariantCulture so that decimals use a dot. fecha is the unquoted now(),
                    // and fechaElemento is a quoted yyyy-MM-dd date. Text values go through
                    // parameters with an index suffix, so two elements bind @usuario0 and
                    // @usuario1.
                    pagosElemento.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"({0},{1},{2},{3},{4},'{5}',{6},{7},'{8}',{9},@usuarioReportar{10},@usuario{10},@referencia{10},'{11}')",
                        idPagoConsolidado,
                        (int)elementoPagar.elemento,
                        elementoPagar.idElemento,
                        elementoPagar.monto,
                        "now()",
                        elementoPagar.fechaElemento.ToString("yyyy-MM-dd"),
                        (int)elementoPagar.estatus,
                        elementoPagar.consecutivoElemento,
                        (int)elementoPagar.tipoElemento,
                        elementoPagar.totalConsolidado,
                        indice,
                        elementoPagar.idSucursalElemento
                        ));
                    // A null text value is bound as an empty string, so those columns never get
                    // NULL from this method.
                    parameters.Add(new MySqlParameter("@usuarioReportar" + indice, (object)elementoPagar.usuarioReportar ?? string.Empty));
                    parameters.Add(new MySqlParameter("@usuario" + indice, (object)elementoPagar.usuario ?? string.Empty));
                    parameters.Add(new MySqlParameter("@referencia" + indice, (object)elementoPagar.referencia ?? string.Empty));
                    indice++;
                }
                insert.Append(string.Join(",", pagosElemento));
                insert.Append(";");
                int registroInsertado = ExecuteNonQuery(insert.ToString(),tipoConexion, "");
                // Only a Planta write whose batch has at least one esFrente element runs the same
                // statement again on Centro.
                if (registroInsertado > 0 && tipoConexion==TipoConexion.Planta)
                {
                    bool contieneFrente = elementosPagar.Where(x => x.esFrente).Count() > 0;
                    if (contieneFrente)
                    {
                        registroInsertado = ExecuteNonQuery(insert.ToString(), TipoConexion.Centro, "");
                    }
                }
            }
            return idPagoConsolidado;
        }

        /// <summary>
        /// Returns null instead of an empty table when the element has no payments, so callers must
        /// check for null.
        /// </summary>
        public DataTable pagosElemento(long idElemento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            DataTable tablaFormasPago = ExecuteReaderParameters(new ConsultaPagos().pagosElemento().ToString(), tipoConexion);
            if (tablaFormasPago!=null && tablaFormasPago.Rows.Count > 0)
            {
                return tablaFormasPago;
            }
            return null;
        }

        /// <summary>
        /// Deletes the payment row for one element and branch, then resets the paid flags on the
        /// element's own table. The returned value is the result of the final update statement
        /// only.
        /// </summary>
        public int eliminarPago(long idElemento,Elemento elemento,int consecutivoElemento,long idSucursal,TipoConexion tipoConexion)
        {
            updateForDespago = new StringBuilder("");
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", (int)elemento));
            parameters.Add(new MySqlParameter("@consecutivoElemento", consecutivoElemento));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            // Remision, Reposicion and MGV reset the remission and its flow record, and Ticket
            // resets the ticket.
            if (elemento == Elemento.Remision || elemento == Elemento.Reposicion || elemento==Elemento.MGV)
            {
                updateForDespago.Append(string.Format("update {0} set estatus=0,pagado=0,sucursalPago=null where idRemision=@idElemento and consecutivo=@consecutivoElemento;",Tablas.REMISION));
                updateForDespago.Append(string.Format("update {0} set pagado=0 where idRemision=@idElemento;", Tablas.FLUJO_REMISION));

                // DateTime.MinValue formats here as '0001-01-01 00:00:00', and estatus 10 is
                // written to tipo=2 envio rows.
                if (elemento==Elemento.Reposicion)
                    updateForDespago.Append(string.Format("update {0} set estatus=10,fechaPago='{1}',usuarioPago='' where idRemision=@idElemento and tipo=2;", Tablas.ENVIO,DateTime.MinValue.ToString("yyyy-MM-dd 00:00:00")));
            }
            else if(elemento==Elemento.Ticket)
            {
                updateForDespago.Append(string.Format("update {0} set estatus=0,pagado=0 where idTicket=@idElemento and consecutivo=@consecutivoElemento;", Tablas.TICKET));
            }
            // The delete runs before the status resets. For remission-type elements it is also
            // repeated on Centro, but the resets run only on the requested connection.
            int idAfectado = ExecuteNonQuery(deleteForDespago.ToString(), tipoConexion, "");
            if(elemento==Elemento.Remision || elemento==Elemento.Reposicion || elemento==Elemento.MGV)
            {
                idAfectado = ExecuteNonQuery(deleteForDespago.ToString(), TipoConexion.Centro, "");
            }
            idAfectado = ExecuteNonQuery(updateForDespago.ToString(), tipoConexion, "");
            return idAfectado;
        }

        /// <summary>
        /// Removes one element from a consolidated group. It deletes that element's row, lowers
        /// totalConsolidado on the rest of the group, and lowers the payment whose idElemento holds
        /// the consolidated id. Removing 150 from a group totalling 500 leaves 350 in both places.
        /// </summary>
        public int eliminarPagoConsolidado(long idElemento, Elemento elemento, int consecutivoElemento, long idSucursal,long idPagoConsolidado,double monto,TipoConexion tipoConexion)
        {
            int eliminoPago = 0;
            updateForDespago = new StringBuilder("");
            StringBuilder deleteForDespago = new StringBuilder("");
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", (int)elemento));
            parameters.Add(new MySqlParameter("@idPagoConsolidado",idPagoConsolidado));
            parameters.Add(new MySqlParameter("@consecutivoElemento",consecutivoElemento));
            parameters.Add(new MySqlParameter("@monto",monto));
            deleteForDespago.Append(string.Format("delete from {0} where idPagoConsolidado=@idPagoConsolidado and idElemento=@idElemento and consecutivoElemento=@consecutivoElemento;", Tablas.PAGO_CONSOLIDADO));
            deleteForDespago.Append(string.Format("update {0} set totalConsolidado=totalConsolidado-@monto where idPagoConsolidado=@idPagoConsolidado;", Tablas.PAGO_CONSOLIDADO));
            deleteForDespago.Append(string.Format("update {0} set monto=monto-@monto where idElemento=@idPagoConsolidado;", Tablas.PAGO));
            if (elemento==Elemento.Remision)
            {
                updateForDespago.Append(string.Format("update {0} set estatus=0,pagado=0,sucursalPago=null,fechaPago='0001-01-01 00:00:00' where idRemision=@idElemento and consecutivo=@consecutivoElemento;", Tablas.REMISION));
            }
            else if(elemento==Elemento.Ticket)
            {
                updateForDespago.Append(string.Format("update {0} set estatus=0,pagado=0,fechaPago=null where idTicket=@idElemento and consecutivo=@consecutivoElemento;", Tablas.TICKET));
            }

            // The delete batch also runs on Centro unless Centro was the requested connection. The
            // returned count adds up the results of every statement run.
            eliminoPago += ExecuteNonQuery(deleteForDespago.ToString(), tipoConexion, "");
            if (tipoConexion != TipoConexion.Centro)
                eliminoPago += ExecuteNonQuery(deleteForDespago.ToString(), TipoConexion.Centro, "");
            // The element's status is reset only when one of the deletes reported a change, and
            // the reset is then applied on both connections.
            if(eliminoPago > 0)
            {
                eliminoPago += ExecuteNonQuery(updateForDespago.ToString(), tipoConexion, "");
                eliminoPago += ExecuteNonQuery(updateForDespago.ToString(), TipoConexion.Centro, "");
            }

            return eliminoPago;
        }

        /// <summary>
        /// Returns true if an active payment (estatus 0) exists for the element in either the
        /// single or the consolidated payment table.
        /// </summary>
        public bool elementoPagado(long idElemento,Elemento elemento,int consecutivoElemento,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", (int)elemento));
            parameters.Add(new MySqlParameter("@consecutivoElemento", consecutivoElemento));
            DataTable tablaPago= ExecuteReaderParameters(selectPagoExistente.ToString(), tipoConexion);
            if (tablaPago !=null && tablaPago.Rows.Count>0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the next consecutive number for the branch from the obtenerSecuencia database
        /// function and stores it on the passed Despago before inserting. It returns that number on
        /// success, or -1 when no number is obtained, the number is not positive, or the insert
        /// reports no rows.
        /// </summary>
        public int despago(Despago despago,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@elemento", despago.elemento));
            parameters.Add(new MySqlParameter("@idElemento", despago.idElemento));
            parameters.Add(new MySqlParameter("@monto",despago.monto));
            parameters.Add(new MySqlParameter("@fechaElemento",despago.fechaElemento));
            parameters.Add(new MySqlParameter("@maquina",despago.maquina));
            parameters.Add(new MySqlParameter("@idSucursal", despago.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@consecutivoElemento",despago.consecutivoElemento));
            parameters.Add(new MySqlParameter("@usuarioCreacion", despago.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", despago.fechaCreacion));
            parameters.Add(new MySqlParameter("@motivo", despago.motivo));    
            DataTable tablaConsecutivo = ExecuteReaderParameters(@"select obtenerSecuencia('31', @idSucursal) as consecutivo", tipoConexion);
            if (tablaConsecutivo != null && tablaConsecutivo.Rows.Count > 0)
            {
                despago.consecutivo = int.Parse(tablaConsecutivo.Rows[0]["consecutivo"].ToString());
                parameters.Add(new MySqlParameter("@consecutivo", despago.consecutivo));
                if (despago.consecutivo > 0)
                {
                    int idAjuste = ExecuteNonQuery(insertDespago.ToString(), tipoConexion, "");
                    if (idAjuste > 0)
                    {
                        return despago.consecutivo;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Loads one reversal record by id, or returns null when none exists. Dates are read with
        /// Convert.ToDateTime, so the text must parse under the current culture, and only
        /// idSucursal is set on the Sucursal.
        /// </summary>
        public Despago despago(long idDespago, TipoConexion tipoConexion)
        {
            Despago despago = null;           
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDespago", idDespago));
            DataTable tablaDespago = ExecuteReaderParameters(selectDespago.ToString(), tipoConexion);
            if (tablaDespago != null && tablaDespago.Rows.Count > 0)
            {
                DataRow row = tablaDespago.Rows[0];
                despago = new Despago();
                despago.idDespago=int.Parse(row["idDespago"].ToString());
                despago.consecutivo = int.Parse(row["consecutivo"].ToString());
                despago.elemento = (Elemento)int.Parse(row["elemento"].ToString());
                despago.idElemento = long.Parse(row["idElemento"].ToString());
                despago.monto = double.Parse(row["monto"].ToString());
                despago.fechaElemento = Convert.ToDateTime(row["fechaElemento"].ToString());
                despago.maquina = row["maquina"].ToString();
                despago.sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                despago.consecutivoElemento = int.Parse(row["consecutivoElemento"].ToString());
                despago.usuarioCreacion = row["usuarioCreacion"].ToString();
                despago.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                despago.motivo = row["motivo"].ToString();
            }
            return despago;
        }

        /// <summary>
        /// Subtracts an element's amount from the payment row and from its consolidated group,
        /// where idElemento is also matched as the consolidated id. For example, a group of 800
        /// reduced by 200 becomes 600. Only the second statement's result is returned.
        /// </summary>
        public int actualizarMontoPagoConsolidado(long idElemento,long idSucursal,double montoElemento,TipoConexion tipoConexion)
        {
            int idActualizado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            parameters.Add(new MySqlParameter("@montoElemento", montoElemento));
            idActualizado =ExecuteNonQuery(string.Format("update {0} set monto=monto-@montoElemento where idElemento=@idElemento and idSucursal=@idSucursal; ",Tablas.PAGO), tipoConexion, "");
            idActualizado=ExecuteNonQuery(string.Format("update {0} set totalConsolidado=totalConsolidado-@montoElemento where idPagoConsolidado=@idElemento; ",Tablas.PAGO_CONSOLIDADO), tipoConexion, "");
            return idActualizado;
        }

        public DataTable usuariosAjusteRetiro(DateTime fechaRetiro)
        {
            parameters = new List<MySqlParameter>();
            // The withdrawal day is keyed by a six-character yyMMdd string, so this query always
            // goes to Planta.
            parameters.Add(new MySqlParameter("@identificador", fechaRetiro.ToString("yyMMdd")));
            DataTable usuarios = ExecuteReaderParameters(new ConsultaPagos().usuariosAjusteRetiro().ToString(), TipoConexion.Planta);

            return usuarios;
        }
        public double montoDisponibleRetiro(DateTime fechaRetiro,string usuarioCreacion)
        {
            double montoActual = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", fechaRetiro.ToString("yyMMdd")));
            parameters.Add(new MySqlParameter("@usuarioCreacion", usuarioCreacion));

            // Returns 0 when no row exists or montoActual cannot be parsed, because TryParse
            // leaves 0 on failure.
            DataTable tableRetiro = ExecuteReaderParameters(new ConsultaPagos().montoDisponibleRetiro().ToString(), TipoConexion.Planta);
            if (tableRetiro != null && tableRetiro.Rows.Count > 0)
            {
                double.TryParse(tableRetiro.Rows[0]["montoActual"].ToString(), out montoActual);
            }

            return montoActual;
        }

        /// <summary>
        /// Lowers the user's withdrawal balance for the day, then reads it again. For example, a
        /// balance of 1000 adjusted by 250 returns 750. It returns 0 when no row was updated.
        /// </summary>
        public double ajustarMontoDisponibleRetiro(DateTime fechaRetiro,string usuarioCreacion,double montoAjuste)
        {
            double montoActual = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", fechaRetiro.ToString("yyMMdd")));
            parameters.Add(new MySqlParameter("@usuarioCreacion", usuarioCreacion));
            parameters.Add(new MySqlParameter("@montoAjuste", montoAjuste));
            int actualizo = ExecuteNonQuery(string.Format("update {0} set montoActual=montoActual-@montoAjuste where identificador=@identificador and usuarioCreacion=@usuarioCreacion; ", Tablas.RETIRO_DIARIO), TipoConexion.Planta, "");
            if (actualizo > 0)
            {
                // montoDisponibleRetiro replaces the parameters list, so nothing may run after
                // this call that relies on the bindings made above.
                montoActual = montoDisponibleRetiro(fechaRetiro, usuarioCreacion);
            }
            return montoActual;
        }
    }
}
