/*
 * A despago record on a sale element. It holds the element kind and id, the amount, the element's
 * date and consecutive, branch, machine, reason and creator.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Despago
    {
        public int idDespago { get; set; }
        public int consecutivo { get; set; }
        /// <summary>
        /// The element kind and idElemento together identify the document; nothing here checks that
        /// they agree.
        /// </summary>
        public Elemento elemento { get; set; }
        public long idElemento { get; set; }
        public double monto { get; set; }
        public DateTime fechaElemento { get; set; }
        public string maquina { get; set; }
        public Sucursal sucursal { get; set; }
        public int consecutivoElemento { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string motivo { get; set; }
    }
}
