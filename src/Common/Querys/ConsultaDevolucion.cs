using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de las devoluciones
    /// </summary>
    public class ConsultaDevolucion
    {
        /// <summary>
        /// Devolución por su identificador (fecha yyMMdd) y consecutivo, o sin identificador por su folio
        /// </summary>
        public StringBuilder buscar(int identificador)
        {
            return new StringBuilder(string.Format("select A.idDevolucion,A.identificador,A.consecutivo,A.elemento,A.idElemento,A.consecutivoElemento,A.fechaElemento,A.monto,A.idSucursal,B.abreviatura,A.atiende,A.usuarioCreacion,A.fechaCreacion," +
                "A.motivo,A.idSucursalOrigen,A.estatus,A.usuarioCancelacion,A.fechaCancelacion,A.motivoCancelacion,A.folio,A.estatusFinanciero,A.fechaModificacion,A.usuarioModificacion,A.comentariosEstatus " +
                "from {0} A left join {1} B on (B.idSucursal=A.idSucursal) where {2}", Tablas.DEVOLUCION, Tablas.SUCURSAL,
                identificador > 0 ? "A.consecutivo=@consecutivo and A.identificador=@identificador" : "A.folio=@folio"));
        }
    }
}
