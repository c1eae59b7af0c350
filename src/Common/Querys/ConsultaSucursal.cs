/*
 * Builds the parameterized update that overwrites a branch's description, contact, tax and state
 * fields and its modification stamp, matched by @idSucursal in the branch table.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaSucursal
    {
        public StringBuilder actualizarSucursal()
        {
            return new StringBuilder(string.Format("update {0} set descripcion=@descripcion, telefono=@telefono, propietario=@propietario, correo=@correo, fax=@fax, rfc=@rfc, cp=@cp, " +
                "fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, abreviatura=@abreviatura, idEstado=@idEstado where idSucursal=@idSucursal", Tablas.SUCURSAL));
        }
    }
}
