/*
 * Writes audit records through the shared base repository; only insertion is supported, and
 * listing, removal and update throw NotSupportedException. The insert text is built once in the
 * constructor, and each entityAdd call binds a fresh parameter list before running it.
 */
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioAuditoria : RepositorioMaestro, IRepositorioAuditoria
    {
        StringBuilder insert, select;

        public RepositorioAuditoria()
        {
            insert = new StringBuilder(string.Format("insert into {0} (evento,usuarioCreacion,fechaCreacion,usuarioAutorizacion,impresora,maquina) values (@evento,@usuarioCreacion,@fechaCreacion,@usuarioAutorizacion,@impresora,@maquina)", Tablas.AUDITORIA));
            select = new StringBuilder(string.Format("select idAuditoria,evento,usuarioCreacion,fechaCreacion,usuarioAutorizacion,impresora,maquina from {0}", Tablas.AUDITORIA));
        }
        /// <summary>
        /// Only evento, usuarioAutorizacion and impresora come from the entity. The creator,
        /// timestamp and machine come from the session cache, the local clock and the host name at
        /// call time. Returns the ExecuteNonQuery result widened to long, not a generated id.
        /// </summary>
        public long entityAdd(Auditoria auditoria, TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>();

            // evento and usuarioAutorizacion are upper-cased, so a null in either throws
            // NullReferenceException before any query runs.
            parameters.Add(new MySqlParameter("evento", auditoria.evento.ToUpper()));
            // When no user is cached, the literal NO_USUARIO is stored instead of NULL.
            parameters.Add(new MySqlParameter("usuarioCreacion", (UsuarioLoginCache.username == null ? "NO_USUARIO" : UsuarioLoginCache.username)));
            parameters.Add(new MySqlParameter("fechaCreacion", DateTime.Now));
            parameters.Add(new MySqlParameter("usuarioAutorizacion", auditoria.usuarioAutorizacion.ToUpper()));
            parameters.Add(new MySqlParameter("impresora", auditoria.impresora));
            parameters.Add(new MySqlParameter("maquina", Environment.MachineName));

            return ExecuteNonQuery(insert.ToString(), tipoConexion, "Guardando datos de auditoria.");

        }

        public IEnumerable<Auditoria> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Auditoria entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
