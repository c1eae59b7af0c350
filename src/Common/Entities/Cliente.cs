/*
 * Client entity holding its Persona, segment, EstatusEntidad status, credit settings, balance in
 * favor and an optional employee link. CODIGO_MODELO is get-only and fixed at "10". Credit is kept
 * as the aplicaCredito flag and the creditoMaximo limit, while Credito tracks the current amount.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Cliente
    {
        public string CODIGO_MODELO { get; } = "10";
        public long idCliente { get; set; }
        public Persona persona { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public string recibe { get; set; }
        public string alerta { get; set; }
        public SegmentoCliente segmentoCliente { get; set; }
        public string correo { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public bool aplicaCredito { get; set; }
        public double creditoMaximo { get; set; }
        /// <summary>
        /// altaEmpleadoCliente, idEmpleado and empleadoCliente are separate properties. Nothing in
        /// this type keeps them in agreement.
        /// </summary>
        public bool altaEmpleadoCliente { get; set; }
        public long idEmpleado { get; set; }
        public bool tieneIncidencia { get; set; }
        public double saldoFavor { get; set; }
        public EmpleadoCliente empleadoCliente { get; set; }
    }
}
