/*
 * Holds one folioRojo number for an element, with capture and creation audit fields and the
 * Elemento reference beside its idElemento. These are plain properties, with no checks or computed
 * values.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class FolioRojo
    {
        public int idFolioRojo { get; set; }
        /// <summary>
        /// Kept separately from elemento; assigning one does not update the other.
        /// </summary>
        public long idElemento { get; set; }
        public int folioRojo { get; set; }
        public string comentarios { get; set; }
        public int consecutivo { get; set; }
        public string usuarioCaptura { get; set; }
        public DateTime fechaCaptura { get; set; }
        public Elemento elemento { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public int consecutivoElemento { get; set; }
        public string abreviaturaSucursal { get; set; }
        public int numeroFolios { get; set; }
    }
}
