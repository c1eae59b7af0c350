/*
 * Reads and writes survey data through the inherited query helpers. Each public method first
 * replaces the shared parameters list, then runs a statement text from ConsultaEncuesta and maps
 * the returned DataTable rows into survey objects. Question lists and the survey header are read
 * with the same @idElemento and @tipo parameters. Answers are saved in one batched statement
 * against DBConta, while the report and the validation choose their connection from the survey
 * type or use DBOnline. The four generic CRUD members are not supported and throw.
 */
using Common.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using DataAccess.Contracts;
using Common.Querys;
using System.Text;
using Common.Utils;
using Common.ValueObjects;
using Common.Objetos;

namespace DataAccess.Repositories
{
    public class RepositorioEncuesta : RepositorioMaestro, IRepositorioEncuesta, IRepositorioGenerico<Encuesta>
    {
        public RepositorioEncuesta() : base() { }
        /// <summary>
        /// Holds the SQL batch built by the last guardarPreguntaEncuesta call; it is rebuilt on
        /// every save that has answers.
        /// </summary>
        StringBuilder guardarEncuesta;

        #region metodos de implemenacion
        /// <summary>
        /// None of the generic CRUD operations are offered here: all four throw
        /// NotSupportedException, so callers must use the survey-specific methods below.
        /// </summary>
        public long entityAdd(Encuesta entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Encuesta> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Encuesta entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region metodos publicos
        /// <summary>
        /// Returns one entry per row of the question query for the element and survey type.
        /// idPreguntaEncuesta is always 0 and idElemento is copied from the argument. A null or
        /// empty table gives an empty list, never null. The query runs on the base default
        /// connection, and a non-numeric idEncuesta, consecutivo or tipo, or an unparseable fecha,
        /// throws.
        /// </summary>
        public IEnumerable<RespuestaEncuesta> listaPreguntas(TipoEncuesta tipoEncuesta, long idElemento)
        {
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idElemento", idElemento));
            this.parameters.Add(new MySqlParameter("@tipo", (int)tipoEncuesta));
            List<RespuestaEncuesta> listaPreguntas = new List<RespuestaEncuesta>();
            DataTable dt = ExecuteReaderParameters(new ConsultaEncuesta().listaPreguntas().ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    listaPreguntas.Add(new RespuestaEncuesta
                    {
                        idPreguntaEncuesta = 0,
                        idEncuesta = long.Parse(row["idEncuesta"].ToString()),
                        consecutivo = int.Parse(row["consecutivo"].ToString()),
                        pregunta = row["pregunta"].ToString(),
                        idElemento = idElemento,
                        respuesta = row["respuesta"].ToString(),
                        usuario = row["usuario"].ToString(),
                        fecha = Convert.ToDateTime(row["fecha"].ToString()),
                        tipo = (TipoEncuesta)int.Parse(row["tipo"].ToString()),
                        contestado = row["contestado"].ToString()
                    });
                }
            }
            return listaPreguntas;
        }

        /// <summary>
        /// Saves a survey header and all its answers as one batch of two inserts, and reports
        /// success when the batch affects any row.
        /// </summary>
        public bool guardarPreguntaEncuesta(EncuestaElemento encuestaElemento, string usuario)
        {
            bool resultado = false;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@usuario", usuario));
            this.parameters.Add(new MySqlParameter("@tipoEncuesta", (int)encuestaElemento.tipoEncuesta));
            this.parameters.Add(new MySqlParameter("@idElemento", encuestaElemento.idElemento));
            this.parameters.Add(new MySqlParameter("@observaciones", encuestaElemento.observaciones));
            this.parameters.Add(new MySqlParameter("@nombreCliente", encuestaElemento.nombreCliente));
            List<string> registros = new List<string>();
            int indice = 0;
            foreach (RespuestaEncuesta respuesta in encuestaElemento.respuestas)
            {
                // Each answer text gets its own numbered parameter (@respuesta0, @respuesta1 and
                // so on), so free text never enters the SQL string; a null answer is stored as an
                // empty string.
                string nombreParametro = "@respuesta" + indice++;
                this.parameters.Add(new MySqlParameter(nombreParametro, respuesta.respuesta ?? string.Empty));
                // Numeric ids and the survey type are formatted straight into the row, and
                // idEncuesta fills the idPreguntaEncuesta column. For example, two answers with
                // idEncuesta 5 and 6 for element 10 and type 1 give
                // (5,10,@respuesta0,@usuario,now(),1),(6,10,@respuesta1,@usuario,now(),1).
                registros.Add(string.Format("({0},{1},{2},@usuario,now(),{3})", respuesta.idEncuesta, respuesta.idElemento, nombreParametro, (int)respuesta.tipo));
            }
            // With no answers nothing is written, not even the header, and the method returns
            // false.
            if (registros.Count > 0)
            {
                this.guardarEncuesta = new StringBuilder();
                this.guardarEncuesta.Append(string.Format("insert into {0} (tipoEncuesta,idElemento,observaciones,nombreCliente,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion) values ", Tablas.ENCUESTA_ELEMENTO));
                this.guardarEncuesta.Append("(@tipoEncuesta,@idElemento,@observaciones,@nombreCliente,@usuario,now(),@usuario,now());");
                this.guardarEncuesta.Append(string.Format("insert into {0} (idPreguntaEncuesta,idElemento,respuesta,usuario,fecha,tipo) values ", Tablas.RESPUESTA_ENCUESTA));
                this.guardarEncuesta.Append(string.Join(",", registros)).Append(";");
                // Always runs against DBConta; the affected-row count covers both inserts
                // together.
                int result = ExecuteNonQuery(this.guardarEncuesta.ToString(),TipoConexion.DBConta);
                resultado = result > 0;
            }
            return resultado;
        }

