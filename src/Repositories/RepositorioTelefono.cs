/*
 * Adds, updates, deletes and reads phone numbers attached to an entity in MySQL through the
 * inherited query helpers. The constructor builds the SQL texts once, and each method refills the
 * inherited parameters list before running one of them. On the main connection, adding a phone
 * with a zero id first derives an id from the model code and the server clock and writes it back
 * into the passed object. Reads turn each column into a string and parse it into new Telefono
 * objects. The duplicate-number check runs query text that ConsultaVarias produces, bound with the
 * number and the phone id. Listing all phones throws NotSupportedException.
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
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Clase para manejar los datos de la tabla telefonos
    /// </summary>
    public class RepositorioTelefono : RepositorioMaestro, IRepositorioTelefono
    {
        /// <summary>
        /// The SQL texts are built once in the constructor and reused by every call.
        /// </summary>
        StringBuilder insert;
        StringBuilder select;
        StringBuilder update;
        StringBuilder delete;
        StringBuilder selectObtenerId;
        StringBuilder validarNumeroExistente;
        StringBuilder selectTelefonoPorId;
        /// <summary>
        /// Constructor
        /// </summary>
        public RepositorioTelefono()
        {
            this.insert = new StringBuilder(string.Format("insert into {0} (idTelefono,idEntidad,codigoModelo,telefono,tipo,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,nombre) values (@idTelefono,@idEntidad,@codigoModelo,@telefono,@tipo,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@nombre)", Tablas.TELEFONO));
            // This select leaves out the user columns, so phones returned by telefonosEntidad
            // carry no creation or modification user. telefonoPorId reads them.
            this.select = new StringBuilder(string.Format("select idTelefono,idEntidad,codigoModelo,telefono,tipo,fechaCreacion,fechaModificacion,nombre from {0} where idEntidad=@idEntidad", Tablas.TELEFONO));
            // Because both idTelefono and idEntidad must match, a phone changes only when the
            // given entity owns it. codigoModelo, tipo and the creation fields are never updated.
            this.update = new StringBuilder(string.Format("update {0} set telefono=@telefono,usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion, nombre=@nombre where idTelefono=@idTelefono and idEntidad=@idEntidad", Tablas.TELEFONO));
            // Same id format as the balance repository. For example, a code of 3 gives "3"
            // followed by 16 digits of the server time, 17 digits in all.
            this.selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idTelefono");
            this.validarNumeroExistente = new StringBuilder(string.Format("select idTelefono from {0} where telefono=@telefono and idTelefono<>@idTelefono", Tablas.TELEFONO));
            this.selectTelefonoPorId = new StringBuilder(string.Format("select idTelefono,idEntidad,codigoModelo,telefono,tipo,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,nombre from {0} where idTelefono=@idTelefono", Tablas.TELEFONO));
            this.delete = new StringBuilder(string.Format("delete from {0} where idTelefono=@idTelefono", Tablas.TELEFONO));
        }

        /// <summary>
        /// Metodo para agregar un telefono
        /// </summary>
        /// <param name="telefono"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long entityAdd(Telefono telefono, TipoConexion tipoConexion)
        {
            // Returns the new or supplied id when the insert affects a row, and 0 otherwise.
            long result = 0;
            parameters = new List<MySqlParameter>();
            // The id is generated only for a phone with no id on the main connection. The prefix
            // comes from CODIGO_MODELO, while the row stores codigoModelo separately.
            if ((telefono.idTelefono == 0) && tipoConexion == TipoConexion.CONEXION_PRINCIPAL)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", telefono.CODIGO_MODELO));
                DataTable dataTable = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    // Returns 0 without inserting when the id query yields no row.
                    return result;
                }
                DataRow dr = dataTable.Rows[0];
                // The generated id is written back into the caller's object even if the insert
                // later affects no rows.
                telefono.idTelefono = long.Parse(dr["idTelefono"].ToString());
            }
            // Clearing drops @CODIGO_MODELO so that only the insert's own values are bound.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idTelefono", telefono.idTelefono));
            parameters.Add(new MySqlParameter("@idEntidad", telefono.idEntidad));
            parameters.Add(new MySqlParameter("@codigoModelo", telefono.codigoModelo));
            parameters.Add(new MySqlParameter("@telefono", telefono.telefono));
            parameters.Add(new MySqlParameter("@tipo", telefono.tipo));
            parameters.Add(new MySqlParameter("@usuarioCreacion", telefono.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", telefono.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", telefono.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", telefono.fechaModificacion));
            parameters.Add(new MySqlParameter("@nombre", telefono.nombre));
            var r = ExecuteNonQuery(insert.ToString(), tipoConexion, "");
            if (r > 0)
            {
                result = telefono.idTelefono;
            }
            return result;
        }

        /// <summary>
        /// Consulta de la lista completa de telefonos, no soportada
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Telefono> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Metodo para eliminar un telefono
        /// </summary>
        /// <param name="idTelefono"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public int entityRemove(long idTelefono, TipoConexion tipoConexion)
        {
            // Deletes by phone id alone, with no entity check. Returns the affected-row count,
            // which is 0 when the id does not exist.
            int result = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTelefono", idTelefono));
            result = ExecuteNonQuery(delete.ToString(), tipoConexion, "");
            return result;
        }

        /// <summary>
        /// Metodo para actualizar un telefono
        /// </summary>
        /// <param name="telefono"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long entityUpdate(Telefono telefono, TipoConexion tipoConexion)
        {
            // Returns the phone id when the statement reports an affected row and 0 otherwise,
            // which includes the case where the id belongs to another entity.
            long result = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTelefono", telefono.idTelefono));
            parameters.Add(new MySqlParameter("@idEntidad", telefono.idEntidad));
            parameters.Add(new MySqlParameter("@telefono", telefono.telefono));
            parameters.Add(new MySqlParameter("@usuarioModificacion", telefono.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", telefono.fechaModificacion));
            parameters.Add(new MySqlParameter("@nombre", telefono.nombre));
            var r = ExecuteNonQuery(update.ToString(), tipoConexion, "");
            if (r > 0)
            {
                result = telefono.idTelefono;
            }
            return result;
        }

        /// <summary>
        /// Metodo para consultar la lista de telefonos de una entidad
        /// </summary>
        /// <param name="idEntidad"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public IEnumerable<Telefono> telefonosEntidad(long idEntidad, TipoConexion tipoConexion)
        {
            // Returns an empty list, not null, when the entity has no phones or the query yields
            // no table.
            List<Telefono> telefonos = new List<Telefono>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEntidad", idEntidad));
            var dt = ExecuteReaderParameters(select.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // codigoModelo and tipo are parsed as int, and tipo is cast to TipoTelefono as
                    // it is. A NULL column becomes an empty string and makes the parse throw
                    // FormatException.
                    telefonos.Add(new Telefono
                    {
                        idTelefono = long.Parse(dr["idTelefono"].ToString()),
                        idEntidad = long.Parse(dr["idEntidad"].ToString()),
                        codigoModelo = int.Parse(dr["codigoModelo"].ToString()),
                        telefono = dr["telefono"].ToString(),
                        tipo = (TipoTelefono)int.Parse(dr["tipo"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        nombre = dr["nombre"].ToString()

                    });
                }
            }
            return telefonos;
        }

        /// <summary>
        /// Metodo para validar si un número de telefono ya esta registrado
        /// </summary>
        /// <param name="telefono"></param>
        /// <param name="idTelefono"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long validarTelefonoExistente(string telefono, long idTelefono, TipoConexion tipoConexion)
        {
            // The result is a flag, not an id: -1 when the query returns any row and 0 when it
            // returns none or no table.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@telefono", telefono));
            parameters.Add(new MySqlParameter("@idTelefono", idTelefono));

            // ConsultaVarias builds the query text from the phone id, and the @telefono and
            // @idTelefono values set above are bound to it.
            DataTable dt = ExecuteReaderParameters(new ConsultaVarias().validarTelefonoExistente(idTelefono).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Metodo para consultar el telefono por id
        /// </summary>
        /// <param name="idTelefono"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public Telefono telefonoPorId(long idTelefono, TipoConexion tipoConexion)
        {
            // Unlike telefonosEntidad, this also reads the creation and modification users.
            // Returns null when the id is not found, and reads only the first row.
            Telefono telefono = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTelefono", idTelefono));
            var dt = ExecuteReaderParameters(selectTelefonoPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                telefono = new Telefono();
                DataRow dr = dt.Rows[0];
                telefono.idTelefono = long.Parse(dr["idTelefono"].ToString());
                telefono.idEntidad = long.Parse(dr["idEntidad"].ToString());
                telefono.codigoModelo = int.Parse(dr["codigoModelo"].ToString());
                telefono.telefono = dr["telefono"].ToString();
                telefono.tipo = (TipoTelefono)int.Parse(dr["tipo"].ToString());
                telefono.usuarioCreacion = dr["usuarioCreacion"].ToString();
                telefono.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                telefono.usuarioModificacion = dr["usuarioModificacion"].ToString();
                telefono.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                telefono.nombre =  dr["nombre"].ToString();

            }
            return telefono;
        }
    }
}
