/*
 * Stores and loads people in a MySQL table through RepositorioMaestro's helpers. It uses insert
 * and by-id select SQL built in the constructor, plus update text taken from ConsultaPersona.
 * Adding can first ask the database for a new numeric id, made from the entity's CODIGO_MODELO
 * prefix and the current timestamp. It then inserts the row with that id and writes the id back
 * onto the Persona. Each method sets the inherited parameters list before calling
 * ExecuteReaderParameters or ExecuteNonQuery, which take only SQL text and a connection type, so
 * values reach the command through that shared field.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common;
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using Common.Querys;

#endregion Usings

namespace DataAccess.Repositories
{
    /// <summary>
    /// Repositorio de la entidad de Persona
    /// </summary>
    public class RepositorioPersona : RepositorioMaestro, IRepositorioPersona
    {
        #region Atributos

        /// <summary>
        /// Query para registrar una persona
        /// </summary>
        private StringBuilder insert;

        /// <summary>
        /// Query para obtener un ID de una persona
        /// </summary>
        private StringBuilder selectObtenerId;

        /// <summary>
        /// Consultar una persona por ID
        /// </summary>
        private StringBuilder selectPersonaPorId;
        #endregion Atributos

        #region Constructor

        /// <summary>
        /// Builds the three SQL strings once per instance. The table name comes from
        /// Common.Objetos.Tablas.PERSONA, and every value is a named @ parameter.
        /// </summary>
        public RepositorioPersona()
        {
            this.insert = new StringBuilder(String.Format("insert into {0} (idPersona,nombre,apellidoPaterno,apellidoMaterno,fechaNacimiento,curp,rfc,tipoPersona,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion) values (@idPersona,@nombre,@apellidoPaterno,@apellidoMaterno,@fechaNacimiento,@curp,@rfc,@tipoPersona,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion)", Common.Objetos.Tablas.PERSONA));
            // NOW(3) formatted with %Y%m%d%H%i%s%f gives 14 date-time digits followed by 6
            // fractional-second digits. left(...,16) keeps the date-time plus the first two
            // fraction digits, which are hundredths of a second, and CONCAT puts the
            // @CODIGO_MODELO prefix in front.
            this.selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPersona");
            this.selectPersonaPorId = new StringBuilder(String.Format("select idPersona, nombre, apellidoPaterno, apellidoMaterno, fechaNacimiento, curp, rfc, tipoPersona, usuarioCreacion, fechaCreacion, usuarioModificacion, fechaModificacion from {0} where idPersona=@idPersona", Common.Objetos.Tablas.PERSONA));
        }

        #endregion Constructor

        #region Métodos

        /// <summary>
        /// Agrega una persona
        /// </summary>
        /// <param name="persona">persona que se agrega</param>
        /// <param name="tipoConexion">Si la operación es en una transacción o no</param>
        /// <returns>ID de la persona agregada</returns>
        public long entityAdd(Persona persona, TipoConexion tipoConexion)
        {
            long recordsAdded = 0;
            int filasAfectadas;

            // An id is generated only when the Persona has none (0) and the call runs outside a
            // transaction. Otherwise the caller's idPersona is inserted as it is.
            if (persona.idPersona == 0 && tipoConexion == TipoConexion.TransaccionNo)
            {
                this.parameters = new List<MySqlParameter>();
                this.parameters.Add(new MySqlParameter("@CODIGO_MODELO", persona.CODIGO_MODELO));
                DataTable tabla = ExecuteReaderParameters(this.selectObtenerId.ToString(), tipoConexion);
                // If the id query returns no row, the method returns 0 without inserting anything.
                if (tabla == null || tabla.Rows.Count == 0)
                {
                    return recordsAdded;
                }

                DataRow row = tabla.Rows[0];
                // The prefix and the 16 timestamp digits are parsed as one long, so CODIGO_MODELO
                // must be digits and the whole number must fit in a long, or long.Parse throws.
                // The generated id is written back onto the caller's Persona.
                persona.idPersona = long.Parse(row["idPersona"].ToString());
            }

            // Clear removes the @CODIGO_MODELO value the id query used, leaving only the insert's
            // twelve values.
            this.parameters.Clear();
            this.parameters.Add(new MySqlParameter("@idPersona", persona.idPersona)); 
            // nombre, both surnames and rfc are upper-cased, while curp is stored as given. A null
            // value in any upper-cased field throws NullReferenceException before the insert runs.
            this.parameters.Add(new MySqlParameter("@nombre", persona.nombre.ToUpper()));
            this.parameters.Add(new MySqlParameter("@apellidoPaterno", persona.apellidoPaterno.ToUpper()));
            this.parameters.Add(new MySqlParameter("@apellidoMaterno", persona.apellidoMaterno.ToUpper()));
            this.parameters.Add(new MySqlParameter("@fechaNacimiento", persona.fechaNacimiento));
            this.parameters.Add(new MySqlParameter("@curp", persona.curp));
            this.parameters.Add(new MySqlParameter("@rfc", persona.rfc.ToUpper()));
            // Only the tipoPersona code of the catalogue object is stored, so persona.tipoPersona
            // must not be null.
            this.parameters.Add(new MySqlParameter("@tipoPersona", persona.tipoPersona.tipoPersona));
            this.parameters.Add(new MySqlParameter("@usuarioCreacion", persona.usuarioCreacion));
            this.parameters.Add(new MySqlParameter("@fechaCreacion", persona.fechaCreacion));
            this.parameters.Add(new MySqlParameter("@usuarioModificacion", persona.usuarioModificacion));
            this.parameters.Add(new MySqlParameter("@fechaModificacion", persona.fechaModificacion));

            filasAfectadas = ExecuteNonQuery(this.insert.ToString(), tipoConexion);

            // The method returns the person's id when at least one row was inserted, otherwise 0.
            // Callers get an id, not a row count.
            if (filasAfectadas > 0)
            {
                recordsAdded = persona.idPersona;
            }

            return recordsAdded;
        }

        /// <summary>
        /// Actualiza los datos de la persona
        /// </summary>
        /// <param name="persona">Persona que se actualiza</param>
        /// <param name="tipoConexion">Si la operación es en una transacción o no</param>
        /// <returns>ID de la persona actualizada</returns>
        public long entityUpdate(Persona persona, TipoConexion tipoConexion)
        {
            long recordsAdded = 0;

            // The SQL text comes from ConsultaPersona. Only personal data and modification user
            // and date are bound; the creation user and date are not.
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@nombre", persona.nombre.ToUpper()));
            this.parameters.Add(new MySqlParameter("@apellidoPaterno", persona.apellidoPaterno.ToUpper()));
            this.parameters.Add(new MySqlParameter("@apellidoMaterno", persona.apellidoMaterno.ToUpper()));
            this.parameters.Add(new MySqlParameter("@fechaNacimiento", persona.fechaNacimiento));
            this.parameters.Add(new MySqlParameter("@curp", persona.curp));
            this.parameters.Add(new MySqlParameter("@rfc", persona.rfc.ToUpper()));
            this.parameters.Add(new MySqlParameter("@tipoPersona", persona.tipoPersona.tipoPersona));
            this.parameters.Add(new MySqlParameter("@usuarioModificacion", persona.usuarioModificacion));
            this.parameters.Add(new MySqlParameter("@fechaModificacion", persona.fechaModificacion));
            this.parameters.Add(new MySqlParameter("@idPersona", persona.idPersona));

            // A match returns idPersona, and zero affected rows returns 0.
            int filasAfectadas = ExecuteNonQuery(new ConsultaPersona().actualizarPersona().ToString(), tipoConexion);

            if (filasAfectadas > 0)
            {
                recordsAdded = persona.idPersona;
            }

            return recordsAdded;
        }

        /// <summary>
        /// Obtiene a una persona de la base de datos por su ID
        /// </summary>
        /// <param name="idPersona">El ID de la persona</param>
        /// <param name="tipoConexion">Si la operación es en una transacción o no</param>
        /// <returns>La persona con el ID especificado</returns>
        public Persona personaPorId(long idPersona, TipoConexion tipoConexion)
        {
            Persona persona = null;

            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idPersona", idPersona));
            // The caller's tipoConexion is passed through to the read.
            DataTable tabla = ExecuteReaderParameters(this.selectPersonaPorId.ToString(), tipoConexion);
            if (tabla != null && tabla.Rows.Count > 0)
            {
                persona = new Persona();
                DataRow row = tabla.Rows[0];
                persona.idPersona = long.Parse(row["idPersona"].ToString());
                persona.nombre = row["nombre"].ToString();
                persona.apellidoPaterno = row["apellidoPaterno"].ToString();
                persona.apellidoMaterno = row["apellidoMaterno"].ToString();
                // Dates are parsed from the DataRow's string form with Convert.ToDateTime, which
                // follows the current culture. A null date becomes an empty string, which makes
                // the parse throw.
                persona.fechaNacimiento = Convert.ToDateTime(row["fechaNacimiento"].ToString());
                persona.curp = row["curp"].ToString();
                persona.rfc = row["rfc"].ToString();
                // tipoPersona is rebuilt with only its code; its other catalogue fields stay at
                // defaults.
                persona.tipoPersona = new CatalogoTipoPersona()
                {
                    tipoPersona = row["tipoPersona"].ToString()
                };
                persona.usuarioCreacion = row["usuarioCreacion"].ToString();
                persona.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                persona.usuarioModificacion = row["usuarioModificacion"].ToString();
                persona.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                // domicilios is set to an empty list; no addresses are read here.
                persona.domicilios = new List<Domicilio>();
            }

            return persona;
        }

 
        #endregion Métodos

        public IEnumerable<Persona> entityList()
        {
            // Listing and removal are not offered here; both calls throw NotSupportedException.
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
