/*
 * Stores and reads a customer's credit balance and its movement history in MySQL through the
 * inherited query helpers. The constructor builds each SQL text once, and every public method
 * refills the inherited parameters list before it runs one of them. On the main connection, an
 * insert whose entity has a zero id first runs a query that derives a new id from a model code and
 * the server clock. It writes that id back into the passed entity and then inserts. Reads build
 * new entities from the first matching row by turning each column into a string and parsing it,
 * and buscarSaldoCliente runs a second query to attach the balance's movements. Listing all
 * balances and removing one throw NotSupportedException.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Clase para manejar los datos de la tabla de saldos a favor
    /// </summary>
    public class RepositorioSaldoFavor : RepositorioMaestro, IRepositorioSaldoFavor
    {
        /// <summary>
        /// The SQL texts are built once in the constructor and reused by every call; table names
        /// come from Tablas.
        /// </summary>
        StringBuilder insertSaldoFavor;
        StringBuilder updateSaldoFavor;
        StringBuilder selectObtenerId;

        StringBuilder insertMovimientoSaldoFavor;
        StringBuilder selectSaldoFavor;
        StringBuilder selectSaldoFavorPorId;
        StringBuilder selectMovimientoSaldoFavorPorId;
        StringBuilder selectMovimientosSaldoFavor;
        StringBuilder selectObtenerIdMovimiento;

        /// <summary>
        /// Constructor
        /// </summary>
        public RepositorioSaldoFavor()
        {
            // The new id is the model code followed by the first 16 characters of the server time
            // formatted as year, month, day, hour, minute, second and microseconds, which is 14
            // digits to the second plus two digits of the fraction. With a code of 12 the result
            // has 18 digits, which long.Parse in entityAdd accepts. A long holds at most 19
            // digits, so a longer code can produce a value too large to parse. Two calls with the
            // same code in the same hundredth of a second produce the same id.
            this.selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idSaldoFavor");
            // Movement ids use the same format as balance ids and are read by guardarMovimiento.
            this.selectObtenerIdMovimiento = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMovimientoSaldoFavor");
            this.insertSaldoFavor = new StringBuilder(string.Format("insert into {0} (idSaldoFavor,idCliente,saldoActual,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion) values (@idSaldoFavor,@idCliente,@saldoActual,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.SALDO_FAVOR));
            this.updateSaldoFavor = new StringBuilder(string.Format("update {0} set saldoActual=@saldoActual,fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion where idSaldoFavor=@idSaldoFavor", Tablas.SALDO_FAVOR));
            this.insertMovimientoSaldoFavor = new StringBuilder(string.Format("insert into {0} (idMovimientoSaldoFavor,idSaldoFavor,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion) values (@idMovimientoSaldoFavor,@idSaldoFavor,@tipo,@origen,@fechaOrigen,@idSucursal,@folio,@comentarios,@montoInicial,@monto,@montoFinal,@fechaCreacion,@usuarioCreacion)", Tablas.MOVIMIENTOS_SALDO_FAVOR));
            this.selectSaldoFavor = new StringBuilder(string.Format("select idSaldoFavor,idCliente,saldoActual,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion from {0} where idCliente=@idCliente", Tablas.SALDO_FAVOR));
            // Ids start with the code and then the timestamp, so with a single code the descending
            // order lists the most recently generated movements first.
            this.selectMovimientosSaldoFavor = new StringBuilder(string.Format("select idMovimientoSaldoFavor,idSaldoFavor,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion from {0} where idSaldoFavor=@idSaldoFavor order by idMovimientoSaldoFavor desc", Tablas.MOVIMIENTOS_SALDO_FAVOR));
            this.selectMovimientoSaldoFavorPorId = new StringBuilder(string.Format("select idMovimientoSaldoFavor,idSaldoFavor,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion from {0} where idMovimientoSaldoFavor=@idMovimientoSaldoFavor", Tablas.MOVIMIENTOS_SALDO_FAVOR));
            this.selectSaldoFavorPorId = new StringBuilder(string.Format("select idSaldoFavor,idCliente,saldoActual,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion from {0} where idSaldoFavor=@idSaldoFavor", Tablas.SALDO_FAVOR));
        }

        /// <summary>
        /// Metodo para agregar un saldo favor
        /// </summary>
        /// <param name="saldoFavor"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long entityAdd(SaldoFavor saldoFavor, TipoConexion tipoConexion)
        {
            // Returns the stored id on success. Returns 0 when the id query yields no row or the
            // insert affects no rows.
            long result = 0;
            parameters = new List<MySqlParameter>();
            // A new id is generated only when the entity has none and the main connection is used.
            // On any other connection the caller's id, even 0, is inserted as it is.
            if ((saldoFavor.idSaldoFavor == 0) && tipoConexion == TipoConexion.CONEXION_PRINCIPAL)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", saldoFavor.CODIGO_MODELO));
                DataTable dataTable = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    return result;
                }
                DataRow dr = dataTable.Rows[0];
                // The generated id is written back into the caller's object, so the object keeps
                // it even if the insert below affects no rows.
                saldoFavor.idSaldoFavor = long.Parse(dr["idSaldoFavor"].ToString());
            }
            // The Execute helpers are not given a parameter list, so the inherited parameters
            // field binds each statement. Clearing it drops @CODIGO_MODELO before the insert
            // values are added.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idSaldoFavor", saldoFavor.idSaldoFavor));
            // A null cliente throws NullReferenceException here, before the insert runs.
            parameters.Add(new MySqlParameter("@idCliente", saldoFavor.cliente.idCliente));
            parameters.Add(new MySqlParameter("@saldoActual", saldoFavor.saldoActual));
            parameters.Add(new MySqlParameter("@fechaCreacion", saldoFavor.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", saldoFavor.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", saldoFavor.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", saldoFavor.usuarioModificacion));

            var r = ExecuteNonQuery(insertSaldoFavor.ToString(), tipoConexion, "");
            if (r > 0)
            {
                result = saldoFavor.idSaldoFavor;
            }
            return result;
        }

        /// <summary>
        /// Consulta de la lista completa de saldos favor, no soportada
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SaldoFavor> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Eliminacion de un saldo favor, no soportada
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Metodo para actualizar un saldo favor
        /// </summary>
        /// <param name="saldoFavor"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long entityUpdate(SaldoFavor saldoFavor, TipoConexion tipoConexion)
        {
            // Only the balance and the modification user and date are written; the customer and
            // the creation fields stay as stored. Returns the entity's id when the statement
            // reports an affected row and 0 otherwise.
            long result = 0;
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idSaldoFavor", saldoFavor.idSaldoFavor));
            parameters.Add(new MySqlParameter("@saldoActual", saldoFavor.saldoActual));
            parameters.Add(new MySqlParameter("@fechaModificacion", saldoFavor.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", saldoFavor.usuarioModificacion));

            var r = ExecuteNonQuery(updateSaldoFavor.ToString(), tipoConexion, "");
            if (r > 0)
            {
                result = saldoFavor.idSaldoFavor;
            }
            return result;
        }

        /// <summary>
        /// Metodo para consultar el saldo favor de un cliente
        /// </summary>
        /// <param name="idCliente"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public SaldoFavor buscarSaldoCliente(long idCliente, TipoConexion tipoConexion)
        {
            // Returns null when the customer has no balance row. If several rows match, only the
            // first is used.
            SaldoFavor saldoFavor = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            var dt = ExecuteReaderParameters(selectSaldoFavor.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                saldoFavor = new SaldoFavor();
                DataRow dr = dt.Rows[0];
                // Each column is turned into a string and parsed, so a NULL column becomes an
                // empty string and makes the numeric and date parses throw FormatException.
                // Numbers and dates are parsed with the current culture.
                saldoFavor.idSaldoFavor = long.Parse(dr["idSaldoFavor"].ToString());
                saldoFavor.cliente = new Cliente { idCliente = long.Parse(dr["idCliente"].ToString()) };
                saldoFavor.saldoActual = double.Parse(dr["saldoActual"].ToString());
                saldoFavor.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                saldoFavor.usuarioCreacion = dr["usuarioCreacion"].ToString();
                saldoFavor.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                saldoFavor.usuarioModificacion = dr["usuarioModificacion"].ToString();

                // The same parameters list serves the second query, so the customer parameter is
                // removed first.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idSaldoFavor", saldoFavor.idSaldoFavor));
                dt = ExecuteReaderParameters(selectMovimientosSaldoFavor.ToString(), tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<MovimientosSaldoFavor> movs = new List<MovimientosSaldoFavor>();
                    foreach (DataRow row in dt.Rows)
                    {
                        // tipo and origen are cast from the stored integers as they are, so a
                        // number with no matching enum member still becomes an enum value.
                        movs.Add(new MovimientosSaldoFavor
                        {
                            idMovimientoSaldoFavor = long.Parse(row["idMovimientoSaldoFavor"].ToString()),
                            idSaldoFavor = long.Parse(row["idSaldoFavor"].ToString()),
                            tipo = (TipoMovimientoFinanciero)int.Parse(row["tipo"].ToString()),
                            origen = (OrigenMovimientoFinanciero)int.Parse(row["origen"].ToString()),
                            fechaOrigen = Convert.ToDateTime(row["fechaOrigen"].ToString()),
                            sucursal = new Sucursal { idSucursal = int.Parse(row["idSucursal"].ToString()) },
                            folio = int.Parse(row["folio"].ToString()),
                            comentarios = row["comentarios"].ToString(),
                            montoInicial = double.Parse(row["montoInicial"].ToString()),
                            monto = double.Parse(row["monto"].ToString()),
                            montoFinal = double.Parse(row["montoFinal"].ToString()),
                            fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                            usuarioCreacion = row["usuarioCreacion"].ToString()

                        });
                    }
                    // movimientos is assigned only when at least one movement exists; otherwise it
                    // keeps the value a new SaldoFavor starts with.
                    saldoFavor.movimientos = movs;
                }
            }
            return saldoFavor;
        }

        /// <summary>
        /// Metodo para guardar un movimiento al saldo favor
        /// </summary>
        /// <param name="movimientosSaldoFavor"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public int guardarMovimiento(MovimientosSaldoFavor movimientosSaldoFavor, TipoConexion tipoConexion)
        {
            // Unlike entityAdd, this returns the affected-row count of the insert, not the id. The
            // id is generated under the same condition as in entityAdd and is left in the passed
            // object.
            int result = 0;
            parameters = new List<MySqlParameter>();
            if ((movimientosSaldoFavor.idMovimientoSaldoFavor == 0) && tipoConexion == TipoConexion.CONEXION_PRINCIPAL)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", movimientosSaldoFavor.CODIGO_MODELO));
                DataTable dataTable = ExecuteReaderParameters(selectObtenerIdMovimiento.ToString(), tipoConexion);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    // Returns 0 without inserting when the id query yields no row.
                    return result;
                }
                DataRow dr = dataTable.Rows[0];
                // Written back before the insert so the caller can read the new movement's id
                // afterwards.
                movimientosSaldoFavor.idMovimientoSaldoFavor = long.Parse(dr["idMovimientoSaldoFavor"].ToString());
            }
            // Clearing removes @CODIGO_MODELO, which the insert does not use.
            parameters.Clear();

            parameters.Add(new MySqlParameter("@idMovimientoSaldoFavor", movimientosSaldoFavor.idMovimientoSaldoFavor));
            parameters.Add(new MySqlParameter("@idSaldoFavor", movimientosSaldoFavor.idSaldoFavor));
            parameters.Add(new MySqlParameter("@tipo", movimientosSaldoFavor.tipo));
            parameters.Add(new MySqlParameter("@origen", movimientosSaldoFavor.origen));
            parameters.Add(new MySqlParameter("@fechaOrigen", movimientosSaldoFavor.fechaOrigen));
            // A null sucursal throws NullReferenceException here, before the insert runs.
            parameters.Add(new MySqlParameter("@idSucursal", movimientosSaldoFavor.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@folio", movimientosSaldoFavor.folio));
            parameters.Add(new MySqlParameter("@comentarios", movimientosSaldoFavor.comentarios));
            // The three amounts are stored as given, and the balance row is not touched.
            // entityUpdate is the method in this class that writes saldoActual.
            parameters.Add(new MySqlParameter("@montoInicial", movimientosSaldoFavor.montoInicial));
            parameters.Add(new MySqlParameter("@monto", movimientosSaldoFavor.monto));
            parameters.Add(new MySqlParameter("@montoFinal", movimientosSaldoFavor.montoFinal));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientosSaldoFavor.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientosSaldoFavor.usuarioCreacion));
            var r = ExecuteNonQuery(insertMovimientoSaldoFavor.ToString(), tipoConexion, "");
            return r;
        }

        /// <summary>
        /// Metodo para consultar saldo favor por id
        /// </summary>
        /// <param name="idSaldoFavor"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public SaldoFavor saldoFavorPorId(long idSaldoFavor, TipoConexion tipoConexion)
        {
            // Maps the same columns as the balance part of buscarSaldoCliente, but looks the row
            // up by balance id and loads no movements. Returns null when no row matches.
            SaldoFavor paquete = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSaldoFavor", idSaldoFavor));
            var dt = ExecuteReaderParameters(selectSaldoFavorPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                paquete = new SaldoFavor();
                DataRow dr = dt.Rows[0];
                paquete.idSaldoFavor = long.Parse(dr["idSaldoFavor"].ToString());
                paquete.cliente = new Cliente { idCliente = long.Parse(dr["idCliente"].ToString()) };
                paquete.saldoActual = double.Parse(dr["saldoActual"].ToString());

                paquete.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                paquete.usuarioCreacion = dr["usuarioCreacion"].ToString();
                paquete.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                paquete.usuarioModificacion = dr["usuarioModificacion"].ToString();

            }
            return paquete;
        }

        /// <summary>
        /// Metodo para consultar movimiento de saldo favor por id
        /// </summary>
        /// <param name="idMovimientoSaldoFavor"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public MovimientosSaldoFavor movimientoSaldoFavorPorId(long idMovimientoSaldoFavor, TipoConexion tipoConexion)
        {
            // Maps one movement row with the same conversions as the loop in buscarSaldoCliente.
            // Returns null when the id is not found, and reads only the first row.
            MovimientosSaldoFavor movimientosSaldoFavor = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoSaldoFavor", idMovimientoSaldoFavor));
            var dt = ExecuteReaderParameters(selectMovimientoSaldoFavorPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                movimientosSaldoFavor = new MovimientosSaldoFavor();
                DataRow dr = dt.Rows[0];
                movimientosSaldoFavor.idMovimientoSaldoFavor = long.Parse(dr["idMovimientoSaldoFavor"].ToString());
                movimientosSaldoFavor.idSaldoFavor = long.Parse(dr["idSaldoFavor"].ToString());
                movimientosSaldoFavor.tipo= (TipoMovimientoFinanciero)int.Parse(dr["tipo"].ToString());
                movimientosSaldoFavor.origen = (OrigenMovimientoFinanciero)int.Parse(dr["origen"].ToString());
                movimientosSaldoFavor.fechaOrigen = Convert.ToDateTime(dr["fechaOrigen"].ToString());
                movimientosSaldoFavor.sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) };
                movimientosSaldoFavor.folio = int.Parse(dr["folio"].ToString());
                movimientosSaldoFavor.comentarios = dr["comentarios"].ToString();
                movimientosSaldoFavor.montoInicial = double.Parse(dr["montoInicial"].ToString());
                movimientosSaldoFavor.monto = double.Parse(dr["monto"].ToString());
                movimientosSaldoFavor.montoFinal = double.Parse(dr["montoFinal"].ToString());
                movimientosSaldoFavor.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                movimientosSaldoFavor.usuarioCreacion = dr["usuarioCreacion"].ToString();
            }
            return movimientosSaldoFavor;
        }
    }
}
