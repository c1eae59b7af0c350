/*
 * Flat address row that also carries the client's name, phones and receiver. fechaCreacion stays
 * DateTime.MinValue until it is assigned.
 */
using System;

namespace Common.Catalogs
{
    public class CatalogoDomicilio
    {
        public long idDomicilio { get; set; }
        public string calle { get; set; }
        public string numero { get; set; }
        public string colonia { get; set; }
        public string municipio { get; set; }
        public string entrecalles { get; set; }
        public double parametro { get; set; }
        public double flete { get; set; }
        public double fleteDomingo { get; set; }
        /// <summary>
        /// esPrincipal is an int and esEmpresa is a string, not bools, so checking them means
        /// comparing against whatever values the data source puts in.
        /// </summary>
        public int esPrincipal { get; set; }
        public string direccion { get; set; }
        public string esEmpresa { get; set; }
        public string cliente { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public string recibe { get; set; }
        public string urlMaps { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string filtro { get; set; }
    }
}
