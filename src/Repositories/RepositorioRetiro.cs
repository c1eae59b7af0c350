/*
 * Stores and reads cash withdrawals and the per-user daily balance they draw on, using
 * parameterised MySQL statements built once in the constructor. Each working method refills the
 * inherited parameters list and then runs one of those statements through the base class's reader
 * or non-query helpers. That list is shared state that every call overwrites, so two calls on one
 * instance must not run at the same time. guardarRetiroDiario opens or tops up a daily balance and
 * logs each change in the income detail table. guardarRetiro records a withdrawal and subtracts it
 * from that balance, and the other methods read withdrawals and income details or mark a
 * withdrawal as printed.
 */
using System;
using Common.Entities;
using MySql.Data.MySqlClient;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Common.Objetos;
using Common.Listas;
using System.Linq;
using Common.ValueObjects;
using DataAccess.Contracts;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements the withdrawal contract and the generic repository contract; of the generic
    /// members, only entityAdd does any work.
    /// </summary>
    public class RepositorioRetiro:RepositorioMaestro,IRepositorioRetiro,IRepositorioGenerico<Common.Entities.Retiro>
    {
        StringBuilder selectObtenerId;
        StringBuilder insertRetiro;
        StringBuilder insertRetiroDiario;
        StringBuilder updateRetiroDiario;
        StringBuilder selectBuscarRetiroDiario;
        StringBuilder updateRetiroDiarioRegistrado;
        StringBuilder selectBuscarRetiros;
        StringBuilder updateImpreso;
        StringBuilder selectDetalleIngresos;

        /// <summary>
        /// Table names come from the Tablas constants, so each statement text is fixed for the life
        /// of the instance and only parameter values change per call.
        /// </summary>
        public RepositorioRetiro()
        {
            // NOW(3) has millisecond precision, so %f yields six digits ending in 000;
            // left(...,16) keeps the 14 date-time digits plus the first two fraction digits, i.e.
            // hundredths of a second. With a prefix of 12 the id is 12 followed by those 16
            // digits, 18 digits in all. Two calls with the same prefix in the same hundredth of a
            // second produce the same id.
            this.selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRetiro, obtenerSecuenciaRetiro('RETIRO',@idSucursal,@usuarioReportar) as consecutivo");

            this.insertRetiro = new StringBuilder(string.Format("insert into {0} "
                + "(idRetiro,identificador,consecutivo,"
                + "montoRetirado,idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,usuarioReportar,usuarioAutoriza,montoDisponible) "
                + "values (@idRetiro,@identificador,@consecutivo,"
                + "@montoRetirado,@idSucursal,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@usuarioReportar,@usuarioAutoriza,@montoDisponible)", Tablas.RETIRO));

            this.insertRetiroDiario = new StringBuilder(string.Format("insert into {0} "
                + "(identificador,consecutivo,"
                + "montoActual,montoRetirado,idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,usuarioReportar) "
                + "values (@identificador,@consecutivo,"
                + "@montoActual,@montoRetirado,@idSucursal,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@usuarioReportar)", Tablas.RETIRO_DIARIO));

            // Overwrites montoActual with a total computed in C#, and matches on idRetiroDiario,
            // identificador and usuarioReportar but not on branch.
            this.updateRetiroDiario = new StringBuilder(string.Format("update {0} set montoActual=@montoActual where "
                + "idRetiroDiario=@idRetiroDiario and identificador=@identificador and usuarioReportar=@usuarioReportar", Tablas.RETIRO_DIARIO));

            // The balance is adjusted inside SQL: with montoActual 700, montoRetirado 0 and
            // @montoRetirado 300 the row becomes 400 and 300. Every row matching identificador,
            // branch and user is changed.
            this.updateRetiroDiarioRegistrado = new StringBuilder(string.Format("update {0} set montoActual=montoActual-@montoRetirado, "
                + "montoRetirado=montoRetirado+@montoRetirado where "
                + "identificador=@identificador and idSucursal=@idSucursal and usuarioReportar=@usuarioReportar", Tablas.RETIRO_DIARIO));

            this.selectBuscarRetiroDiario = new StringBuilder(string.Format("select idRetiroDiario,identificador,consecutivo,montoActual,montoRetirado,"
                +"idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,usuarioReportar from {0} where "
                +"identificador=@identificador and idSucursal=@idSucursal and usuarioReportar=@usuarioReportar", Tablas.RETIRO_DIARIO));

            this.selectBuscarRetiros = new StringBuilder(string.Format("select idRetiro,identificador,consecutivo,montoRetirado,"
                +"idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,usuarioReportar,usuarioAutoriza,montoDisponible,"
                +"numeroImpresion from {0} where "
                +"identificador=@identificador and idSucursal=@idSucursal and usuarioReportar=@usuarioReportar", Tablas.RETIRO));

            // Each call adds one to numeroImpresion, so reprints count up 0, 1, 2; the row is
            // matched by identificador, branch and consecutivo, not by user.
            this.updateImpreso = new StringBuilder(string.Format("update {0} set impreso=1, numeroImpresion=numeroImpresion+1,impresora=@impresora,"
                +"maquinaImpresion=@maquinaImpresion where "
                +"identificador=@identificador and idSucursal=@idSucursal and consecutivo=@consecutivo",Tablas.RETIRO));

            // order by 1 sorts on the first selected column, idDetalleIngreso, descending, so the
            // highest id comes first.
            this.selectDetalleIngresos = new StringBuilder(string.Format("select idDetalleIngreso,identificador,usuarioCorte,monto,"
                + "descripcion,montoNuevo,usuarioCreacion,fechaCreacion from {0} where "
                + "identificador=@identificador and usuarioCorte=@usuarioCorte order by 1 desc",Tablas.DETALLE_INGRESO));
        }

        /// <summary>
        /// Inserts one withdrawal and returns its idRetiro, or 0 when the id lookup returns no row
        /// or the insert affects no rows.
        /// </summary>
        public long entityAdd(Common.Entities.Retiro retiro, TipoConexion tipoConexion)
        {
            var id = (long)0;
            parameters = new List<MySqlParameter>();

            // A fresh id is generated only when the entity has none and the GENERAL connection is
            // used; otherwise the caller's idRetiro is inserted as it is. The consecutivo from the
            // lookup is ignored here, so retiro.consecutivo must already be set.
            if (retiro.idRetiro == 0 && tipoConexion == TipoConexion.GENERAL)
            {
                
                this.parameters.Add(new MySqlParameter("@CODIGO_MODELO", retiro.CODIGO_MODELO));
                this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
                this.parameters.Add(new MySqlParameter("@usuarioReportar", retiro.usuarioReportar));
                var dt = ExecuteReaderParameters(this.selectObtenerId.ToString(), tipoConexion);

                if (dt == null || dt.Rows.Count == 0)
                {
                    return id;
                }
                var row = dt.Rows[0];

                // long.Parse throws if the generated string is not all digits or exceeds the long
                // range, so @CODIGO_MODELO must be numeric and short enough that prefix plus 16
                // digits stays within 19 digits and below 9223372036854775807.
                retiro.idRetiro = long.Parse(row["idRetiro"].ToString());
            }

            // Clear drops the lookup parameters so the insert sees only its own names; on the path
            // that skips the lookup the list is already empty.
            parameters.Clear();
            this.parameters.Add(new MySqlParameter("@idRetiro", retiro.idRetiro));
            this.parameters.Add(new MySqlParameter("@identificador", retiro.identificador));
            this.parameters.Add(new MySqlParameter("@consecutivo", retiro.consecutivo));
            this.parameters.Add(new MySqlParameter("@montoRetirado", retiro.montoRetirado));
            this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
            this.parameters.Add(new MySqlParameter("@usuarioCreacion", retiro.usuarioCreacion));
            this.parameters.Add(new MySqlParameter("@fechaCreacion", retiro.fechaCreacion));
            this.parameters.Add(new MySqlParameter("@usuarioModificacion", retiro.usuarioModificacion));
            this.parameters.Add(new MySqlParameter("@fechaModificacion", retiro.fechaModificacion));
            this.parameters.Add(new MySqlParameter("@usuarioReportar", retiro.usuarioReportar));
            this.parameters.Add(new MySqlParameter("@usuarioAutoriza", retiro.usuarioAutoriza));
            this.parameters.Add(new MySqlParameter("@montoDisponible", retiro.montoDisponible));

            var result = ExecuteNonQuery(this.insertRetiro.ToString(), tipoConexion, "");

            if (result > 0)
            {
                id = retiro.idRetiro;
            }

            return id;
        }

        /// <summary>
        /// Creates or tops up the daily balance for one identificador, branch and user, and writes
        /// a matching DETALLE_INGRESO row in the same batched statement. Returns the input when a
        /// row is created, the stored row with its new total when one is updated, and null when
        /// nothing was affected.
        /// </summary>
        public RetiroDiario guardarRetiroDiario(RetiroDiario retiroDiario, TipoConexion tipoConexion)
        {
            this.parameters = new List<MySqlParameter>();
            // buscarRetiroDiario replaces the parameters list itself, so the Clear below removes
            // its search parameters before the write parameters are added.
            var temp = buscarRetiroDiario(retiroDiario, tipoConexion);//BUSCAR RETIRO DIARIO

            this.parameters.Clear();
            // These three parameters are used by both the insert batch and the update batch, so
            // they are added before the branch.
            this.parameters.Add(new MySqlParameter("@descripcion", retiroDiario.descripcion));
            this.parameters.Add(new MySqlParameter("@usuarioCreacion", retiroDiario.usuarioCreacion));
            this.parameters.Add(new MySqlParameter("@fechaCreacion", retiroDiario.fechaCreacion));

            if (temp == null)//NO EXISTE EL RETIRO DIARIO, SE INSERTA NUEVO
            {
                //INSERTAR RETIRO DIARIO Y DETALLE DE INGRESO
                this.parameters.Add(new MySqlParameter("@identificador", retiroDiario.identificador));
                this.parameters.Add(new MySqlParameter("@consecutivo", retiroDiario.consecutivo));
                this.parameters.Add(new MySqlParameter("@montoActual", retiroDiario.montoActual));
                this.parameters.Add(new MySqlParameter("@montoRetirado", retiroDiario.montoRetirado));
                this.parameters.Add(new MySqlParameter("@idSucursal", retiroDiario.sucursal.idSucursal));
                this.parameters.Add(new MySqlParameter("@usuarioModificacion", retiroDiario.usuarioModificacion));
                this.parameters.Add(new MySqlParameter("@fechaModificacion", retiroDiario.fechaModificacion));
                this.parameters.Add(new MySqlParameter("@usuarioReportar", retiroDiario.usuarioReportar));
                // On a first deposit the whole montoActual is both the logged amount and the new
                // total, and usuarioCorte is filled from @usuarioReportar; a montoActual of 500
                // logs monto 500 and montoNuevo 500.
                var sentencia = new StringBuilder(this.insertRetiroDiario.ToString()).Append($";"
                    + $"insert into {Tablas.DETALLE_INGRESO} (identificador,usuarioCorte,monto,descripcion,montoNuevo,usuarioCreacion,fechaCreacion) "
                    + $"values (@identificador,@usuarioReportar,@montoActual,@descripcion,@montoActual,@usuarioCreacion,@fechaCreacion)");

                var result = ExecuteNonQuery(sentencia.ToString(), tipoConexion, "");

                if (result > 0)
                {
                    return retiroDiario;
                }
            }
            else//SI EXISTE EL RETIRO DIARIO, SE MODIFICA
            {
                // With a stored total of 500 and montoAumentar 200 the new total is 700, and the
                // detail row logs monto 200 with montoNuevo 700. The sum is computed here from the
                // value read earlier, not in SQL.
                temp.montoActual = temp.montoActual + retiroDiario.montoAumentar;
                this.parameters.Add(new MySqlParameter("@idRetiroDiario",temp.idRetiroDiario));
                this.parameters.Add(new MySqlParameter("@identificador", temp.identificador));
                this.parameters.Add(new MySqlParameter("@montoActual", temp.montoActual));
                this.parameters.Add(new MySqlParameter("@usuarioReportar", retiroDiario.usuarioReportar));
                this.parameters.Add(new MySqlParameter("@montoAumentar", retiroDiario.montoAumentar));
                //ACTUALIZAR RETIRO DIARIO Y DETALLE DE INGRESO
                var sentencia = new StringBuilder(this.updateRetiroDiario.ToString()).Append($";"
                    +$"insert into {Tablas.DETALLE_INGRESO} (identificador,usuarioCorte,monto,descripcion,montoNuevo,usuarioCreacion,fechaCreacion) "
                    + $"values (@identificador,@usuarioReportar,@montoAumentar,@descripcion,@montoActual,@usuarioCreacion,@fechaCreacion)");

                var result = ExecuteNonQuery(sentencia.ToString(), tipoConexion, "");

                if (result > 0)
                {
                    // The returned row came from buscarRetiroDiario, which does not fill
                    // montoAumentar, so the increment is copied onto it for the caller.
                    temp.montoAumentar = retiroDiario.montoAumentar;
                    return temp;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the first matching daily balance as a RetiroDiario, or null when there is none;
        /// if several rows match, only the first is read. descripcion and montoAumentar keep their
        /// defaults.
        /// </summary>
        public RetiroDiario buscarRetiroDiario(RetiroDiario retiroDiario, TipoConexion tipoConexion)
        {
            var temp = (RetiroDiario)null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", retiroDiario.identificador));
            parameters.Add(new MySqlParameter("@idSucursal", retiroDiario.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@usuarioReportar", retiroDiario.usuarioReportar));

            var dt = this.ExecuteReaderParameters(this.selectBuscarRetiroDiario.ToString(), tipoConexion);

            if (dt == null || dt.Rows.Count == 0)
            {
                return temp;
            }
            temp = new RetiroDiario();
            var row = dt.Rows[0];
            // A DBNull column turns into an empty string through ToString, and int.Parse,
            // double.Parse or long.Parse then throws FormatException, so these columns must not be
            // null.
            temp.idRetiroDiario = int.Parse(row["idRetiroDiario"].ToString());
            temp.identificador = int.Parse(row["identificador"].ToString());
            temp.consecutivo = int.Parse(row["consecutivo"].ToString());
            temp.montoActual = double.Parse(row["montoActual"].ToString());
            temp.montoRetirado = double.Parse(row["montoRetirado"].ToString());
            temp.sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()) };
            temp.usuarioCreacion = row["usuarioCreacion"].ToString();
            temp.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
            temp.usuarioModificacion = row["usuarioModificacion"].ToString();
            temp.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
            temp.usuarioReportar = row["usuarioReportar"].ToString();

            return temp;
        }

        /// <summary>
        /// The generic list, remove and update operations are not provided by this repository and
        /// throw NotSupportedException when called.
        /// </summary>
        public IEnumerable<Common.Entities.Retiro> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Common.Entities.Retiro retiro, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Records a withdrawal and charges it to the daily balance, returning the new consecutivo
        /// on success and 0 otherwise.
        /// </summary>
        public int guardarRetiro(Retiro retiro, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@CODIGO_MODELO", retiro.CODIGO_MODELO));
            this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
            this.parameters.Add(new MySqlParameter("@usuarioReportar", retiro.usuarioReportar));

            // Only the consecutivo column is used from this lookup; the generated idRetiro is not,
            // so the insert stores retiro.idRetiro exactly as the caller supplied it.
            var dt = ExecuteReaderParameters(this.selectObtenerId.ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                // The consecutivo from the database overwrites whatever the caller set, and it is
                // also the value returned.
                retiro.consecutivo = int.Parse(row["consecutivo"].ToString());
                parameters.Clear();
                this.parameters.Add(new MySqlParameter("@idRetiro", retiro.idRetiro));
                this.parameters.Add(new MySqlParameter("@identificador", retiro.identificador));
                this.parameters.Add(new MySqlParameter("@consecutivo", retiro.consecutivo));
                this.parameters.Add(new MySqlParameter("@montoRetirado", retiro.montoRetirado));
                this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
                this.parameters.Add(new MySqlParameter("@usuarioCreacion", retiro.usuarioCreacion));
                this.parameters.Add(new MySqlParameter("@fechaCreacion", retiro.fechaCreacion));
                this.parameters.Add(new MySqlParameter("@usuarioModificacion", retiro.usuarioModificacion));
                this.parameters.Add(new MySqlParameter("@fechaModificacion", retiro.fechaModificacion));
                this.parameters.Add(new MySqlParameter("@usuarioReportar", retiro.usuarioReportar));
                this.parameters.Add(new MySqlParameter("@usuarioAutoriza", retiro.usuarioAutoriza));
                this.parameters.Add(new MySqlParameter("@montoDisponible", retiro.montoDisponible));

                var result = ExecuteNonQuery(this.insertRetiro.ToString(), tipoConexion, "");

                if (result > 0)
                {
                    parameters.Clear();
                    this.parameters.Add(new MySqlParameter("@montoRetirado", retiro.montoRetirado));
                    this.parameters.Add(new MySqlParameter("@identificador", retiro.identificador));
                    this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
                    this.parameters.Add(new MySqlParameter("@usuarioReportar", retiro.usuarioReportar));

                    // The insert and this balance update run as separate statements. If no daily
                    // row matches, the update affects nothing and 0 is returned even though the
                    // withdrawal row has already been stored.
                    result = ExecuteNonQuery(this.updateRetiroDiarioRegistrado.ToString(), tipoConexion, "");

                    if (result > 0)
                    {
                        return retiro.consecutivo;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns every withdrawal for the identificador, branch and user, or an empty list when
        /// the query yields null or no rows. There is no order by, so the list follows the row
        /// order the server returns.
        /// </summary>
        public IEnumerable<Retiro> buscarRetirosDiarios(RetiroDiario retiroDiario, TipoConexion tipoConexion)
        {
            var temp = new List<Retiro>();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", retiroDiario.identificador));
            parameters.Add(new MySqlParameter("@idSucursal", retiroDiario.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@usuarioReportar", retiroDiario.usuarioReportar));

            var dt = this.ExecuteReaderParameters(this.selectBuscarRetiros.ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach(DataRow row in dt.Rows)
                {
                    temp.Add(new Retiro()
                    {
                        idRetiro = long.Parse(row["idRetiro"].ToString()),
                        identificador = int.Parse(row["identificador"].ToString()),
                        consecutivo = int.Parse(row["consecutivo"].ToString()),
                        montoRetirado = double.Parse(row["montoRetirado"].ToString()),
                        sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()) },
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        usuarioModificacion = row["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                        usuarioReportar = row["usuarioReportar"].ToString().ToUpper(),
                        usuarioAutoriza = row["usuarioAutoriza"].ToString().ToUpper(),
                        montoDisponible = double.Parse(row["montoDisponible"].ToString()),
                        numeroImpresion = int.Parse(row["numeroImpresion"].ToString())
                    });
                }
            }
            
            return temp;
        }

        /// <summary>
        /// Marks one withdrawal as printed and records the printer and machine, returning the
        /// number of affected rows, or 0 for any result that is not positive.
        /// </summary>
        public int actualizarNumeroImpresion(Retiro retiro, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idSucursal", retiro.sucursal.idSucursal));
            this.parameters.Add(new MySqlParameter("@identificador", retiro.identificador));
            this.parameters.Add(new MySqlParameter("@consecutivo", retiro.consecutivo));
            this.parameters.Add(new MySqlParameter("@impresora", retiro.impresora));
            this.parameters.Add(new MySqlParameter("@maquinaImpresion", retiro.maquinaImpresion));

            var result = ExecuteNonQuery(this.updateImpreso.ToString(), tipoConexion, "");

            if (result > 0)
            {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Returns the raw DataTable of income detail rows for one identificador and usuarioCorte,
        /// highest idDetalleIngreso first.
        /// </summary>
        public DataTable detallesIngresos(int identificador,string usuarioCorte, TipoConexion tipoConexion)
        {
            var temp = new List<DetalleIngreso>();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", identificador));
            parameters.Add(new MySqlParameter("@usuarioCorte", usuarioCorte));

            // Unlike the other readers here, this result is passed through without a null or empty
            // check, so callers must handle both.
            var dt = this.ExecuteReaderParameters(this.selectDetalleIngresos.ToString(), tipoConexion);

            return dt;
        }
    }
}
