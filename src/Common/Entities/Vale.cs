/*
 * Data holder for a Vale with an amount, concept, status and Sucursal. It carries the origin kind,
 * id, consecutive and date, creation and change audit with machine names, and its ProductoVale
 * lines.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Vale
    {
        public string CODIGO_MODELO { get; } = "25";
        public long idVale { get; set; }
        public int consecutivo { get; set; }
        public OrigenMovimientoFinanciero origen { get; set; }
        public DateTime fechaOrigen { get; set; }
        public long idOrigen { get; set; }
        public int consecutivoOrigen { get; set; }
        public double montoVale { get; set; }
        public string concepto { get; set; }
        public string autoriza { get; set; }
        public EstatusMovimientoFinanciero estatus { get; set; }
        /// <summary>
        /// sucursal, sucursalEstatus and the bare idSucursalOrigen are separate values; nothing
        /// here relates them.
        /// </summary>
        public Sucursal sucursal { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public string maquinaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string maquinaModificacion { get; set; }
        public string comentarioEstatus { get; set; }
        public string identificador { get; set; }
        public long idSucursalOrigen { get; set; }
        public Sucursal sucursalEstatus { get; set; }
        /// <summary>
        /// Null until assigned, so callers must create it before adding lines.
        /// </summary>
        public List<ProductoVale> productosVale { get; set; }
    }
}
