using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaAdquisiciones
    {
        /// <summary>
        /// Adquisiciones del empleado @idEmpleado con el estatus @estatus, con la descripción de su concepto de nómina
        /// </summary>
        public StringBuilder selectAdquisicionesEmpleado()
        {
            return new StringBuilder(string.Format("select A.idAdquisicionEmpleado, C.descripcion as concepto, A.comentarios, A.monto, A.fecha, A.estatus, A.fechaCreacion, A.usuarioCreacion, A.periodos, A.consecutivo, A.idSucursal, A.comentariosEstatus " +
                "from {0} A left join concepto_nomina C on (C.codigoConcepto=A.codigoConcepto) where A.idEmpleado=@idEmpleado and A.estatus=@estatus order by A.fecha", Tablas.ADQUISICION_EMPLEADO));
        }
    }
}
