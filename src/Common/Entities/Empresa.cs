/*
 * A company with a long id and a description.
 */
namespace Common.Entities
{
    public class Empresa
    {
        public long idEmpresa { get; set; }
        public string descripcion { get; set; }
    }
}
