using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class MaterialDaniado
    {
        public long idMaterialDaniado { get; set; }
        public int consecutivo { get; set; }
        public OrigenRequisicion origen { get; set; }
        public int consecutivoOrigen { get; set; }
        public Sucursal sucursal { get; set; }
        public List<ProductoMaterialDaniado> productosMaterialDaniado { get; set; }
    }
}
