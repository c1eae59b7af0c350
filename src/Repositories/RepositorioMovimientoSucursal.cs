/*
 * Reads and writes branch movement data through the inherited query helpers, choosing per call
 * between the Local and the Nube connection. Query methods reset the inherited parameters list,
 * add their named values, take SQL text from a ConsultaMovimientoSucursal builder, and map
 * returned rows into entity objects; the list-returning ones treat a null table as no rows.
 * Remisiones of a branch are inserted, checked by id against what the target connection already
 * holds, and marked in a reading-flow table with literal value tuples, as traspasos are. Envíos
 * are reconciled by comparing each branch record's status with the central one.
 */
using Common.Catalogs;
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

namespace DataAccess.Repositories
{
    /// <summary>
    /// Movimientos entre la sucursal (Local) y la central (Nube): remisiones, traspasos, inventario, precios, envíos y órdenes de taller
    /// </summary>
    public class RepositorioMovimientoSucursal : RepositorioMaestro, IRepositorioMovimientoSucursal
    {
        #region Movimientos
        /// <summary>
        /// Stores a movement row using the id already on the object, so the caller supplies
        /// idMovimientoSucursal. Returns that same id when at least one row was affected and 0
        /// otherwise: for example, id 501 with 1 affected row returns 501.
        /// </summary>
        public long entityAdd(MovimientoSucursal movimiento, TipoConexion tipoConexion)
        {
            // A fresh list replaces whatever an earlier call left in the inherited parameters
            // field before this query's values are added.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoSucursal", movimiento.idMovimientoSucursal));
            // The enum is sent as its int value, matching how listaMovimientos casts the stored
            // int back to ModoMovimiento.
            parameters.Add(new MySqlParameter("@modoMovimiento", (int)movimiento.modoMovimiento));
            parameters.Add(new MySqlParameter("@identificador", movimiento.identificador));
            parameters.Add(new MySqlParameter("@idSucursal", movimiento.idSucursal));
            parameters.Add(new MySqlParameter("@fecha", movimiento.fecha));
            parameters.Add(new MySqlParameter("@registros", movimiento.registros));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimiento.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimiento.fechaCreacion));
            return ExecuteNonQuery(new ConsultaMovimientoSucursal().insertarMovimiento().ToString(), tipoConexion) > 0 ? movimiento.idMovimientoSucursal : 0;
        }

        /// <summary>
        /// Movements cannot be removed, updated or listed through the generic contract; these three
        /// members throw NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(MovimientoSucursal movimiento, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<MovimientoSucursal> entityList()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Remisiones
        /// <summary>
        /// Lists movements matching a mode and identifier. Each column is parsed from its text
        /// form, so a NULL column turns into empty text and makes int.Parse or long.Parse throw
        /// FormatException.
        /// </summary>
        public IEnumerable<MovimientoSucursal> listaMovimientos(ModoMovimiento modoMovimiento, int identificador, TipoConexion tipoConexion)
        {
            List<MovimientoSucursal> lista = new List<MovimientoSucursal>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@modoMovimiento", (int)modoMovimiento));
            parameters.Add(new MySqlParameter("@identificador", identificador));
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().listaMovimientos().ToString(), tipoConexion);
            if (tabla != null)
            {
                foreach (DataRow dr in tabla.Rows)
                {
                    lista.Add(new MovimientoSucursal
                    {
                        idMovimientoSucursal = long.Parse(dr["idMovimientoSucursal"].ToString()),
                        modoMovimiento = (ModoMovimiento)int.Parse(dr["modoMovimiento"].ToString()),
                        identificador = int.Parse(dr["identificador"].ToString()),
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        fecha = Convert.ToDateTime(dr["fecha"].ToString()),
                        registros = int.Parse(dr["registros"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// True when the lookup returns at least one row for the movement id; a null table counts
        /// as not existing.
        /// </summary>
        public bool validarEjecucionExistente(long idMovimientoSucursal, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoSucursal", idMovimientoSucursal));
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().validarEjecucionExistente().ToString(), tipoConexion);
            return tabla != null && tabla.Rows.Count > 0;
        }

        /// <summary>
        /// Single-remision path that always writes to Nube with actualizar set to true, unlike
        /// registrarRemisionSucursalFaltantes, which passes false.
        /// </summary>
        public void registrarRemisionSucursal(RemisionSucursal remisionSucursal)
        {
            registrarRemisiones(new List<RemisionSucursal> { remisionSucursal }, true, TipoConexion.Nube);
        }

        public IEnumerable<RemisionSucursal> remisionesSucursal(DateTime fecha, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fecha", fecha));
            // Compares only the calendar day of fechaCreacion with that of @fecha, so any time on
            // the given date matches. The parameters set above must stay in place, because
            // remisiones runs the query without resetting them.
            return remisiones(new ConsultaMovimientoSucursal().remisiones("date(A.fechaCreacion)=date(@fecha)", Tablas.FLUJO_REMISION).ToString(), tipoConexion);
        }

        /// <summary>
        /// Inserts this branch's remisiones on Nube first and then re-checks them. Returns true
        /// only when none is still missing afterwards, so the result confirms the insert rather
        /// than relying on its row count.
        /// </summary>
        public bool insertarRemisionesValidar(IEnumerable<RemisionSucursal> remisiones, long idSucursal)
        {
            // Remisiones of other branches are filtered out here before the insert, and again
            // inside remisionesNoExistentes.
            registrarRemisionSucursalFaltantes(remisiones.Where(x => x.idSucursal == idSucursal), TipoConexion.Nube);
            return !remisionesNoExistentes(remisiones, idSucursal, TipoConexion.Nube).Any();
        }

        /// <summary>
        /// Returns the branch's remisiones whose idRemision the chosen connection does not hold,
        /// projected to id, consecutivo and branch.
        /// </summary>
        public IEnumerable<ValidarRemisionSucursal> remisionesNoExistentes(IEnumerable<RemisionSucursal> remisiones, long idSucursal, TipoConexion tipoConexion)
        {
            List<RemisionSucursal> deLaSucursal = remisiones.Where(x => x.idSucursal == idSucursal).ToList();
            // With no remisiones for the branch there is nothing to look up, so no query runs.
            if (deLaSucursal.Count == 0)
            {
                return new List<ValidarRemisionSucursal>();
            }
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().remisionesExistentes(deLaSucursal.Select(x => x.idRemision)).ToString(), tipoConexion);
            // A null table is treated as no existing ids, so every remision of the branch would
            // then be reported missing.
            HashSet<long> existentes = new HashSet<long>(tabla == null ? new List<long>() : tabla.Rows.Cast<DataRow>().Select(dr => long.Parse(dr["idRemision"].ToString())));
            // Example: ids 10, 11 and 12 are sent, and 10 and 12 come back, so the result holds
            // only 11.
            return deLaSucursal.Where(x => !existentes.Contains(x.idRemision))
                .Select(x => new ValidarRemisionSucursal { idRemision = x.idRemision, consecutivo = x.consecutivo, idSucursal = x.idSucursal }).ToList();
        }

        /// <summary>
        /// Inserts through registrarRemisiones with actualizar false and returns its affected-row
        /// count, which is 0 when the sequence is empty.
        /// </summary>
        public int registrarRemisionSucursalFaltantes(IEnumerable<RemisionSucursal> remisiones, TipoConexion tipoConexion)
        {
            return registrarRemisiones(remisiones, false, tipoConexion);
        }

        public bool insertarRemisionesLectura(IEnumerable<RemisionSucursal> remisiones, long idSucursal)
        {
            // Builds one literal tuple per remision of this branch: idRemision 42 with
            // estatusFlujo 3 becomes (42,1,3). The values are numbers formatted into the SQL text
            // rather than parameters, and the middle 1 is fixed.
            List<string> valores = remisiones.Where(x => x.idSucursal == idSucursal).Select(x => string.Format("({0},1,{1})", x.idRemision, (int)x.estatusFlujo)).ToList();
            return insertarFlujosLectura(Tablas.FLUJO_REMISION_LECTURA, "idRemision", valores);
        }

        /// <summary>
        /// Same mapping as remisionesSucursal, but filtered by client and built with the
        /// reading-flow table name.
        /// </summary>
        public IEnumerable<RemisionSucursal> remisionesSucursalPorCliente(long idCliente, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            return remisiones(new ConsultaMovimientoSucursal().remisiones("A.idCliente=@idCliente", Tablas.FLUJO_REMISION_LECTURA).ToString(), tipoConexion);
        }

        /// <summary>
        /// Shared row mapper for both remision queries. It runs the query with whatever parameters
        /// the caller already placed, so callers must fill them first. Status columns are cast from
        /// their ints to EstatusVentas and FlujoPedido.
        /// </summary>
        private List<RemisionSucursal> remisiones(string consulta, TipoConexion tipoConexion)
        {
            List<RemisionSucursal> lista = new List<RemisionSucursal>();
            DataTable tabla = ExecuteReaderParameters(consulta, tipoConexion);
            if (tabla != null)
            {
                foreach (DataRow dr in tabla.Rows)
                {
                    lista.Add(new RemisionSucursal
                    {
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        idCliente = long.Parse(dr["idCliente"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        total = double.Parse(dr["total"].ToString()),
                        estatus = (EstatusVentas)int.Parse(dr["estatus"].ToString()),
                        estatusFlujo = (FlujoPedido)int.Parse(dr["estatusFlujo"].ToString())
                    });
                }
            }
            return lista;
        }

        private int registrarRemisiones(IEnumerable<RemisionSucursal> remisiones, bool actualizar, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            List<string> valores = new List<string>();
            foreach (RemisionSucursal remision in remisiones)
            {
                // Read before Add, so the suffix starts at 0 and equals the tuple's index in
                // valores.
                int i = valores.Count;
                valores.Add(string.Format("(@idRemision{0},@consecutivo{0},@idSucursal{0},@idCliente{0},@fechaCreacion{0},@total{0},@estatus{0})", i));
                parameters.Add(new MySqlParameter("@idRemision" + i, remision.idRemision));
                parameters.Add(new MySqlParameter("@consecutivo" + i, remision.consecutivo));
                parameters.Add(new MySqlParameter("@idSucursal" + i, remision.idSucursal));
                parameters.Add(new MySqlParameter("@idCliente" + i, remision.idCliente));
                parameters.Add(new MySqlParameter("@fechaCreacion" + i, remision.fechaCreacion));
                parameters.Add(new MySqlParameter("@total" + i, remision.total));
                parameters.Add(new MySqlParameter("@estatus" + i, (int)remision.estatus));
            }
            // An empty input returns 0 without touching the database.
            if (valores.Count == 0)
            {
                return 0;
            }
            // actualizar is handed to the statement builder, and the affected-row count is
            // returned unchanged.
            return ExecuteNonQuery(new ConsultaMovimientoSucursal().registrarRemisiones(valores, actualizar).ToString(), tipoConexion);
        }

        /// <summary>
        /// Runs a literal-values insert into the given flow table, always on Nube; an empty list
        /// returns true without a query.
        /// </summary>
        private bool insertarFlujosLectura(string tablaFlujo, string columnaId, List<string> valores)
        {
            if (valores.Count == 0)
            {
                return true;
            }
            // Emptied because the tuples carry their values inline and need no named parameters.
            parameters = new List<MySqlParameter>();
            // Any non-negative affected-row count counts as success, so 0 affected rows still
            // returns true.
            return ExecuteNonQuery(new ConsultaMovimientoSucursal().insertarFlujosLectura(tablaFlujo, columnaId, valores).ToString(), TipoConexion.Nube) >= 0;
        }
        #endregion

        #region Traspasos
        /// <summary>
        /// Marks traspasos in the flow table, keeping only those whose origin is this branch.
        /// Tuples are formed as for remisiones: idTraspaso 7 with estatusFlujo 2 gives (7,1,2).
        /// </summary>
        public bool insertarTraspasoLectura(IEnumerable<TraspasoSucursal> traspasos, long idSucursal)
        {
            List<string> valores = traspasos.Where(x => x.idSucursalOrigen == idSucursal).Select(x => string.Format("({0},1,{1})", x.idTraspaso, (int)x.estatusFlujo)).ToList();
            return insertarFlujosLectura(Tablas.FLUJO_TRASPASO, "idTraspaso", valores);
        }

        /// <summary>
        /// Lists traspasos for a date. consecutivo is both a bound parameter and an argument to the
        /// query builder, which shapes the SQL text from it.
        /// </summary>
        public IEnumerable<TraspasoSucursal> traspasosSucursal(DateTime fecha, int consecutivo, TipoConexion tipoConexion)
        {
            List<TraspasoSucursal> lista = new List<TraspasoSucursal>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fecha", fecha));
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().traspasos(consecutivo).ToString(), tipoConexion);
            if (tabla != null)
            {
                foreach (DataRow dr in tabla.Rows)
                {
                    lista.Add(new TraspasoSucursal
                    {
                        idTraspaso = long.Parse(dr["idTraspaso"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        idSucursalOrigen = long.Parse(dr["idSucursalOrigen"].ToString()),
                        idSucursalDestino = long.Parse(dr["idSucursalDestino"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        total = double.Parse(dr["total"].ToString()),
                        estatus = (EstatusVentas)int.Parse(dr["estatus"].ToString()),
                        estatusFlujo = (FlujoPedido)int.Parse(dr["estatusFlujo"].ToString())
                    });
                }
            }
            return lista;
        }
        #endregion

        #region Inventario
        /// <summary>
        /// Maps the inventory table into catalog rows. existencia and precio are parsed back as
        /// double from their text form with the current culture, the same culture ToString used to
        /// produce it.
        /// </summary>
        public IEnumerable<CatalogoInventarioSucursales> inventarioSucursal(bool mostrarPrecioSucursal)
        {
            List<CatalogoInventarioSucursales> lista = new List<CatalogoInventarioSucursales>();
            DataTable tabla = inventarioSucursalTabla(mostrarPrecioSucursal);
            if (tabla != null)
            {
                foreach (DataRow dr in tabla.Rows)
                {
                    lista.Add(new CatalogoInventarioSucursales
                    {
                        idProducto = long.Parse(dr["idProducto"].ToString()),
                        codigoInterno = dr["codigoInterno"].ToString(),
                        descripcion = dr["descripcion"].ToString(),
                        existencia = double.Parse(dr["existencia"].ToString()),
                        precio = double.Parse(dr["precio"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Always reads the Local connection for the branch that getIdSucursal returns;
        /// mostrarPrecioSucursal is only passed to the query builder.
        /// </summary>
        public DataTable inventarioSucursalTabla(bool mostrarPrecioSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", getIdSucursal()));
            return ExecuteReaderParameters(new ConsultaMovimientoSucursal().inventarioSucursal(mostrarPrecioSucursal).ToString(), TipoConexion.Local);
        }

        /// <summary>
        /// Runs the stock update on Nube for the given branch and returns the affected-row count.
        /// </summary>
        public int actualizarExistencia(long idSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            return ExecuteNonQuery(new ConsultaMovimientoSucursal().actualizarExistencia().ToString(), TipoConexion.Nube);
        }

        /// <summary>
        /// Reads prices for the current branch from the Local connection and returns the table
        /// without mapping.
        /// </summary>
        public DataTable preciosSucursal()
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", getIdSucursal()));
            return ExecuteReaderParameters(new ConsultaMovimientoSucursal().preciosSucursal().ToString(), TipoConexion.Local);
        }
        #endregion

        #region Envios
        /// <summary>
        /// Lists branch envíos on the chosen connection. estatus is read as FlujoPedido, and
        /// validarEnvios later compares it with the central value.
        /// </summary>
        public List<ValidarEnvioSucursal> enviosSucursal(long idSucursal, TipoConexion tipoConexion)
        {
            List<ValidarEnvioSucursal> lista = new List<ValidarEnvioSucursal>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().enviosSucursal().ToString(), tipoConexion);
            if (tabla != null)
            {
                foreach (DataRow dr in tabla.Rows)
                {
                    lista.Add(new ValidarEnvioSucursal
                    {
                        idEnvio = long.Parse(dr["idEnvio"].ToString()),
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        numeroViaje = int.Parse(dr["numeroViaje"].ToString()),
                        estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Compara los envíos de la sucursal con los de la central: regresa los que no existen allá o tienen otro estatus
        /// </summary>
        public List<ValidarEnvioSucursal> validarEnvios(List<ValidarEnvioSucursal> listaEnvios, long idSucursal)
        {
            // An empty list is returned as the same instance, without querying.
            if (listaEnvios.Count == 0)
            {
                return listaEnvios;
            }
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            // Central statuses are always read from Nube, for the listed envío ids only.
            DataTable tabla = ExecuteReaderParameters(new ConsultaMovimientoSucursal().estatusEnvios(listaEnvios.Select(x => x.idEnvio)).ToString(), TipoConexion.Nube);
            // Keyed by idEnvio, so ToDictionary throws ArgumentException if the central returns
            // the same id twice. A null table means no central records.
            Dictionary<long, FlujoPedido> central = tabla == null ? new Dictionary<long, FlujoPedido>()
                : tabla.Rows.Cast<DataRow>().ToDictionary(dr => long.Parse(dr["idEnvio"].ToString()), dr => (FlujoPedido)int.Parse(dr["estatus"].ToString()));
            // Writes existe and estatusCentral onto the caller's own objects, so the list passed
            // in is changed as well as filtered.
            foreach (ValidarEnvioSucursal envio in listaEnvios)
            {
                envio.existe = central.ContainsKey(envio.idEnvio);
                // Envíos that are missing at the central get FlujoPedido.Desconocido.
                envio.estatusCentral = envio.existe ? central[envio.idEnvio] : FlujoPedido.Desconocido;
            }
            // Example: envío 7 found with the same status is dropped, while envío 8, absent, and
            // envío 9, found with a different status, are both kept.
            return listaEnvios.Where(x => !x.existe || x.estatusCentral != x.estatus).ToList();
        }
        #endregion

        #region OT
        /// <summary>
        /// Returns the raw table from the Local connection for the given branch, with no mapping.
        /// </summary>
        public DataTable validarOT(long idSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            return ExecuteReaderParameters(new ConsultaMovimientoSucursal().validarOT().ToString(), TipoConexion.Local);
        }
        #endregion
    }
}
