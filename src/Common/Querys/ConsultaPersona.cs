/*
 * Builds the SQL that updates a person's names, birth date, CURP, RFC and type by idPersona,
 * together with the audit fields.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaPersona
    {
        public StringBuilder actualizarPersona()
        {
            return new StringBuilder(string.Format("update {0} set nombre=@nombre, apellidoPaterno=@apellidoPaterno, apellidoMaterno=@apellidoMaterno, fechaNacimiento=@fechaNacimiento, curp=@curp, rfc=@rfc, tipoPersona=@tipoPersona, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion where idPersona=@idPersona", Tablas.PERSONA));
        }
    }
}
