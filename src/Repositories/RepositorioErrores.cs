/*
 * Writes one error record per call to the errors table. The constructor prepares a parameterized
 * insert whose date comes from the database's now(). entityAdd binds the message, branch id,
 * machine and environment, then runs the insert on the chosen connection through
 * ExecuteNonQueryErrores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Entities;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;

namespace DataAccess.Repositories
{
    public class RepositorioErrores : RepositorioMaestro, IRepositorioErrores
    {
        StringBuilder insert;

        public RepositorioErrores()
        {
            // The fecha column gets the server's now(), so the caller never binds a date and the
            // stored time is the database clock at insert.
            insert = new StringBuilder(String.Format(@"insert into {0}(mensaje,idSucursal,maquina,ambiente,fecha)values(@mensaje,@idSucursal,@maquina,@ambiente,now()) ", Common.Objetos.Tablas.ERRORES));
        }
         #region IEntidad<Error> Members

        public long entityAdd(Common.Entities.Error error, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long x = 0;
            // The execute call below receives only the SQL text and the connection type, so the
            // bound values travel through this inherited field. The field is replaced on each call
            // and must be filled before the call runs.
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@mensaje", error.mensaje));
            parameters.Add(new MySqlParameter("@idSucursal", error.idSucursal));
            parameters.Add(new MySqlParameter("@maquina", error.maquina));
            parameters.Add(new MySqlParameter("@ambiente", error.ambiente));
            // Whatever ExecuteNonQueryErrores returns is passed back unchanged.
            x = ExecuteNonQueryErrores(insert.ToString(),tipoConexion);
            return x;
        }


        public IEnumerable<Common.Entities.Error> entityList()
        {
            throw new NotImplementedException();
        }


        public int entityRemove(long id, Common.ValueObjects.TipoConexion tipoConexion)
        {            
            throw new NotImplementedException();
        }


        public long entityUpdate(Common.Entities.Error entity, Common.ValueObjects.TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
