/*
 * Plain record of a holiday: its date, description and EstatusEntidad status, with creation and
 * modification audit pairs. No logic is attached.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class DiaFestivo
    {
        public string CODIGO_MODELO { get; } = "31";
        public long idDiaFestivo { get; set; }
        public DateTime fecha { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
