/*
 * Declares data access for QR access records on top of the generic repository: validating and
 * saving a record, listing notifications by user, branch and areas, and counting or omitting
 * pending codes by type.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Interface de acceso a datos de la entidad AccesoQr
    /// </summary>
    public interface IRepositorioAccesoQr : IRepositorioGenerico<AccesoQr>
    {
        AccesoQr validacion(AccesoQr accesoQr);
        AccesoQr guardar(AccesoQr accesoQr);
        List<AccesoQr> listadoNotificaciones(string usuario, long idSucursal, List<string> areas);
        int guardarCodigo(long idRemision, int numeroViaje, string usuarioModificacion);
        int cuantosCodigosPendientes(string usuario, long idSucursal,string tipo);
        int omitirCodigo(long idAccesoQr, string usuarioModificacion,string tipo);
    }
}
