/*
 * Builds SQL text as StringBuilders for the acceso_qr codes and for the workshop logistics
 * reports; the caller binds every @ parameter. The private pendientes and reportesPendientes build
 * the shared from/where tail, so a listing and the count of the same kind filter alike. The
 * listings add a full name, '' when the joins find no person. guardarCodigo only moves PENDIENTE
 * rows to VALIDADO, and omitirCodigo chooses the table by its tipo argument.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Códigos QR por validar: de remisión (tipo REMISION, por viaje) y de transferencia (tipo TRANSFERENCIA) en acceso_qr,
    /// y los reportes de logística al taller. Con usuario vacío se listan los de todos los usuarios de la sucursal.
    /// </summary>
    public class ConsultaAccesoQr
    {
        private const string ACCESO_QR = "acceso_qr";
        private const string REPORTE_LOGISTICA_TALLER = "reporte_logistica_taller";
        /// <summary>
        /// Every column carries the Q prefix, so any query using this list must alias acceso_qr as
        /// Q.
        /// </summary>
        private string campos = "Q.idAccesoQr, Q.idRemision, Q.consecutivo, Q.numeroViaje, Q.idSucursal, Q.usuarioCreacion, Q.fechaCreacion, Q.usuarioModificacion, Q.fechaModificacion, Q.estatus";
        /// <summary>
        /// Full name from the P alias joined by single spaces; concat_ws skips null parts, so a
        /// missing second surname adds no trailing space.
        /// </summary>
        private string nombre = "concat_ws(' ', P.nombre, P.apellidoPaterno, P.apellidoMaterno)";

        public StringBuilder validacion()
        {
            // Matches on remision and trip only, not on tipo or estatus, so it also returns codes
            // already validated or omitted.
            return new StringBuilder(string.Format("select {0} from {1} Q where Q.idRemision=@idRemision and Q.numeroViaje=@numeroViaje", campos, ACCESO_QR));
        }

        public StringBuilder guardar()
        {
            // Both audit dates come from the server clock via now(), not from the caller.
            return new StringBuilder(string.Format("insert into {0} (idRemision,consecutivo,numeroViaje,idSucursal,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,estatus) " +
                "values (@idRemision,@consecutivo,@numeroViaje,@idSucursal,@usuarioCreacion,now(),@usuarioModificacion,now(),@estatus)", ACCESO_QR));
        }

        private string pendientes(string tipo, string usuario)
        {
            // tipo is pasted into the text inside quotes, and the callers here pass only the fixed
            // words REMISION or TRANSFERENCIA. With usuario null or empty the creator filter is
            // dropped and every user's pending rows in @idSucursal match; for example,
            // pendientes("REMISION", "") ends right after Q.idSucursal=@idSucursal.
            return string.Format("from {0} Q left join {1} R on (R.idRemision=Q.idRemision) left join {2} C on (C.idCliente=R.idCliente) left join {3} P on (P.idPersona=C.idPersona) " +
                "where Q.tipo='{4}' and Q.estatus={5} and Q.idSucursal=@idSucursal{6}", ACCESO_QR, Tablas.REMISION, Tablas.CLIENTE, Tablas.PERSONA, tipo, (int)EstatusQr.PENDIENTE,
                string.IsNullOrEmpty(usuario) ? "" : " and Q.usuarioCreacion=@usuarioCreacion");
        }

        public StringBuilder listadoNotificaciones(string usuario)
        {
            // Oldest codes first, by creation date.
            return new StringBuilder(string.Format("select {0}, ifnull({1},'') as cliente {2} order by Q.fechaCreacion", campos, nombre, pendientes("REMISION", usuario)));
        }

        public StringBuilder listadoTransferencias(string usuario)
        {
            return new StringBuilder(string.Format("select {0}, ifnull({1},'') as cliente {2} order by Q.fechaCreacion", campos, nombre, pendientes("TRANSFERENCIA", usuario)));
        }

        public StringBuilder cuantosCodigos(string usuario)
        {
            // Same tail as listadoNotificaciones, only counting; its alias is cuantosCodigos,
            // while the transfer and workshop counts use cuantos.
            return new StringBuilder(string.Format("select count(*) as cuantosCodigos {0}", pendientes("REMISION", usuario)));
        }

        public StringBuilder consultarTransferencias(string usuario)
        {
            return new StringBuilder(string.Format("select count(*) as cuantos {0}", pendientes("TRANSFERENCIA", usuario)));
        }

        private string reportesPendientes(string usuario)
        {
            // Same shape as pendientes over the workshop reports: only Reportado rows of
            // @idSucursal, optionally of one creator; here P is the driver's person, reached
            // through the employee.
            return string.Format("from {0} T left join {1} K on (K.idCamion=T.idCamion) left join {2} E on (E.idEmpleado=T.idChofer) left join {3} P on (P.idPersona=E.idPersona) " +
                "where T.estatus={4} and T.idSucursal=@idSucursal{5}", REPORTE_LOGISTICA_TALLER, Tablas.CAMION, Tablas.EMPLEADO, Tablas.PERSONA, (int)EstatusReporteLogistica.Reportado,
                string.IsNullOrEmpty(usuario) ? "" : " and T.usuarioCreacion=@usuarioCreacion");
        }

        /// <summary>
        /// Reportes de logística al taller sin atender: el camión como cliente, el chofer y los detalles de la falla
        /// </summary>
        public StringBuilder listadoReportesTaller(string usuario)
        {
            // Renames columns to fit the acceso_qr listings: the report id also comes out as
            // idAccesoQr, which omitirCodigo("TALLER") takes back as @idAccesoQr, and the truck's
            // internal code comes out as cliente. concat_ws joins the three failure texts with ' -
            // ' and skips null ones.
            return new StringBuilder(string.Format("select T.idReporteLogisticaTaller as idAccesoQr, T.idReporteLogisticaTaller, T.consecutivo, T.lugar, T.cargado, T.noOrillado, T.idSucursal, ifnull({0},'') as chofer, " +
                "T.fechaCreacion, T.usuarioModificacion, T.fechaModificacion, T.estatus, ifnull(K.codigoInterno,'') as cliente, T.telefono, concat_ws(' - ', T.fallaGeneral, T.posibleFalla, T.comentarios) as detalles, T.urlMaps " +
                "{1} order by T.fechaCreacion", nombre, reportesPendientes(usuario)));
        }

        public StringBuilder consultarTaller(string usuario)
        {
            return new StringBuilder(string.Format("select count(*) as cuantos {0}", reportesPendientes(usuario)));
        }

        public StringBuilder guardarCodigo()
        {
            // The estatus condition makes this a one-way step: only a PENDIENTE row of that
            // remision and trip changes, and running it again updates nothing.
            return new StringBuilder(string.Format("update {0} set estatus={1}, usuarioModificacion=@usuarioModificacion, fechaModificacion=now() where idRemision=@idRemision and numeroViaje=@numeroViaje and estatus={2}",
                ACCESO_QR, (int)EstatusQr.VALIDADO, (int)EstatusQr.PENDIENTE));
        }

        public StringBuilder omitirCodigo(string tipo)
        {
            // Only the exact, case-sensitive "TALLER" reaches the workshop table; any other value,
            // null included, updates acceso_qr by idAccesoQr.
            if (tipo == "TALLER")
            {
                return new StringBuilder(string.Format("update {0} set estatus={1}, usuarioModificacion=@usuarioModificacion, fechaModificacion=now() where idReporteLogisticaTaller=@idAccesoQr",
                    REPORTE_LOGISTICA_TALLER, (int)EstatusReporteLogistica.Omitido));
            }
            return new StringBuilder(string.Format("update {0} set estatus={1}, usuarioModificacion=@usuarioModificacion, fechaModificacion=now() where idAccesoQr=@idAccesoQr",
                ACCESO_QR, (int)EstatusQr.OMITIDO));
        }
    }
}
