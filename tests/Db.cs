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
        /// <summary>
        /// Picks the connection string whose idSucursal matches the idSucursal app setting. A
        /// missing setting makes long.Parse throw, and no matching catalog entry makes First throw.
        /// </summary>
        static string cadena => Listas.catalogoConexiones().First(x => x.idSucursal == long.Parse(ConfigurationManager.AppSettings["idSucursal"])).valor;

        /// <summary>
        /// Waits a hundredth of a second: the repositories make ids from the clock to the hundredth of a second
        /// (CONCAT(code, NOW(3))), so two rows of one table made within 10 ms would get the same id
        /// </summary>
        public static void esperarNuevoId()
        {
            System.Threading.Thread.Sleep(20);
        }

        /// <summary>
        /// Each call opens and disposes its own connection with no transaction, so rows stay after
        /// the test. Tests send several semicolon-separated statements in one call, and the result
        /// is the affected-row count.
        /// </summary>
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
