using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaMunicipio
    {
        /// <summary>
        /// Ciudades con su estado; idEstado 0 son todas, si no las del estado @idEstado
        /// </summary>
        public StringBuilder listaCiudades(int idEstado)
        {
            return new StringBuilder(string.Format("select A.idCiudad, A.descripcion, A.estatus, A.idEstado, B.descripcion as estado from {0} A inner join {1} B on (A.idEstado=B.idEstado) {2} order by A.descripcion", Tablas.CIUDAD, Tablas.ESTADO, idEstado == 0 ? "" : "where A.idEstado=@idEstado"));
        }

        /// <summary>
        /// Municipios con su estado; idEstado 0 son todos, si no los del estado @idEstado
        /// </summary>
        public StringBuilder listaMunicipios(int idEstado)
        {
            return new StringBuilder(string.Format("select A.idMunicipio, A.descripcion, A.idEstado, B.descripcion as estado, A.estatus from {0} A inner join {1} B on (A.idEstado=B.idEstado) {2} order by A.descripcion", Tablas.MUNICIPIO, Tablas.ESTADO, idEstado == 0 ? "" : "where A.idEstado=@idEstado"));
        }
    }
}
