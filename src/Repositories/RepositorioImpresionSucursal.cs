/*
 * Reads and updates the header texts a branch prints: titulo, subTitulo, direccion, municipio and
 * rfc, joined with the branch's cp and abreviatura from the branch table. datosImpresionSucursal
 * loads one record by branch id over the PAN connection. entityUpdate writes the texts back by
 * idConfiguracion. Each method fills the inherited parameters list before executing. Add, list and
 * remove always throw NotSupportedException.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;

namespace DataAccess.Repositories
{
    public partial class RepositorioImpresionSucursal : RepositorioMaestro, IRepositorioImpresionSucursal
    {
        StringBuilder select, update;

        public RepositorioImpresionSucursal()
        {
            // The inner join drops any configuration whose idSucursal has no row in the branch
            // table, so such a branch reads as having no data.
            select = new StringBuilder(string.Format("select A.idConfiguracion,A.idSucursal,A.titulo,A.subTitulo,A.direccion,A.municipio,A.rfc,B.cp,B.abreviatura from {0} A inner join {1} B on (A.idSucursal=B.idSucursal) where A.idSucursal=@idSucursal", Tablas.IMPRESION_SUCURSAL, Tablas.SUCURSAL));

            update = new StringBuilder(string.Format("update {0} set idSucursal=@idSucursal,titulo=@titulo,subTitulo=@subTitulo,direccion=@direccion,municipio=@municipio,rfc=@rfc where idConfiguracion=@idConfiguracion", Tablas.IMPRESION_SUCURSAL));
        }

        /// <summary>
        /// Returns null when no row comes back; when several configurations share the branch, only
        /// the first row is used.
        /// </summary>
        public ImpresionSucursal datosImpresionSucursal(long idSucursal)
        {
            ImpresionSucursal impresionSucursal = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dt = ExecuteReaderParameters(select.ToString(), TipoConexion.PAN);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // cp goes into the nested Sucursal while abreviatura sits on ImpresionSucursal
                // itself; the other Sucursal fields keep their defaults.
                impresionSucursal = new ImpresionSucursal
                {
                    idConfiguracion = Int32.Parse(dr["idConfiguracion"].ToString()),
                    sucursal = new Sucursal {
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        cp= dr["cp"].ToString()
                    },
                    titulo = dr["titulo"].ToString(),
                    subTitulo = dr["subTitulo"].ToString(),
                    direccion = dr["direccion"].ToString(),
                    municipio = dr["municipio"].ToString(),
                    rfc = dr["rfc"].ToString(),
                    abreviatura= dr["abreviatura"].ToString()
                };
            }
            return impresionSucursal;
           
        }

        /// <summary>
        /// sucursal must be set, since its idSucursal is read; cp and abreviatura are not written
        /// by this update.
        /// </summary>
        public long entityUpdate(ImpresionSucursal impresionSucursal, TipoConexion tipoConexion)
        {
            long filasAfectadas = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConfiguracion", impresionSucursal.idConfiguracion));
            parameters.Add(new MySqlParameter("@idSucursal", impresionSucursal.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@titulo", impresionSucursal.titulo));
            parameters.Add(new MySqlParameter("@subTitulo", impresionSucursal.subTitulo));
            parameters.Add(new MySqlParameter("@direccion", impresionSucursal.direccion));
            parameters.Add(new MySqlParameter("@municipio", impresionSucursal.municipio));
            parameters.Add(new MySqlParameter("@rfc", impresionSucursal.rfc));
            int resultado = ExecuteNonQuery(update.ToString(), tipoConexion);
            if (resultado > 0)
            {
                // On success the configuration id is returned instead of the row count, for
                // example 7 when row 7 was updated; when no row matched, the result stays 0.
                filasAfectadas = impresionSucursal.idConfiguracion;
            }           
            return filasAfectadas;
        }

        public long entityAdd(ImpresionSucursal entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ImpresionSucursal> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
