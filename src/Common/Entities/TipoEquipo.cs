/*
 * Ties a named device to a CatalogoTipoEquipo value, with a reporting user and a
 * dispositivoEncuesta string.
 */
using Common.Catalogs;

namespace Common.Entities
{
    public class TipoEquipo
    {
        public int idTipoEquipo { get; set; }
        public CatalogoTipoEquipo tipoEquipo { get; set; }
        public string nombreEquipo { get; set; }
        public string usuarioReportar { get; set; }
        public string dispositivoEncuesta { get; set; }
    }
}
