/*
 * Stores and reads location records in the UBICACION table over MySQL, and also builds
 * pseudo-locations from the A and B classifications of active products. The constructor builds
 * every SQL text once. Each method then replaces the inherited parameters list and calls a base
 * helper. The parameterized helpers take no parameter argument, so they read that list, which must
 * be filled before the call. New ids come from a database query that runs before the insert.
 */
using Common.Entities;
using Common.Exceptions;
using Common.Objetos;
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
    public class RepositorioUbicacion : RepositorioMaestro, IRepositorioUbicacion
    {
        /// <summary>
        /// SQL texts are built once in the constructor and only read afterwards through ToString.
        /// </summary>
        private StringBuilder selectObtenerId;
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;
        private StringBuilder selectUbicacionPorId;
        private StringBuilder selectValidarClave;
        private StringBuilder selectProductosAyB;

        public RepositorioUbicacion() : base()
        {
            // The timestamp format yields 14 digits plus 6 microsecond digits, and left(...,16)
            // keeps two of the fraction digits, so ids change every hundredth of a second. The
            // result is parsed as a long, whose maximum has 19 digits, so a numeric model code of
            // up to 3 digits fits.
            selectObtenerId = new StringBuilder($"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idUbicacion");

            insert = new StringBuilder($"insert into {Tablas.UBICACION} (idUbicacion,claveUbicacion, descripcion, estatus,idSucursal) values (@idUbicacion,@claveUbicacion, @descripcion, @estatus,@idSucursal)");

            select = new StringBuilder($"select idUbicacion, claveUbicacion, descripcion, estatus, idSucursal from {Tablas.UBICACION}");

            // Each distinct classification among active products becomes a row. For example,
            // clasificacion A gives descripcion "PROD [A]" and claveUbicacion "A".
            selectProductosAyB = new StringBuilder($"select distinct concat('PROD [',clasificacion,']') as descripcion,clasificacion as claveUbicacion from {Tablas.PRODUCTO} where clasificacion in ('A','B') and estatus=1");

            // The WHERE clause filters on both the id and the branch, so a matching id under
            // another idSucursal updates nothing.
            update = new StringBuilder($"update {Tablas.UBICACION} set claveUbicacion=@claveUbicacion, descripcion=@descripcion, estatus=@estatus where idUbicacion=@idUbicacion and idSucursal=@idSucursal");

            selectUbicacionPorId = new StringBuilder($"select idUbicacion, claveUbicacion, descripcion, estatus, idSucursal from {Tablas.UBICACION} where idUbicacion=@idUbicacion");

            // The key is compared as given; validarClaveExistente uppercases it before binding.
            selectValidarClave = new StringBuilder($"select idUbicacion from {Tablas.UBICACION} where claveUbicacion=@claveUbicacion and idSucursal=@idSucursal");
        }

        /// <summary>
        /// Returns every stored location regardless of status, and estatus is not filled here. When
        /// esCombo is true, a placeholder with id -1 and text "SELECCIONE..." comes first. Display
        /// text is "[clave] - descripcion"; for example, clave A1 with descripcion Rack gives "[A1]
        /// - Rack".
        /// </summary>
        public IEnumerable<Ubicacion> catalogo(bool esCombo)
        {
            List<Ubicacion> lst = new List<Ubicacion>();

            DataTable result = ExecuteReader(select.ToString(), TipoConexion.ProduccionAsMelvara);

            if (esCombo)
            {
                lst.Add(new Ubicacion() { idUbicacion = -1, claveUbicacion = "", textMostrar = "SELECCIONE...", sucursal = new Sucursal() });
            }
            if (result.Rows.Count > 0)
            {
                foreach (DataRow row in result.Rows)
                {
                    lst.Add(new Ubicacion()
                    {
                        idUbicacion = long.Parse(row["idUbicacion"].ToString()),
                        claveUbicacion = row["claveUbicacion"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        textMostrar = $"[{row["claveUbicacion"].ToString()}] - {row["descripcion"].ToString()}",
                        sucursal = new Sucursal()
                        {
                            idSucursal = long.Parse(row["idSucursal"].ToString())
                        }
                    });
                }
            }
            return lst;
        }

        /// <summary>
        /// An id is generated only when idUbicacion is 0 and the connection is ProduccionAsMelvara.
        /// Otherwise the id already on the entity is inserted as it is. Returns the id on success,
        /// and 0 if no id row came back or the insert affected no rows.
        /// </summary>
        public long entityAdd(Ubicacion ubicacion, TipoConexion tipoConexion)
        {
            long respuesta = 0;

            parameters = new List<MySqlParameter>();
            if (ubicacion.idUbicacion == 0 & tipoConexion == TipoConexion.ProduccionAsMelvara)
            {

                // This parameter stays in the same list that the insert later uses.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", ubicacion.CODIGO_MODELO));

                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                if (dt == null || dt.Rows.Count == 0)
                {
                    return respuesta;
                }

                DataRow row = dt.Rows[0];
                // The generated id is written back onto the caller's entity, so the caller sees it
                // even if the insert then fails.
                ubicacion.idUbicacion = long.Parse(row["idUbicacion"].ToString());


            }

            parameters.Add(new MySqlParameter("@idUbicacion", ubicacion.idUbicacion));
            parameters.Add(new MySqlParameter("@claveUbicacion", ubicacion.claveUbicacion));
            parameters.Add(new MySqlParameter("@descripcion", ubicacion.descripcion));
            parameters.Add(new MySqlParameter("@estatus", ubicacion.estatus));
            parameters.Add(new MySqlParameter("@idSucursal", ubicacion.sucursal.idSucursal));

            respuesta = ExecuteNonQuery(insert.ToString(), tipoConexion, "");

            // Replaces the affected-row count with the id, so callers get the location's id rather
            // than a count.
            if (respuesta > 0)
            {
                respuesta = ubicacion.idUbicacion;
            }

            return respuesta;
        }

        /// <summary>
        /// Merges two queries, with the product-classification pseudo-locations first and the
        /// stored locations after them. Pseudo entries have id 0, status Activo and no branch
        /// assigned, which tells them apart from real rows.
        /// </summary>
        public IEnumerable<Ubicacion> entityList()
        {
            DataTable result = ExecuteReader(selectProductosAyB.ToString(), TipoConexion.ProduccionAsMelvara);
            List<Ubicacion> ubicaciones = new List<Ubicacion>();
            if (result.Rows.Count > 0)
            {
                foreach (DataRow row in result.Rows)
                {
                    ubicaciones.Add(new Ubicacion()
                    {
                        idUbicacion = 0,
                        claveUbicacion = row["claveUbicacion"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        estatus = EstatusEntidad.Activo
                    });
                }
            }


            result = ExecuteReader(select.ToString(), TipoConexion.ProduccionAsMelvara);
            if (result.Rows.Count > 0)
            {
                foreach (DataRow row in result.Rows)
                {
                    ubicaciones.Add(new Ubicacion()
                    {
                        idUbicacion = long.Parse(row["idUbicacion"].ToString()),
                        claveUbicacion = row["claveUbicacion"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                        sucursal = new Sucursal()
                        {
                            idSucursal = long.Parse(row["idSucursal"].ToString())
                        }
                    });
                }
            }
            return ubicaciones;
        }

        /// <summary>
        /// Returns the id when at least one row changed. It returns 0 when the id and branch pair
        /// matches nothing.
        /// </summary>
        public long entityUpdate(Ubicacion ubicacion, TipoConexion tipoConexion)
        {
            long respuesta = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUbicacion", ubicacion.idUbicacion));
            parameters.Add(new MySqlParameter("@claveUbicacion", ubicacion.claveUbicacion));
            parameters.Add(new MySqlParameter("@descripcion", ubicacion.descripcion));
            parameters.Add(new MySqlParameter("@estatus", ubicacion.estatus));
            parameters.Add(new MySqlParameter("@idSucursal", ubicacion.sucursal.idSucursal));

            respuesta = ExecuteNonQuery(update.ToString(), tipoConexion, "");

            if (respuesta > 0)
            {
                respuesta = ubicacion.idUbicacion;
            }

            return respuesta;
        }

        /// <summary>
        /// Returns null when no row matches. Otherwise it maps only the first row.
        /// </summary>
        public Ubicacion ubicacionPorId(long idUbicacion, TipoConexion tipoConexion)
        {
            Ubicacion ubicacion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUbicacion", idUbicacion));

            DataTable dt = ExecuteReaderParameters(selectUbicacionPorId.ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                ubicacion = new Ubicacion();

                DataRow row = dt.Rows[0];

                ubicacion.idUbicacion = long.Parse(row["idUbicacion"].ToString());
                ubicacion.claveUbicacion = row["claveUbicacion"].ToString();
                ubicacion.descripcion = row["descripcion"].ToString();
                ubicacion.estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString());
                ubicacion.sucursal = new Sucursal()
                {
                    idSucursal = long.Parse(row["idSucursal"].ToString())
                };
            }
            return ubicacion;
        }

        public bool validarClaveExistente(string claveUbicacion, long idSucursal, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // ToUpper on a null key throws before any query runs.
            parameters.Add(new MySqlParameter("@claveUbicacion", claveUbicacion.ToUpper()));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dt = ExecuteReaderParameters(selectValidarClave.ToString(), tipoConexion);

            // Any matching row in that branch counts as existing, whatever its id or status.
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removal is not available through this repository, and every call throws.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
