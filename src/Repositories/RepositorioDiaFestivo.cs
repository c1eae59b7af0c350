/*
 * Reads and saves holiday records through the parameter list and query helpers inherited from
 * RepositorioMaestro, running SQL text built by ConsultaDiaFestivo. Each method replaces the
 * inherited parameters list, fills it, then runs one or two queries that read that list, so the
 * list must be set up right before each run. Reads copy every column of a DataRow, by name, into a
 * DiaFestivo. An insert on the administrative connection first asks the database for a new
 * identifier, while an update reuses the entity's own id.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common.Querys;
using MySql.Data.MySqlClient;
using Common.Cache;

namespace DataAccess.Repositories
{
  /// <summary>
  /// Se define la clase que realiza todas las tareas asociadas con los accesos a la base de datos, siendo estos accesos en la tabla DiaFestivo
  /// </summary>
  public class RepositorioDiaFestivo : RepositorioMaestro, IRepositorioDiaFestivo
  {

    private StringBuilder selectSecuenciaIdentificador;

    /// <summary>
    /// Constructor del Repositorio
    /// </summary>
    public RepositorioDiaFestivo()
    {
      // The date_format result has 14 digits from year to seconds plus 6 microsecond digits, and
      // left(...,16) keeps the 14 plus the first two fraction digits, which is hundredths of a
      // second. CODIGO_MODELO must be numeric text, or long.Parse in entityAdd fails.
      this.selectSecuenciaIdentificador = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDiaFestivo");
    }

    /// <summary>
    /// Función que consulta los días festivos según el año seleccionado
    /// </summary>
    /// <param name="anio"></param>
    /// <returns></returns>
    public List<DiaFestivo> diasFestivos(int anio, TipoConexion tipoConexion)
    {
      List<DiaFestivo> listaDiasFestivos = new List<DiaFestivo>();

      DiaFestivo diaFestivo = null;

      this.parameters = new List<MySqlParameter>();

      // Only @anio is bound here, and the query is built with id 0 and no date search, so the year
      // is the filter.
      this.parameters.Add(new MySqlParameter("@anio", anio));

      DataTable dataTableDiaFestivo = this.ExecuteReaderParameters(new ConsultaDiaFestivo().diasFestivos(0, false).ToString(), tipoConexion);
      // A null or empty result gives an empty list, never null.
      if (dataTableDiaFestivo != null && dataTableDiaFestivo.Rows.Count > 0)
      {
        foreach (DataRow dataRowDiaFestivo in dataTableDiaFestivo.Rows)
        {
          diaFestivo = new DiaFestivo();
          // Each column must hold text that parses, because a database null becomes an empty
          // string and makes long.Parse or Convert.ToDateTime throw.
          diaFestivo.idDiaFestivo = long.Parse(dataRowDiaFestivo["idDiaFestivo"].ToString());
          diaFestivo.fecha = Convert.ToDateTime(dataRowDiaFestivo["fecha"].ToString());
          diaFestivo.descripcion = dataRowDiaFestivo["descripcion"].ToString();
          // The stored integer is cast to EstatusEntidad without a range check.
          diaFestivo.estatus = (EstatusEntidad)int.Parse(dataRowDiaFestivo["estatus"].ToString());
          diaFestivo.fechaCreacion = Convert.ToDateTime(dataRowDiaFestivo["fechaCreacion"].ToString());
          diaFestivo.usuarioCreacion = dataRowDiaFestivo["usuarioCreacion"].ToString();
          diaFestivo.fechaModificacion = Convert.ToDateTime(dataRowDiaFestivo["fechaModificacion"].ToString());
          diaFestivo.usuarioModificacion = dataRowDiaFestivo["usuarioModificacion"].ToString();

          listaDiasFestivos.Add(diaFestivo);
        }
      }

      return listaDiasFestivos;
    }

    /// <summary>
    /// Función que guarda en base de datos
    /// </summary>
    /// <param name="diaFestivo"></param>
    /// <returns></returns>
    public long entityAdd(DiaFestivo diaFestivo, TipoConexion tipoConexion)
    {
      long resultado = 0;

      this.parameters = new List<MySqlParameter>();

      // An id is generated only for new entities (id 0) on the Administrativa connection. Any
      // other case inserts with the id it was given, even 0.
      if (diaFestivo.idDiaFestivo == 0 && tipoConexion == TipoConexion.Administrativa)
      {
        // UsuarioLoginCache.sucursalActual must already be set, or reading idSucursal fails.
        this.parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
        this.parameters.Add(new MySqlParameter("@CODIGO_MODELO", diaFestivo.CODIGO_MODELO));

        // The two parameters above stay in the list and are sent again with the insert below.
        DataTable dataTableSecuenciaIdentificador = this.ExecuteReaderParameters(this.selectSecuenciaIdentificador.ToString(), tipoConexion);
        if (dataTableSecuenciaIdentificador == null || dataTableSecuenciaIdentificador.Rows.Count == 0)
        {
          // Returning 0 tells the caller that no identifier was obtained and nothing was saved.
          return resultado;
        }

        DataRow dataRowSecuenciaIdentificador = dataTableSecuenciaIdentificador.Rows[0];

        diaFestivo.idDiaFestivo = long.Parse(dataRowSecuenciaIdentificador["idDiaFestivo"].ToString());
      }

      this.parameters.Add(new MySqlParameter("idDiaFestivo", diaFestivo.idDiaFestivo));
      this.parameters.Add(new MySqlParameter("fecha", diaFestivo.fecha));
      this.parameters.Add(new MySqlParameter("descripcion", diaFestivo.descripcion));
      this.parameters.Add(new MySqlParameter("estatus", diaFestivo.estatus));
      this.parameters.Add(new MySqlParameter("usuarioCreacion", diaFestivo.usuarioCreacion));
      this.parameters.Add(new MySqlParameter("fechaCreacion", diaFestivo.fechaCreacion));
      this.parameters.Add(new MySqlParameter("fechaModificacion", diaFestivo.fechaModificacion));
      this.parameters.Add(new MySqlParameter("usuarioModificacion", diaFestivo.usuarioModificacion));

      // guardar(false) gives the insert text. The id is returned only if at least one row was
      // affected, otherwise 0.
      int resultadoGuardado = this.ExecuteNonQuery(new ConsultaDiaFestivo().guardar(false).ToString(), tipoConexion, "");

      if (resultadoGuardado > 0)
      {
        resultado = diaFestivo.idDiaFestivo;
      }
      return resultado;

    }

    /// <summary>
    /// Función que actualiza en base de datos los días festivos
    /// </summary>
    /// <param name="diaFestivo"></param>
    /// <param name="tipoConexion"></param>
    /// <returns></returns>
    public long entityUpdate(DiaFestivo diaFestivo, TipoConexion tipoConexion)
    {
      long resultado = 0;

      this.parameters = new List<MySqlParameter>();

      // Creation user and date are not bound, so an update sends only the columns that may change.
      this.parameters.Add(new MySqlParameter("idDiaFestivo", diaFestivo.idDiaFestivo));
      this.parameters.Add(new MySqlParameter("fecha", diaFestivo.fecha));
      this.parameters.Add(new MySqlParameter("descripcion", diaFestivo.descripcion));
      this.parameters.Add(new MySqlParameter("estatus", diaFestivo.estatus));
      this.parameters.Add(new MySqlParameter("fechaModificacion", diaFestivo.fechaModificacion));
      this.parameters.Add(new MySqlParameter("usuarioModificacion", diaFestivo.usuarioModificacion));

      // guardar(true) gives the update text. The id is returned when a row was affected and 0 when
      // none matched.
      int resultadoGuardado = this.ExecuteNonQuery(new ConsultaDiaFestivo().guardar(true).ToString(), tipoConexion, "");

      if (resultadoGuardado > 0)
      {
        resultado = diaFestivo.idDiaFestivo;
      }

      return resultado;
    }

    /// <summary>
    /// Función que consulta un día festivo por su identificador
    /// </summary>
    /// <param name="idDiaFestivo"></param>
    /// <returns></returns>
    public DiaFestivo diaFestivo(long idDiaFestivo, DateTime fecha, bool buscarPorFecha, TipoConexion tipoConexion)
    {
      DiaFestivo resultado = null;

      this.parameters = new List<MySqlParameter>();

      this.parameters.Add(new MySqlParameter("@idDiaFestivo", idDiaFestivo));
      // Both parameters are always bound, with the date as yyyy-MM-dd text. The query built from
      // idDiaFestivo and buscarPorFecha decides which one filters.
      this.parameters.Add(new MySqlParameter("@fecha", fecha.ToString("yyyy-MM-dd")));

      DataTable dataTableDiaFestivo = this.ExecuteReaderParameters(new ConsultaDiaFestivo().diasFestivos(idDiaFestivo, buscarPorFecha).ToString(), tipoConexion);
      // Only the first row is mapped. No match gives null.
      if (dataTableDiaFestivo != null && dataTableDiaFestivo.Rows.Count > 0)
      {
        DataRow dataRowDiaFestivo = dataTableDiaFestivo.Rows[0];

        resultado = new DiaFestivo();

        resultado.idDiaFestivo = long.Parse(dataRowDiaFestivo["idDiaFestivo"].ToString());
        resultado.fecha = Convert.ToDateTime(dataRowDiaFestivo["fecha"].ToString());
        resultado.descripcion = dataRowDiaFestivo["descripcion"].ToString();
        resultado.estatus = (EstatusEntidad)int.Parse(dataRowDiaFestivo["estatus"].ToString());
        resultado.fechaCreacion = Convert.ToDateTime(dataRowDiaFestivo["fechaCreacion"].ToString());
        resultado.usuarioCreacion = dataRowDiaFestivo["usuarioCreacion"].ToString();
        resultado.fechaModificacion = Convert.ToDateTime(dataRowDiaFestivo["fechaModificacion"].ToString());
        resultado.usuarioModificacion = dataRowDiaFestivo["usuarioModificacion"].ToString();
      }
      return resultado;
    }

    public IEnumerable<DiaFestivo> entityList()
    {
      // Listing all holidays is not offered and always throws NotSupportedException.
      throw new NotSupportedException();
    }

    public int entityRemove(long id, TipoConexion tipoConexion)
    {
      // Removing holidays is not offered and always throws NotSupportedException.
      throw new NotSupportedException();
    }
  }
}
