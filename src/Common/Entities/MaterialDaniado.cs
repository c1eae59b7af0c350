/*
 * Records a damaged-material report together with the source it came from and its product lines.
 * The source is identified by origen, idOrigen, consecutivoOrigen, fechaOrigen and sucursalOrigen.
 * The report also carries the chofer, status, cliente, branch and audit fields.
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class MaterialDaniado
    {
        public string CODIGO_MODELO { get; } = "43";

        public long idMaterialDaniado { get; set; }
        public int consecutivo { get; set; }
        /// <summary>
        /// These four fields together identify the source record; nothing here checks that they
        /// agree with each other.
        /// </summary>
        public OrigenRequisicion origen { get; set; }
        public long idOrigen { get; set; }
        public int consecutivoOrigen { get; set; }
        public DateTime fechaOrigen { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public Empleado chofer { get; set; }
        public EstatusMaterialDaniado estatus { get; set; }
        public string comentarios { get; set; }
        public string cliente { get; set; }
        public Sucursal sucursal { get; set; }
        /// <summary>
        /// Null until assigned, since the class does not create the list.
        /// </summary>
        public List<ProductoMaterialDaniado> productosMaterialDaniado { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
