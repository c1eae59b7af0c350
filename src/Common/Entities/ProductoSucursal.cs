/*
 * Per-branch stock data for a product: reorder point, existence, location, classification, status,
 * daily sales average, multiple and maximum capacity.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class ProductoSucursal
    {
        /// <summary>
        /// idProducto and idSucursal together identify the row; the class has no single id of its
        /// own.
        /// </summary>
        public long idProducto { get; set; }
        public long idSucursal { get; set; }
        public double reorden { get; set; }
        public double existencia { get; set; }
        public Ubicacion ubicacion { get; set; }
        public string clasificacion { get; set; }
        public EstatusEntidad estatus { get; set; }
        public DateTime fechaModificacion { get; set; }
        public double promedioVentaDiario { get; set; }
        public double multiplo { get; set; }
        public double capacidadMaxima { get; set; }
    }
}
