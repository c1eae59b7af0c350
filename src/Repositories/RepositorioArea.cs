/*
 * Reads and writes area records and the employee-to-area links in MySQL through the inherited
 * execution helpers of RepositorioMaestro. Statement texts are built in the constructor from the
 * table names in Tablas, except the employee-area statement, which agregarQuitarArea rebuilds on
 * every call. Each method first replaces the inherited parameters list and then calls
 * ExecuteReader, ExecuteReaderParameters or ExecuteNonQuery, which take no parameter argument, so
 * the list must be filled before the call and is replaced by the next one. New area ids come from
 * a query that joins a model code to the server clock, and result rows are mapped back to entities
 * by parsing each column's text.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioArea; the parameters field and the execute helpers used by every
    /// method below come from RepositorioMaestro.
    /// </summary>
    public class RepositorioArea: RepositorioMaestro, IRepositorioArea
    {
        /// <summary>
        /// Statement texts are kept in StringBuilder fields and read with ToString at each call;
        /// the constructor fills them with Tablas.AREA substituted in.
        /// </summary>
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;
        private StringBuilder selectObtenerId;
        private StringBuilder accionAgregarQuitarArea;

        public RepositorioArea()
        {
            insert = new StringBuilder(string.Format(@"insert into {0} (idArea,descripcion,idEmpleado,aplicaRequisicion,estatus) values (@idArea,@descripcion,@idEmpleado,@aplicaRequisicion,@estatus)", Tablas.AREA));

            select = new StringBuilder(string.Format(@"select idArea, descripcion, idEmpleado, aplicaRequisicion, estatus from {0}", Tablas.AREA));

            update = new StringBuilder(string.Format(@"update {0} set descripcion=@descripcion,idEmpleado=@idEmpleado,aplicaRequisicion=@aplicaRequisicion,estatus=@estatus where idArea=@idArea", Tablas.AREA));

            // Builds an id by concatenating @CODIGO_MODELO with the first 16 characters of the
            // server time formatted as year (4 digits), month, day, hour, minute, second (2 each)
            // and microseconds (6), so the 20-character stamp is cut after its first two
            // microsecond digits; a code of 7 yields 7 followed by 16 digits, 17 in all, and the
            // whole value must stay within the range of a long to parse in entityAdd.
            selectObtenerId = new StringBuilder(@"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idArea");

            // Default text for the link insert into Tablas.EMPLEADO_AREA; agregarQuitarArea
            // replaces it before every use.
            accionAgregarQuitarArea = new StringBuilder(string.Format(@"insert into {0} (idEmpleado, idArea) values (@idEmpleado, @idArea)", Tablas.EMPLEADO_AREA));
        }

        #region Metodos del Contrato

        /// <summary>
        /// Returns every row of the ConsultaAreas catalog query as CatalogoArea; with esCombo the
        /// list starts with a placeholder whose idArea is -1 and whose text is SELECCIONE..., ahead
        /// of the real areas.
        /// </summary>
        public IEnumerable<CatalogoArea> catalogo(bool esCombo)
        {
            List<CatalogoArea> catalogo = new List<CatalogoArea>();

            var ds = ExecuteReader(new ConsultaAreas().catalogoAreas().ToString(), TipoConexion.Automatica);

            if (esCombo)
            {
                catalogo.Add(new CatalogoArea { idArea = -1, descripcion = "SELECCIONE...", encargado="" });
            }

            if (ds.Rows.Count > 0)
            {
                foreach (DataRow row in ds.Rows)
                {
                    // Each column is read as text and parsed: aplicaRequisicion must read True or
                    // False for bool.Parse, estatus must be an integer that is cast to
                    // EstatusEntidad, and an empty or malformed value throws and aborts the whole
                    // list.
                    catalogo.Add(new CatalogoArea
                    {
                        idArea = Int64.Parse(row["idArea"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        encargado = row["encargado"].ToString(),
                        idEmpleado = row["idEmpleado"].ToString(),
                        aplicaRequisicion = bool.Parse(row["aplicaRequisicion"].ToString()),
                        estatus = (EstatusEntidad)Int32.Parse(row["estatus"].ToString())
                    });
                }
            }

            return catalogo;
        }

        /// <summary>
        /// Inserts one area and returns its id, or 0 when no id could be generated or
        /// ExecuteNonQuery reports no affected rows.
        /// </summary>
        public long entityAdd(Area area, TipoConexion tipoConexion)
        {
            long retorno = 0;

            parameters = new List<MySqlParameter>();

            // An id is generated only when the caller left idArea at 0 and uses an automatic
            // connection; otherwise the given idArea is inserted as is, so with other connection
            // types the caller must supply it.
            if (area.idArea == 0 && tipoConexion==TipoConexion.Automatica)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", area.CODIGO_MODELO));

                var dsaux = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                if (dsaux == null || dsaux.Rows.Count == 0)
                {
                    return retorno;
                }

                var rowaux = dsaux.Rows[0];

                // The generated id is written onto the caller's Area object, so it stays set even
                // if the insert below affects no rows.
                area.idArea = Int64.Parse(rowaux["idArea"].ToString());
            }

            // Drops the @CODIGO_MODELO parameter so the insert receives only its own five values.
            parameters.Clear();

            parameters.Add(new MySqlParameter("@idArea", area.idArea));
            parameters.Add(new MySqlParameter("@descripcion", area.descripcion));
            // The manager id is read from area.encargado, which must be non-null.
            parameters.Add(new MySqlParameter("@idEmpleado", area.encargado.idEmpleado));
            parameters.Add(new MySqlParameter("@aplicaRequisicion", area.aplicaRequisicion));
            parameters.Add(new MySqlParameter("@estatus", area.estatus));


            var result = ExecuteNonQuery(insert.ToString(), tipoConexion, "");


            if (result > 0)
            {
                retorno = area.idArea;
            }

            return retorno;
        }

        /// <summary>
        /// Lists all areas with no filter; encargado is built with only idEmpleado set, so its
        /// other fields keep their defaults.
        /// </summary>
        public IEnumerable<Area> entityList()
        {
            var ds = ExecuteReader(select.ToString(), TipoConexion.Automatica);

            List<Area> lstentity = new List<Area>();

            if (ds.Rows.Count > 0)
            {
                foreach (DataRow row in ds.Rows)
                {
                    lstentity.Add(new Area
                    {
                        idArea = Int64.Parse(row["idArea"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        encargado = new Empleado{ idEmpleado= Int64.Parse(row["idEmpleado"].ToString())},
                        aplicaRequisicion = bool.Parse(row["aplicaRequisicion"].ToString()),
                        estatus = (EstatusEntidad)Int32.Parse(row["estatus"].ToString())
                    });
                }
            }

            return lstentity;
        }

        /// <summary>
        /// Removing areas is not offered: any call throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, Common.ValueObjects.TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates descripcion, manager, aplicaRequisicion and estatus of the row matching idArea;
        /// returns that idArea when ExecuteNonQuery reports more than zero rows, else 0.
        /// </summary>
        public long entityUpdate(Area area, TipoConexion tipoConexion)
        {
            long retorno = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idArea", area.idArea));

            parameters.Add(new MySqlParameter("@descripcion", area.descripcion));
            parameters.Add(new MySqlParameter("@idEmpleado", area.encargado.idEmpleado));
            parameters.Add(new MySqlParameter("@aplicaRequisicion", area.aplicaRequisicion));
            parameters.Add(new MySqlParameter("@estatus", area.estatus));

            var result = ExecuteNonQuery(update.ToString(), tipoConexion, "");

            if (result > 0)
            {
                retorno = area.idArea;
            }

            return retorno;
        }

        /// <summary>
        /// Lists areas for one employee with a seleccionado flag from the ConsultaAreas query; the
        /// flag column holds an integer, and any non-zero value counts as selected.
        /// </summary>
        public IEnumerable<CatalogoArea> empleadoAreas(long idEmpleado, bool esCombo, bool soloAsignadas, Common.ValueObjects.TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));

            List<CatalogoArea> catalogo = new List<CatalogoArea>();

            var ds = ExecuteReaderParameters(new ConsultaAreas().empleadoAreas().ToString(), tipoConexion);

            if (esCombo)
            {
                // Unlike the placeholder in catalogo, this one has seleccionado set to true, and
                // it is added even when soloAsignadas is set.
                catalogo.Add(new CatalogoArea { idArea = -1, descripcion = "SELECCIONE...", seleccionado=true });
            }

            if (ds != null && ds.Rows.Count > 0)
            {
                foreach (DataRow row in ds.Rows)
                {
                    // With soloAsignadas, rows whose flag is 0 are skipped, leaving only the areas
                    // flagged as selected.
                    if (soloAsignadas && System.Convert.ToBoolean(Int32.Parse(row["seleccionado"].ToString())) == false)
                        continue;

                    catalogo.Add(new CatalogoArea
                    {
                        idArea = Int64.Parse(row["idArea"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        seleccionado = System.Convert.ToBoolean(Int32.Parse(row["seleccionado"].ToString()))
                    });
                }
            }

            return catalogo;
        }



        /// <summary>
        /// Adds or removes an employee-area link in Tablas.EMPLEADO_AREA and returns the
        /// affected-row count. With both flags false the text is one insert; eliminar true gives
        /// the delete, followed by an insert only when vieneDeEmpleado is also true; eliminar false
        /// with vieneDeEmpleado true starts from empty text and appends one insert.
        /// </summary>
        public int agregarQuitarArea(bool eliminar, long idEmpleado, long idArea, bool vieneDeEmpleado, 
                                        Common.ValueObjects.TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idArea", idArea));
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            // The field is rebuilt here, so text left by a previous call never carries into this
            // one.
            accionAgregarQuitarArea = new StringBuilder(vieneDeEmpleado ? "" : string.Format(@"insert into {0} (idEmpleado, idArea) values (@idEmpleado, @idArea)", Tablas.EMPLEADO_AREA));

            if (eliminar)
            {
                // The delete ends with a semicolon so that an insert appended below runs as a
                // second statement in the same command text.
                accionAgregarQuitarArea = new StringBuilder(string.Format(@"delete from {0} where idEmpleado=@idEmpleado and idArea=@idArea; ", Tablas.EMPLEADO_AREA));
            }

            if (vieneDeEmpleado)
            {
                accionAgregarQuitarArea.Append(string.Format(@"insert into {0} (idEmpleado, idArea) values (@idEmpleado, @idArea) ", Tablas.EMPLEADO_AREA));
            }

            var result = ExecuteNonQuery(accionAgregarQuitarArea.ToString(), tipoConexion, "");
            return result;
        }
        #endregion

        #region metodos privados

        /// <summary>
        /// Runs the id query alone with a fixed model code of 31 and returns the resulting id, or 0
        /// when no row comes back; it also resets selectObtenerId to the text the constructor set.
        /// </summary>
        public long pruebaId()
        {
            selectObtenerId = new StringBuilder(@"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idArea");

            parameters = new List<MySqlParameter>();
            
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", 31));

            var dsaux = ExecuteReaderParameters(selectObtenerId.ToString(), TipoConexion.Automatica);

            if (dsaux == null || dsaux.Rows.Count == 0)
            {
                return 0;
            }

            var rowaux = dsaux.Rows[0];

            long _idArea = Int64.Parse(rowaux["idArea"].ToString());
            

            return _idArea;
        }
        #endregion
    }
}
