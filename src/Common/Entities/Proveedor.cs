/*
 * Supplier record: the linked Persona, phones, fax, email and contacts, conditions and
 * observations. It also stores delivery, area, contact mode, fill method and payment form,
 * delivery days, status and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Proveedor
    {
        /// <summary>
        /// Settable, unlike the get-only CODIGO_MODELO in most entities here.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "12";
        public long idProveedor { get; set; }
        public Persona persona { get; set; }
        public string telefono { get; set; }
        public string telefono2 { get; set; }
        public string observaciones { get; set; }
        public string contacto { get; set; }
        public string fax { get; set; }
        public string condicion { get; set; }
        public string correo { get; set; }
        public string contactoCompra { get; set; }
        public string contactoPago { get; set; }
        public MetodoEntrega metodoEnvio { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        /// <summary>
        /// An int day count stored as given; the class does not validate its range.
        /// </summary>
        public int diasEntrega { get; set; }
        public AreaProveedor area { get; set; }
        public ModoContactoProveedor modoContacto { get; set; }
        public MetodoSurtido metodoSurtido { get; set; }
        public FormaPagoProveedor formaPago { get; set; }
    }
}
