/*
 * Manages sucursal rows: a short list for selection controls and listings, a full lookup by id
 * joined with the estado table for the state's name, an insert that can choose the next id itself,
 * and an update. Reads use ExecuteReader, or ExecuteReaderParameters when the query carries
 * @idSucursal. Writes replace the inherited parameters list with named values and then call
 * ExecuteNonQuery; the update takes its SQL from ConsultaSucursal instead of a field here. Text
 * fields are case-converted on the way in, and entityList converts them again on the way out.
 * Insert and update return the branch id when the statement reports a positive result, and 0
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Entities;
using DataAccess.Contracts;
using Common.ValueObjects;
using Common.Objetos;
using MySql.Data.MySqlClient;
using Common.Querys;

namespace DataAccess.Repositories
{
    public class RepositorioSucursal : RepositorioMaestro, IRepositorioSucursal
    {
        private StringBuilder insert;
        private StringBuilder select;
        /// <summary>
        /// Because of the inner join, a sucursal whose idEstado has no match in the estado table
        /// yields no row, and sucursalPorId returns null for it.
        /// </summary>
        private StringBuilder selectSucursalPorId;
        /// <summary>
        /// Ids are not generated by the table: the next id is the current maximum plus 10, and
        /// ifnull makes it 10 for an empty table; with a maximum of 30 the next id is 40.
        /// </summary>
        private StringBuilder selectObtenerId;

        public RepositorioSucursal()
        {
            insert = new StringBuilder(string.Format("insert into {0} (idSucursal,descripcion,telefono,propietario,correo,fax,rfc,cp,idEmpresa,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,abreviatura,idEstado) values (@idSucursal,@descripcion,@telefono,@propietario,@correo,@fax,@rfc,@cp,@idEmpresa,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@abreviatura,@idEstado)", Tablas.SUCURSAL));
            // Only these seven columns are read, so catalogo and entityList can fill no other
            // fields.
            select = new StringBuilder(string.Format("select idSucursal, descripcion, telefono, propietario, correo, rfc, abreviatura from {0}", Tablas.SUCURSAL));
            selectSucursalPorId = new StringBuilder(string.Format("select A.idSucursal,A.descripcion,A.telefono,A.propietario,A.correo,A.fax,A.rfc,A.cp,A.idEmpresa,A.fechaCreacion,A.usuarioCreacion,A.fechaModificacion,A.usuarioModificacion,A.abreviatura,B.idEstado, B.descripcion as estado from {0} A inner join {1} B on (A.idEstado=B.idEstado) where idSucursal=@idSucursal", Tablas.SUCURSAL, Tablas.ESTADO));
            selectObtenerId = new StringBuilder(string.Format("select ifnull(max(idSucursal),0)+10 as idSucursal from {0}", Tablas.SUCURSAL));
        }

        public IEnumerable<Sucursal> catalogo(bool esCombo)
        {
            List<Sucursal> lstSucursal = new List<Sucursal>();

            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);

            if (esCombo)
            {
                // abreviatura gets an empty string so the prompt entry has the same non-null text
                // fields as the data rows.
                lstSucursal.Add(new Sucursal { idSucursal = -1, descripcion = "SELECCIONE...", abreviatura = "" });
            }

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow da in resultado.Rows)
                {
                    lstSucursal.Add(new Sucursal
                    {
                        idSucursal = int.Parse(da["idSucursal"].ToString()),
                        descripcion = da["descripcion"].ToString(),
                        abreviatura = da["abreviatura"].ToString()
                    });
                }
            }

            return lstSucursal;
        }

        public long entityAdd(Sucursal sucursal, TipoConexion tipoConexion)
        {
            // 0 is the result for every path that does not insert a row. An id is generated only
            // for a zero id on a Normal connection; with any other connection type the entity's id
            // is inserted as given, even 0.
            long idSucursal = 0;

            //si es 0, hacer consulta para saber el nuevo id
            if (sucursal.idSucursal == 0 && tipoConexion == TipoConexion.Normal)
            {
                //obtener el maximo iidSucursal
                DataTable resultadoId = this.ExecuteReader(selectObtenerId.ToString(), tipoConexion);

                // An aggregate query normally returns one row, so this only catches an empty
                // result, which returns 0 without inserting.
                if (resultadoId.Rows.Count == 0)
                {
                    return idSucursal;
                }

                DataRow r = resultadoId.Rows[0];

                // The generated id is written back onto the caller's entity, so it stays there
                // even if the insert below fails.
                sucursal.idSucursal = long.Parse(r["idSucursal"].ToString());
            }

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idSucursal", sucursal.idSucursal));
            // The case conversions need descripcion, telefono, propietario, fax, rfc and cp to be
            // non-null, and empresa and estado must be set, or a NullReferenceException is thrown.
            // cp is lower-cased, and correo is stored as given.
            parameters.Add(new MySqlParameter("@descripcion", sucursal.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@telefono", sucursal.telefono.ToUpper()));
            parameters.Add(new MySqlParameter("@propietario", sucursal.propietario.ToUpper()));
            parameters.Add(new MySqlParameter("@correo", sucursal.correo));
            parameters.Add(new MySqlParameter("@fax", sucursal.fax.ToUpper()));
            parameters.Add(new MySqlParameter("@rfc", sucursal.rfc.ToUpper()));
            parameters.Add(new MySqlParameter("@cp", sucursal.cp.ToLower()));
            parameters.Add(new MySqlParameter("@idEmpresa", sucursal.empresa.idEmpresa));
            parameters.Add(new MySqlParameter("@fechaCreacion", sucursal.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", sucursal.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", sucursal.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", sucursal.usuarioModificacion));
            parameters.Add(new MySqlParameter("@abreviatura", sucursal.abreviatura));
            parameters.Add(new MySqlParameter("@idEstado", sucursal.estado.idEstado));

            // The id is returned only when ExecuteNonQuery reports more than zero; otherwise the
            // method returns 0.
            int result = ExecuteNonQuery(insert.ToString(), tipoConexion);
            if (result > 0)
            {
                idSucursal = sucursal.idSucursal;
            }

            return idSucursal;
        }

        public IEnumerable<Sucursal> entityList()
        {
            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);
            List<Sucursal> lstSucursal = new List<Sucursal>();

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow r in resultado.Rows)
                {
                    // Listing normalizes case: descripcion, propietario, rfc and abreviatura are
                    // upper-cased, correo is lower-cased, and telefono is kept as stored. fax, cp,
                    // empresa, estado and the audit fields stay unset.
                    lstSucursal.Add(new Sucursal
                    {
                        idSucursal = int.Parse(r["idSucursal"].ToString()),
                        descripcion = r["descripcion"].ToString().ToUpper(),
                        telefono = r["telefono"].ToString(),
                        propietario = r["propietario"].ToString().ToUpper(),
                        correo = r["correo"].ToString().ToLower(),
                        rfc = r["rfc"].ToString().ToUpper(),
                        abreviatura = r["abreviatura"].ToString().ToUpper()
                    });
                }
            }

            return lstSucursal;
        }

        public long entityUpdate(Sucursal sucursal, TipoConexion tipoConexion)
        {
            long idSucursal = 0;

            parameters = new List<MySqlParameter>();

            // No creation date, creation user or empresa is bound, unlike the insert. Here correo
            // is lower-cased and cp is passed as given, the reverse of entityAdd.
            parameters.Add(new MySqlParameter("@idSucursal", sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@descripcion", sucursal.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@telefono", sucursal.telefono.ToUpper()));
            parameters.Add(new MySqlParameter("@propietario", sucursal.propietario.ToUpper()));
            parameters.Add(new MySqlParameter("@correo", sucursal.correo.ToLower()));
            parameters.Add(new MySqlParameter("@fax", sucursal.fax.ToUpper()));
            parameters.Add(new MySqlParameter("@rfc", sucursal.rfc.ToUpper()));
            parameters.Add(new MySqlParameter("@cp", sucursal.cp));
            parameters.Add(new MySqlParameter("@fechaModificacion", sucursal.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", sucursal.usuarioModificacion));
            parameters.Add(new MySqlParameter("@abreviatura", sucursal.abreviatura));
            parameters.Add(new MySqlParameter("@idEstado", sucursal.estado.idEstado));

            // The statement text comes from a new ConsultaSucursal on each call; the twelve values
            // bound above are the only ones supplied to it.
            int result = ExecuteNonQuery(new ConsultaSucursal().actualizarSucursal().ToString(), tipoConexion);
            if (result > 0)
            {
                idSucursal = sucursal.idSucursal;
            }

            return idSucursal;
        }

        public Sucursal sucursalPorId(long idSucursal)
        {
            Sucursal sucursal = null;

            parameters = new List<MySqlParameter>();

            // The id must be in parameters before ExecuteReaderParameters runs, since the query's
            // WHERE clause refers to @idSucursal.
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable resultado = this.ExecuteReaderParameters(selectSucursalPorId.ToString(), TipoConexion.Normal);

            // When the result is null or holds no row, the method returns null rather than an
            // empty Sucursal.
            if (resultado != null && resultado.Rows.Count > 0)
            {
                sucursal = new Sucursal();
                DataRow r = resultado.Rows[0];
                sucursal.idSucursal = long.Parse(r["idSucursal"].ToString());
                sucursal.descripcion = r["descripcion"].ToString();
                sucursal.telefono = r["telefono"].ToString();
                sucursal.propietario = r["propietario"].ToString();
                sucursal.correo = r["correo"].ToString();
                sucursal.fax = r["fax"].ToString();
                sucursal.rfc = r["rfc"].ToString();
                sucursal.cp = r["cp"].ToString();
                // Only idEmpresa is filled; the rest of the Empresa stays at its defaults.
                sucursal.empresa = new Empresa { idEmpresa = long.Parse(r["idEmpresa"].ToString()) };
                // The date makes a round trip through text, and both ToString and
                // Convert.ToDateTime use the current culture.
                sucursal.fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString());
                sucursal.usuarioCreacion = r["usuarioCreacion"].ToString();
                sucursal.fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString());
                sucursal.usuarioModificacion = r["usuarioModificacion"].ToString();
                sucursal.abreviatura = r["abreviatura"].ToString();

                // The state's name is read from the alias estado, so it doesn't clash with the
                // sucursal's own descripcion column.
                sucursal.estado = new Estado() { idEstado = int.Parse(r["idEstado"].ToString()), descripcion = r["estado"].ToString() };
            }

            return sucursal;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Branches can't be removed through this repository; every call throws.
            throw new NotSupportedException();
        }
    }
}
