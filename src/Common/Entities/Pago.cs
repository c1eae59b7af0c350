/*
 * Holds one payment against an element: the FormaPago used, monto, comision, cambio, reference,
 * machine and user. It also keeps copies of the element's id, date, consecutive, branch and trip
 * number.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Pago
    {
        public long idPago { get; set; }
        public Elemento elemento { get; set; }
        /// <summary>
        /// Kept beside the elemento reference; nothing here keeps the two in step.
        /// </summary>
        public long idElemento { get; set; }
        public FormaPago formaPago { get; set; }
        public double monto { get; set; }
        public DateTime fecha { get; set; }
        public DateTime fechaElemento { get; set; }
        public string maquina { get; set; }
        /// <summary>
        /// A plain int, unlike the enum-typed estatus fields of the other entities.
        /// </summary>
        public int estatus { get; set; }
        public double comision { get; set; }
        public double cambio { get; set; }
        public string referencia { get; set; }
        public string usuarioReportar { get; set; }
        public string usuario { get; set; }
        public int consecutivoElemento { get; set; }
        public long idSucursalElemento { get; set; }
        public int numeroViaje { get; set; }
        public long idSucursal { get; set; }
        public bool contieneFrente { get; set; }
    }
}
