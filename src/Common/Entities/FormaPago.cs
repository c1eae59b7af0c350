/*
 * Payment-method record: a description, cantidadMinima, comision and a requiereReferencia flag,
 * none of them checked.
 */
namespace Common.Entities
{
    public class FormaPago
    {
        public int idFormaPago { get; set; }
        public string descripcion { get; set; }
        public double cantidadMinima { get; set; }
        public double comision { get; set; }
        public bool requiereReferencia { get; set; }
    }
}
