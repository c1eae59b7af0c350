/*
 * Row of a consolidated payment: the element it covers with type, id, consecutive, date, branch
 * and amount, plus total, reporting user, reference and a front flag.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class PagoConsolidado
    {
        public string CODIGO_MODELO { get; } = "32";
        public Elemento elemento { get; set; }
        public long idElemento { get; set; }
        public double monto { get; set; }
        public DateTime fechaElemento { get; set; }
        /// <summary>
        /// Declared int rather than a status type, so any integer can be stored.
        /// </summary>
        public int estatus { get; set; }
        public int consecutivoElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        /// <summary>
        /// Stored as given; not summed from monto here.
        /// </summary>
        public double totalConsolidado { get; set; }
        public string usuarioReportar { get; set; }
        public string usuario { get; set; }
        public string referencia { get; set; }
        public long idSucursalElemento { get; set; }
        public bool esFrente { get; set; }
    }
}
