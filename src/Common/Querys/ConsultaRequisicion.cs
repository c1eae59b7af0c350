using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de las requisiciones entre sucursales y áreas
    /// </summary>
    public class ConsultaRequisicion
    {
        /// <summary>
        /// Requisiciones de la sucursal creadas entre @fechaInicio y @fechaFin, con su sucursal de origen y su área de destino
        /// </summary>
        public StringBuilder obtenerRequisiciones()
        {
            return new StringBuilder(string.Format("select A.idRequisicion,A.consecutivo,A.idSucursalOrigen as idOrigen,ifnull(S.descripcion,'') as origen,A.idAreaDestino as idDestino,ifnull(B.descripcion,'') as destino,A.estatus,A.comentarios,A.fechaCreacion " +
                "from {0} A left join {1} S on (S.idSucursal=A.idSucursalOrigen) left join {2} B on (B.idArea=A.idAreaDestino) " +
                "where A.idSucursal=@idSucursal and date(A.fechaCreacion) between @fechaInicio and @fechaFin order by A.consecutivo", Tablas.REQUISICION, Tablas.SUCURSAL, Tablas.AREA));
        }

        /// <summary>
        /// Regresa la requisición a pendiente
        /// </summary>
        public StringBuilder regresarEstatus()
        {
            return new StringBuilder(string.Format("update {0} set estatus={1},fechaModificacion=now() where idRequisicion=@idRequisicion and consecutivo=@consecutivo", Tablas.REQUISICION, (int)EstatusRequisicion.Pendiente));
        }

        public StringBuilder cancelarRequisicion()
        {
            return new StringBuilder(string.Format("update {0} set estatus={1},comentariosEstatus=@comentariosEstatus,fechaModificacion=now() where idRequisicion=@idRequisicion and consecutivo=@consecutivo", Tablas.REQUISICION, (int)EstatusRequisicion.Cancelada));
        }

        /// <summary>
        /// Materiales dañados recibidos en la sucursal (@idSucursal) en el periodo, con la sucursal de origen
        /// </summary>
        public StringBuilder obtenerMaterialDaniado()
        {
            return new StringBuilder(string.Format("select A.idMaterialDaniado,A.consecutivo,A.idSucursalOrigen as idOrigen,ifnull(S.descripcion,'') as origen,A.idSucursal as idDestino,ifnull(D.descripcion,'') as destino,A.estatus,A.fechaCreacion " +
                "from {0} A left join {1} S on (S.idSucursal=A.idSucursalOrigen) left join {1} D on (D.idSucursal=A.idSucursal) " +
                "where A.idSucursal=@idSucursal and date(A.fechaCreacion) between @fechaInicio and @fechaFin order by A.consecutivo", Tablas.MATERIAL_DANIADO, Tablas.SUCURSAL));
        }
    }
}
