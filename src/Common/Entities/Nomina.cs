/*
 * One payroll period: week label, start, end and base dates, branch with a display string, status,
 * identificador, audit fields and the list of employees in it.
 */
using System;
using System.Collections.Generic;
using Common.Catalogs;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Nomina
    {
        public string CODIGO_MODELO { get; } = "21";

        public long idNomina { get; set; }
        /// <summary>
        /// semana is free text; nothing ties it to fechaInicio or fechaFin.
        /// </summary>
        public string semana { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public Sucursal sucursal { get; set; }
        public string sucursalStr { get; set; }
        public EstatusNomina estatus { get; set; }
        public DateTime fechaBase { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public int identificador { get; set; }
        /// <summary>
        /// Not created by the class, so it is null until a caller assigns it.
        /// </summary>
        public List<CatalogoEmpleado> empleados { get; set; }
    }
}
