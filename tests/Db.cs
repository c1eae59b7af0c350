using Common.Catalogs;
using MySql.Data.MySqlClient;
using System.Configuration;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccess.Tests
{
    /// <summary>
    /// Direct access to the test database, to prepare rows and read back what a repository wrote
    /// </summary>
    public static class Db
    {
        static string cadena => Listas.catalogoConexiones().First(x => x.idSucursal == long.Parse(ConfigurationManager.AppSettings["idSucursal"])).valor;

        public static int execute(string sql)
        {
            using (var cn = new MySqlConnection(cadena))
            {
                cn.Open();
                return new MySqlCommand(sql, cn).ExecuteNonQuery();
            }
        }

        public static object scalar(string sql)
        {
            using (var cn = new MySqlConnection(cadena))
            {
                cn.Open();
                return new MySqlCommand(sql, cn).ExecuteScalar();
            }
        }
    }
}
