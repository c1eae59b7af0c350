using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los ajustes al almacén del taller (refacciones)
    /// </summary>
    public class ConsultaAjusteTaller
    {
        /// <summary>
        /// Existencia de la refacción (@idRefaccion); el taller lleva una sola existencia por refacción
        /// </summary>
        public StringBuilder selectExistencia()
        {
            return new StringBuilder(string.Format("select existencia as existenciaActual from {0} where idRefaccion=@idRefaccion", Tablas.REFACCION));
        }
    }
}
