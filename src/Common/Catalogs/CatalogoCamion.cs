/*
 * Flat truck row in which estatus and modelo are strings. The Camion entity holds the same data as
 * typed objects and an int modelo, so copying between them needs conversion.
 */
namespace Common.Catalogs
{
    public class CatalogoCamion
    {
        public long idCamion { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public string modelo { get; set; }
        public string estatus { get; set; }
        public string placas { get; set; }
        public double costoViaje { get; set; }
        public string numeroSerie { get; set; }
        public string tipo { get; set; }
        public string capacidad { get; set; }
        public string filtro { get; set; }
        public int ordenamiento { get; set; }
    }
}
