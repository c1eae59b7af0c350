/*
 * Resolves database connections for the repositories that derive from this class. The constructor
 * reads the branch ids from the application settings once. getConnection looks up the catalog
 * entry for the local, internet or error branch id and builds a MySQL connection from its
 * connection string. getSqlConnection builds a SQL Server connection from the branch id and
 * environment settings. Connections are returned without being opened.
 */
using Common.Catalogs;
using Common.Utils;
using MySql.Data.MySqlClient;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Common.ValueObjects;

namespace DataAccess.Repositories
{
    public class Conexion
    {
        private readonly long idSucursal;
        private readonly long idSucursalInternet;
        private readonly long idSucursalErrores;

        //Constructor
        public Conexion()
        {
            // long.Parse throws if a setting is missing or not numeric, so constructing any
            // repository fails when the configuration is incomplete.
            this.idSucursal = long.Parse(ConfigurationManager.AppSettings["idSucursal"].ToString());
            this.idSucursalInternet = long.Parse(ConfigurationManager.AppSettings["idSucursalInternet"].ToString());
            // Unlike the other two ids, this one is fixed in code rather than read from the
            // settings.
            this.idSucursalErrores = 888888L;
        }

        //Metodos
        protected MySqlConnection getConnection(TipoConexion tipoConexion)
        {
            // Local is the default; the Internet and Errores cases replace it. If no catalog entry
            // matches the chosen id, FirstOrDefault yields null and reading valor below throws.
            CatalogoConexiones catalogoConexiones = Listas.catalogoConexiones().Where(x => x.idSucursal == this.getIdSucursal()).FirstOrDefault();
            if (tipoConexion == TipoConexion.Internet)
            {
                catalogoConexiones = Listas.catalogoConexiones().Where(x => x.idSucursal == this.getIdSucursalInternet()).FirstOrDefault();
            }
            else if (tipoConexion == TipoConexion.Errores)
            {
                catalogoConexiones = Listas.catalogoConexiones().Where(x => x.idSucursal == this.getIdSucursalErrores()).FirstOrDefault();
            }
            return new MySqlConnection(catalogoConexiones.valor);
        }

        protected SqlConnection getSqlConnection()
        {
            // Reads the settings again on each call instead of using the cached idSucursal field.
            string cnString = Listas.conexionStringSql(ConfigurationManager.AppSettings["idSucursal"].ToString(), ConfigurationManager.AppSettings["ambiente"].ToString()).valor;
            return new SqlConnection(cnString);
        }

        protected long getIdSucursal()
        {
            return this.idSucursal;
        }

        protected long getIdSucursalInternet()
        {
            return this.idSucursalInternet;
        }

        protected long getIdSucursalErrores()
        {
            return this.idSucursalErrores;
        }
    }
}