        /// <summary>
        /// Builds a full survey for one element: the questions with their answers and an input
        /// hint, plus the header fields stored by guardarPreguntaEncuesta when a header row exists.
        /// </summary>
        public EncuestaElemento obtenerEncuestaElemento(TipoEncuesta tipoEncuesta, long idElemento)
        {
            EncuestaElemento encuestaElemento = new EncuestaElemento();
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idElemento", idElemento));
            this.parameters.Add(new MySqlParameter("@tipo", (int)tipoEncuesta));
            List<RespuestaEncuesta> listaPreguntas = new List<RespuestaEncuesta>();
            DataTable dt = ExecuteReaderParameters(new ConsultaEncuesta().listaPreguntas().ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The hint shown with each question depends on its answer type; any type not
                    // matched below keeps the 1 AL 5 hint.
                    TipoRespuestaEncuesta tipoRespuesta = (TipoRespuestaEncuesta)int.Parse(row["tipoRespuesta"].ToString());
                    string ayuda = "1 AL 5";
                    if (tipoRespuesta == TipoRespuestaEncuesta.rango10)
                        ayuda = "1 AL 10";
                    else if (tipoRespuesta == TipoRespuestaEncuesta.porSiNo)
                        ayuda = "SI o NO";
                    else if (tipoRespuesta == TipoRespuestaEncuesta.multiple)
                        ayuda = "1-Perifoneo,2-Internet,3-Revista,4-Otro";
                    else if (tipoRespuesta == TipoRespuestaEncuesta.porChar)
                        ayuda = "M-Malo,B-Bueno,E-Excelente";

                    listaPreguntas.Add(new RespuestaEncuesta
                    {
                        idPreguntaEncuesta = 0,
                        idEncuesta = long.Parse(row["idEncuesta"].ToString()),
                        consecutivo = int.Parse(row["consecutivo"].ToString()),
                        pregunta = row["pregunta"].ToString(),
                        idElemento = idElemento,
                        respuesta = row["respuesta"].ToString(),
                        usuario = row["usuario"].ToString(),
                        fecha = Convert.ToDateTime(row["fecha"].ToString()),
                        tipo = (TipoEncuesta)int.Parse(row["tipo"].ToString()),
                        contestado = row["contestado"].ToString(),
                        tipoRespuesta = tipoRespuesta,
                        ayuda = ayuda
                    });
                }
            }
            // This header query reuses the @idElemento and @tipo parameters set above, because the
            // list is not rebuilt between the two queries; only the first returned row is read.
            dt = ExecuteReaderParameters(new ConsultaEncuesta().elementoEncuesta().ToString());
            if(dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                encuestaElemento.idEncuestaElemento = int.Parse(row["idEncuestaElemento"].ToString());
                encuestaElemento.idElemento = long.Parse(row["idElemento"].ToString());
                encuestaElemento.observaciones = row["observaciones"].ToString();
                encuestaElemento.nombreCliente = row["nombreCliente"].ToString();
                encuestaElemento.usuarioCreacion = row["usuarioCreacion"].ToString();
                encuestaElemento.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                encuestaElemento.usuarioModificacion = row["usuarioModificacion"].ToString();
                encuestaElemento.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
            }
            encuestaElemento.respuestas = listaPreguntas;
            // idElemento is set from the argument last, so it is filled even when no header row
            // exists; in that case the other header fields keep their defaults.
            encuestaElemento.idElemento = idElemento;
            return encuestaElemento;
        }

        /// <summary>
        /// Returns the raw report table for a date range, survey type and branch. Dates are sent as
        /// yyyy-MM-dd text, so any time of day is dropped.
        /// </summary>
        public DataTable reporteEncuesta(DateTime fechaInicio,DateTime fechaFin,TipoEncuesta tipoEncuesta,long idSucursal,TipoConexion tipoConexion)
        {
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            this.parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            this.parameters.Add(new MySqlParameter("@tipoEncuesta", (int)tipoEncuesta));
            this.parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            // The connection is decided here from the survey type, replacing whatever the caller
            // passed: cancelacion and devolucion surveys are read from DBOnline, and every other
            // type from DBConta.
            tipoConexion = TipoConexion.DBConta;
            if (Utils.inList<TipoEncuesta>(tipoEncuesta, new TipoEncuesta[] { TipoEncuesta.cancelacion, TipoEncuesta.devolucion }))
            {
                tipoConexion = TipoConexion.DBOnline;
            }
            DataTable dt = ExecuteReaderParameters(new ConsultaEncuesta().reporteEncuesta(tipoEncuesta).ToString(),tipoConexion);
            return dt;
        }

        /// <summary>
        /// Returns the estatus value of the first row found on DBOnline for the element code and
        /// survey type. It returns 0 when there is no row or the value is not an integer, because
        /// TryParse leaves result at 0 on failure.
        /// </summary>
        public int validarEncuesta(string codigoElemento, int tipoEncuesta)
        {
            int result = 0;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@codigoElemento", codigoElemento));
            this.parameters.Add(new MySqlParameter("@tipoEncuesta", tipoEncuesta));
            DataTable dt = ExecuteReaderParameters(new ConsultaEncuesta().validarEncuesta().ToString(), TipoConexion.DBOnline);            
            if (dt != null && dt.Rows.Count > 0)
            {
                int.TryParse(dt.Rows[0]["estatus"].ToString(),out result);
            }
            return result;
        }
        #endregion
    }
}
