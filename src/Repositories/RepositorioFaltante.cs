/*
 * Reads and writes shortage records ("faltante") for a branch through the MySQL helpers inherited
 * from RepositorioMaestro. Each method rebuilds the inherited parameters list and then runs one
 * SQL text built in the constructor. The Execute calls take only the SQL text, so the list must be
 * filled just before each call. Listing and the duplicate check take the branch from
 * UsuarioLoginCache.sucursalActual, while insert and update bind the branch stored on the Faltante
 * itself. Removal throws NotSupportedException.
 */
using System;
using Common.Entities;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Common.Objetos;
using System.Data.SqlClient;
using Common.ValueObjects;
using Common.Querys;

namespace DataAccess.Repositories
{
    public class RepositorioFaltante : RepositorioMaestro, IRepositorioFaltante
    {
        #region campos
        StringBuilder insert;
        StringBuilder select;
        StringBuilder update;
        StringBuilder validarFaltanteExistente;
        StringBuilder selectReporte;
        #endregion

        public RepositorioFaltante()
        {
            // idFaltante is not in the column list, so its value is not supplied here; every other
            // column comes from the entity except maquinaModificacion.
            insert = new StringBuilder($"insert into {Tablas.FALTANTE}(idProducto,reporta,estatus,idSucursal,usuarioCreacion,fechaCreacion,usuarioAtencion,fechaAtencion,maquinaModificacion)values (@idProducto,@reporta,@estatus,@idSucursal,@usuarioCreacion,@fechaCreacion,@usuarioAtencion,@fechaAtencion,@maquinaModificacion)");
            select = new StringBuilder($"select A.idFaltante,A.idProducto,A.reporta,A.estatus,A.idSucursal,A.usuarioCreacion,A.fechaCreacion,A.usuarioAtencion,A.fechaAtencion,A.maquinaModificacion,B.descripcion,B.codigoInterno from {Tablas.FALTANTE} A inner join {Tablas.PRODUCTO} B on (A.idProducto=B.idProducto) where idSucursal=@idSucursal");
            // fechaAtencion is stamped with the server's now() rather than a client value. The
            // WHERE clause matches both idFaltante and idSucursal, so a row with the same id in
            // another branch is left unchanged.
            update = new StringBuilder($"update {Tablas.FALTANTE} set estatus=@estatus,usuarioAtencion=@usuarioAtencion,fechaAtencion=now(),maquinaModificacion=@maquinaModificacion where idFaltante=@idFaltante and idSucursal=@idSucursal");
            // Only status 0 rows count as existing. An attended or cancelled shortage of the same
            // product therefore does not block a new one.
            validarFaltanteExistente = new StringBuilder($"select idFaltante from {Tablas.FALTANTE} where idProducto=@idProducto and idSucursal=@idSucursal and estatus=0");
            // Turns the numeric estatus into text (0 CREADO, 1 ATENDIDO, 2 CANCELADO) and formats
            // both dates as dd/mm/yyyy.
            selectReporte = new StringBuilder($"select B.codigoInterno,B.descripcion,A.reporta,(case A.estatus when 0 then 'CREADO' when 1 then 'ATENDIDO' when 2 then 'CANCELADO' end) as estatus,A.usuarioCreacion,DATE_FORMAT(A.fechaCreacion,'%d/%m/%Y') as fechaCreacion,A.usuarioAtencion,DATE_FORMAT(A.fechaAtencion,'%d/%m/%Y') as fechaAtencion from {Tablas.FALTANTE} A inner join {Tablas.PRODUCTO} B on (A.idProducto=B.idProducto) where idSucursal=@idSucursal and A.estatus=@estatus");
        }

        #region metodos
        /// <summary>
        /// Returns whatever ExecuteNonQuery reports for the insert; resultado stays 0 only if that
        /// call reports 0.
        /// </summary>
        public long entityAdd(Faltante faltante, TipoConexion tipoConexion)
        {
            long resultado = 0;
            
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", faltante.idProducto));
            parameters.Add(new MySqlParameter("@reporta", faltante.reporta));
            parameters.Add(new MySqlParameter("@estatus", faltante.estatus));
            parameters.Add(new MySqlParameter("@idSucursal", faltante.idSucursal));
            parameters.Add(new MySqlParameter("@usuarioCreacion", faltante.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", faltante.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioAtencion", faltante.usuarioAtencion));
            parameters.Add(new MySqlParameter("@fechaAtencion", faltante.fechaAtencion));
            // Records the name of the computer running this process, not a value carried by the
            // entity.
            parameters.Add(new MySqlParameter("@maquinaModificacion", Environment.MachineName));
            resultado = this.ExecuteNonQuery(insert.ToString(),tipoConexion);
            return resultado;
        }

        /// <summary>
        /// Lists every shortage of the logged-in branch, joined to its product for description and
        /// internal code. A null or empty table yields an empty list, never null.
        /// </summary>
        public IEnumerable<Faltante> entityList()
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
            DataTable dt = this.ExecuteReaderParameters(select.ToString());

            List<Faltante> faltantes = new List<Faltante>();

            if(dt!=null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // fechaAtencion is parsed as well, so this expects the column to hold a date;
                    // a NULL value becomes an empty string, which Convert.ToDateTime does not
                    // accept. filtro joins code and description with no separator, e.g. "A100" and
                    // "Tornillo" give "A100Tornillo".
                    faltantes.Add(new Faltante {
                        idFaltante = int.Parse(row["idFaltante"].ToString()),
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        codigoInterno = row["codigoInterno"].ToString(),
                        reporta = row["reporta"].ToString(),
                        estatus = (EstatusFaltante)int.Parse(row["estatus"].ToString()),
                        idSucursal = long.Parse(row["idSucursal"].ToString()),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        usuarioAtencion = row["usuarioAtencion"].ToString(),
                        fechaAtencion = Convert.ToDateTime(row["fechaAtencion"].ToString()),
                        maquinaModificacion = row["maquinaModificacion"].ToString(),
                        filtro = $"{row["codigoInterno"]}{row["descripcion"]}"
                    });
                }
            }
            return faltantes;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only estatus, usuarioAtencion and maquinaModificacion change. faltante.fechaAtencion is
        /// not bound, because the SQL sets that date itself.
        /// </summary>
        public long entityUpdate(Faltante faltante, TipoConexion tipoConexion)
        {
            long resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@estatus", faltante.estatus));
            parameters.Add(new MySqlParameter("@usuarioAtencion", faltante.usuarioAtencion));
            parameters.Add(new MySqlParameter("@idFaltante", faltante.idFaltante));
            parameters.Add(new MySqlParameter("@idSucursal", faltante.idSucursal));
            parameters.Add(new MySqlParameter("@maquinaModificacion", Environment.MachineName));
            resultado = this.ExecuteNonQuery(update.ToString(),tipoConexion);
            return resultado;
        }

        public DataTable listaFaltantes(string estatus,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal",Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
            var dt = this.ExecuteReaderParameters(new ConsultaFaltantes().buscarFaltantes(estatus).ToString());
            return dt;
        }

        /// <summary>
        /// True when the product already has an open (status 0) shortage. The branch comes from the
        /// login cache, not from faltante.idSucursal.
        /// </summary>
        public bool validarExistente(Faltante faltante,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@idProducto", faltante.idProducto));
            DataTable dt = this.ExecuteReaderParameters(validarFaltanteExistente.ToString());

            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
