/*
 * Pairs a branch id with its connection string; Listas fills one per configured entry.
 */
namespace Common.Catalogs
{
    public class CatalogoConexiones
    {
        /// <summary>
        /// Parsed from the connection string name, and catalogoConexiones skips any name that is
        /// not a number.
        /// </summary>
        public long idSucursal { get; set; }
        /// <summary>
        /// This is null when conexionStringSql finds no entry named sql_{ambiente}_{idSucursal}.
        /// </summary>
        public string valor { get; set; }
    }
}
