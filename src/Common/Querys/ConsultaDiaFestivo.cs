/*
 * Builds the select and save statements for the holiday table, whose name is written directly in
 * the text.
 */
using System.Text;

namespace Common.Querys
{
    public class ConsultaDiaFestivo
    {
        /// <summary>
        /// Días festivos: por fecha (@fecha), por identificador (@idDiaFestivo) o, si no, los del año @anio
        /// </summary>
        public StringBuilder diasFestivos(long idDiaFestivo, bool buscarPorFecha)
        {
            StringBuilder consulta = new StringBuilder("select idDiaFestivo, fecha, descripcion, estatus, fechaCreacion, usuarioCreacion, fechaModificacion, usuarioModificacion from dia_festivo");
            // Search by date takes precedence over the id. With neither, the year filter applies,
            // and it is the only branch that sorts.
            if (buscarPorFecha)
            {
                consulta.Append(" where fecha=@fecha");
            }
            else if (idDiaFestivo > 0)
            {
                consulta.Append(" where idDiaFestivo=@idDiaFestivo");
            }
            else
            {
                consulta.Append(" where year(fecha)=@anio order by fecha");
            }
            return consulta;
        }

        public StringBuilder guardar(bool esActualizacion)
        {
            if (esActualizacion)
            {
                return new StringBuilder("update dia_festivo set fecha=@fecha, descripcion=@descripcion, estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion where idDiaFestivo=@idDiaFestivo");
            }
            return new StringBuilder("insert into dia_festivo (idDiaFestivo, fecha, descripcion, estatus, usuarioCreacion, fechaCreacion, fechaModificacion, usuarioModificacion) values (@idDiaFestivo, @fecha, @descripcion, @estatus, @usuarioCreacion, @fechaCreacion, @fechaModificacion, @usuarioModificacion)");
        }
    }
}
