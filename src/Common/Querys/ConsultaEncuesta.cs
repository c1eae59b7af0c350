using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaEncuesta
    {
        /// <summary>
        /// Preguntas activas de la encuesta del tipo @tipo con la respuesta del elemento @idElemento, si ya la tiene
        /// </summary>
        public StringBuilder listaPreguntas()
        {
            return new StringBuilder(string.Format("select E.idEncuesta, E.consecutivo, E.pregunta, E.tipoRespuesta, E.tipo, ifnull(R.respuesta,'') as respuesta, ifnull(R.usuario,'') as usuario, ifnull(R.fecha,now()) as fecha, if(R.idElemento is null,'NO','SI') as contestado " +
                "from encuesta E left join {0} R on (R.idPreguntaEncuesta=E.idEncuesta and R.idElemento=@idElemento and R.tipo=E.tipo) " +
                "where E.tipo=@tipo and E.estatus=1 order by E.consecutivo", Tablas.RESPUESTA_ENCUESTA));
        }

        public StringBuilder elementoEncuesta()
        {
            return new StringBuilder(string.Format("select idEncuestaElemento, idElemento, observaciones, nombreCliente, usuarioCreacion, fechaCreacion, usuarioModificacion, fechaModificacion from {0} where idElemento=@idElemento and tipoEncuesta=@tipo", Tablas.ENCUESTA_ELEMENTO));
        }

        /// <summary>
        /// Respuestas de las encuestas del tipo contestadas entre @fechaInicio y @fechaFin
        /// </summary>
        public StringBuilder reporteEncuesta(TipoEncuesta tipoEncuesta)
        {
            return new StringBuilder(string.Format("select EE.idElemento, EE.nombreCliente, EE.observaciones, E.consecutivo, E.pregunta, R.respuesta, R.usuario, R.fecha " +
                "from {0} EE inner join {1} R on (R.idElemento=EE.idElemento and R.tipo=EE.tipoEncuesta) inner join encuesta E on (E.idEncuesta=R.idPreguntaEncuesta) " +
                "where EE.tipoEncuesta={2} and date(R.fecha) between @fechaInicio and @fechaFin order by EE.idElemento, E.consecutivo", Tablas.ENCUESTA_ELEMENTO, Tablas.RESPUESTA_ENCUESTA, (int)tipoEncuesta));
        }

        /// <summary>
        /// estatus 1 si el elemento @codigoElemento ya tiene contestada la encuesta @tipoEncuesta, 0 si no
        /// </summary>
        public StringBuilder validarEncuesta()
        {
            return new StringBuilder(string.Format("select count(*) > 0 as estatus from {0} where idElemento=@codigoElemento and tipoEncuesta=@tipoEncuesta", Tablas.ENCUESTA_ELEMENTO));
        }
    }
}
