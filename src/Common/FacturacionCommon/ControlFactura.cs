/*
 * Groups the elements and invoice sections recorded under one invoice control, with its element
 * type, billing code and creation audit data; both lists stay null until assigned.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.FacturacionCommon
{
    public class ControlFactura
    {
        public long idControlFactura { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public string codigoFacturacion { get; set; }
        public List<ControlFacturaElemento> elementos { get; set; }
        public List<SeccionFactura> secciones { get; set; }
    }
}
