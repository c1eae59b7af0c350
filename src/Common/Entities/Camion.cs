/*
 * Truck entity holding its type, fuel, status, driver and branch as objects, plus a list of spare
 * parts and audit fields. CODIGO_MODELO is get-only and fixed at "31".
 */
using System;
using System.Collections.Generic;
using Common.Catalogs;

namespace Common.Entities
{
    public class Camion
    {
        public string CODIGO_MODELO { get; } = "31";

        public long idCamion { get; set; }
        public string codigoInterno { get; set; }
        public string nombre { get; set; }
        public string descripcion { get; set; }
        public string placas { get; set; }
        public string numeroSerie { get; set; }
        public string capacidad { get; set; }
        /// <summary>
        /// Listas.catalogoTipoCamion supplies CatalogoTipoCamion values with ids 1 through 4.
        /// </summary>
        public CatalogoTipoCamion tipo { get; set; }
        public int modelo { get; set; }
        public string adaptacion { get; set; }
        public Empleado chofer { get; set; }
        public CatalogoCombustibleCamion combustible { get; set; }
        public Sucursal sucursal { get; set; }
        public CatalogoEstatusCamion estatus { get; set; }
        public double costoViaje { get; set; }
        /// <summary>
        /// refacciones starts as null and must be assigned before parts are added.
        /// </summary>
        public List<CamionRefaccion> refacciones { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
