/*
 * Checks a user name and password against the usuario table on the local connection. On a match it
 * copies the row's id, name, status and person id into the static login cache. The password-change
 * method does no work and reports true.
 */
using System;
using System.Linq;
using System.Text;
using Common.Objetos;
using MySql.Data.MySqlClient;
using DataAccess.Repositories;
using Common.ValueObjects;

namespace DataAccess.Dao
{
    public class UsuarioDao : Conexion
    {

        public bool login(string usuario, string password)
        {
            bool r = false;

            // The connection and the command are disposed by their using blocks when the method
            // leaves, including when a read or a conversion throws.
            using (MySqlConnection cn = this.getConnection(TipoConexion.LOCAL))
            {
                cn.Open();

                using (var cm = new MySqlCommand())
                {
                    cm.Connection = cn;
                    cm.CommandText = "select id, usuario, estatus, idPersona from usuario where usuario=@usuario and password=@password";
                    cm.Parameters.AddWithValue("@usuario", usuario);
                    cm.Parameters.AddWithValue("@password", password);
                    cm.CommandType = System.Data.CommandType.Text;

                    MySqlDataReader rd = cm.ExecuteReader();

                    if (rd.HasRows)
                    {
                        // If several rows match, the cache ends up holding the last row read.
                        // estatus is read as text and converted, so a non-numeric value throws
                        // FormatException.
                        while (rd.Read())
                        {
                            Common.Cache.UsuarioLoginCache.idUsuario = rd.GetInt64(0);
                            Common.Cache.UsuarioLoginCache.username = rd.GetString(1);
                            Common.Cache.UsuarioLoginCache.estatus = Convert.ToInt32(rd.GetString(2));
                            Common.Cache.UsuarioLoginCache.idPersona = rd.GetInt64(3);                            
                        }
                        // The result is true as soon as any row matched, and stays false when none
                        // did.
                        r = true;
                    }
                }
            }

            return r;
        }

        //CAMBIAR PASSWORD
        public bool cambiarpassword(int idUsuario)
        {
            // Returns true whatever idUsuario is passed.
            bool r = true;
            return r;

        }

    }
}
