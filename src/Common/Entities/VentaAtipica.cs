/*
 * Data holder for a VentaAtipica tied to an Elemento by kind, id, consecutive and date. It holds
 * both a ProductoTicket list and a ProductoRemision list.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class VentaAtipica
    {
        public string CODIGO_MODELO { get; } = "39";

        public long idVentaAtipica { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public Elemento elemento { get; set; }
        public long idElemento { get; set; }
        public int consecutivoElemento { get; set; }
        public DateTime fechaElemento { get; set; }
        public Sucursal sucursal { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// Both lists are null until assigned, and nothing here requires that only one of them be
        /// filled.
        /// </summary>
        public List<ProductoTicket> productosTicket { get; set; }
        public List<ProductoRemision> productosRemision { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
