/*
 * A report's date range and concept, with its result held in a DataTable.
 */
using System;
using System.Data;

namespace Common.Objetos
{
    public class ReporteSqlDTO
    {
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public string concepto { get; set; }
        public DataTable reporte { get; set; }
    }
}
