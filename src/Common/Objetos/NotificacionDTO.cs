/*
 * A notification between branches: consecutive and message, origin and destination branch, who
 * attends and who created it, delivery and creation dates, the related Elemento and a numeric
 * type. esExpress and esTransferencia are strings, unlike the bool esFrente.
 */
using Common.ValueObjects;
using System;

namespace Common.Objetos
{
    public class NotificacionDTO
    {
        public int consecutivo { get; set; }
        public string mensaje { get; set; }
        public long idSucursalOrigen { get; set; }
        public long idSucursalDestino { get; set; }
        public bool esFrente { get; set; }
        public string atiende { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaEntrega { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string esExpress { get; set; }
        public string esTransferencia { get; set; }
        public Elemento elemento { get; set; }
        public int tipo { get; set; }
    }
}
