using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los faltantes de producto reportados en la sucursal
    /// </summary>
    public class ConsultaFaltantes
    {
        /// <summary>
        /// Reporte de los faltantes de la sucursal (@idSucursal); de los estatus indicados (ej. "0" o "0,1"), o todos si no se indica
        /// </summary>
        public StringBuilder buscarFaltantes(string estatus)
        {
            var consulta = new StringBuilder(string.Format("select B.codigoInterno,B.descripcion,A.reporta,(case A.estatus when 0 then 'CREADO' when 1 then 'ATENDIDO' when 2 then 'CANCELADO' end) as estatus,A.usuarioCreacion,DATE_FORMAT(A.fechaCreacion,'%d/%m/%Y') as fechaCreacion,A.usuarioAtencion,DATE_FORMAT(A.fechaAtencion,'%d/%m/%Y') as fechaAtencion " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idSucursal=@idSucursal", Tablas.FALTANTE, Tablas.PRODUCTO));
            if (!string.IsNullOrWhiteSpace(estatus))
            {
                consulta.Append(string.Format(" and A.estatus in ({0})", estatus));
            }
            consulta.Append(" order by A.fechaCreacion");
            return consulta;
        }
    }
}
