/*
 * Error report payload: a message plus the branch id, machine and environment it came from.
 */
namespace Common.Entities
{
    public class Error
    {
        public string mensaje { get; set; }
        public long idSucursal { get; set; }
        public string maquina { get; set; }
        public string ambiente { get; set; }
    }
}
