/*
 * Reads and writes refaccion rows in the REFACCION table, and the REFACCION_SERVICIO rows that
 * attach a refaccion and a cantidad to an idServicioCamion. The constructor builds the SQL texts
 * once with the table names filled in. Each method that takes values replaces the inherited
 * parameters list with the @ values its statement names, then calls ExecuteReader,
 * ExecuteReaderParameters or ExecuteNonQuery from RepositorioMaestro. Listing queries come from
 * ConsultaCamion, while single-row reads, writes and checks use the statements built here. Rows
 * become entities by parsing each column's string form, and writes report success through the
 * returned id or row count, where 0 means nothing was written.
 */
using Common.Entities;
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
    public partial class RepositorioRefaccion : RepositorioMaestro, IRepositorioRefaccion
    {
        /// <summary>
        /// Full insert into REFACCION. The statement always supplies idRefaccion explicitly, taken
        /// either from the entity or from selectObtenerId in entityAdd.
        /// </summary>
        private StringBuilder insert;
        private StringBuilder select;
        /// <summary>
        /// Sets every column except idRefaccion, fechaCreacion and usuarioCreacion, so the creation
        /// audit values stay as first inserted.
        /// </summary>
        private StringBuilder update;
        /// <summary>
        /// Query that builds a new idRefaccion from a model code and the server clock; see the
        /// constructor for the format.
        /// </summary>
        private StringBuilder selectObtenerId;
        private StringBuilder selectPorId;
        /// <summary>
        /// Statements on REFACCION_SERVICIO link rows, each pairing an idServicioCamion with an
        /// idRefaccion and a cantidad. The update and the delete match on all three ids of a link
        /// row.
        /// </summary>
        private StringBuilder insertRefaccionServicio;
        private StringBuilder selectValidarServicioRefaccion;
        private StringBuilder selectListadoRefaccionServicio;
        private StringBuilder updateCantidadServicioRefaccion;
        private StringBuilder deleteServicioRefaccion;
        /// <summary>
        /// Holds a literal {0} slot that validarCodigoExistente fills in on each call.
        /// </summary>
        private StringBuilder selectValidarCodigoExistente;

        /// <summary>
        /// Builds all statements once per repository instance, and Common.Objetos.Tablas supplies
        /// the table names that String.Format puts into them.
        /// </summary>
        public RepositorioRefaccion():base()
        {
            insert = new StringBuilder(String.Format("insert into {0} " +
                "(idRefaccion,codigo,descripcion,precio,usos,existencia,zona,estatus,idUnidadCompra,idProveedor,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,numeroParte,idCategoriaRefaccion) " +
                "values (@idRefaccion,@codigo,@descripcion,@precio,@usos,@existencia,@zona,@estatus,@idUnidadCompra,@idProveedor,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@numeroParte,@idCategoriaRefaccion)", Common.Objetos.Tablas.REFACCION));
            select = new StringBuilder(String.Format("select idRefaccion,codigo,descripcion,precio,usos,existencia,zona,estatus,idUnidadCompra,idProveedor,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,numeroParte,idCategoriaRefaccion from {0}", Common.Objetos.Tablas.REFACCION));
            update = new StringBuilder(String.Format("update {0} set codigo=@codigo,descripcion=@descripcion,precio=@precio,usos=@usos,existencia=@existencia,zona=@zona,estatus=@estatus,idUnidadCompra=@idUnidadCompra,idProveedor=@idProveedor,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion,numeroParte=@numeroParte,idCategoriaRefaccion=@idCategoriaRefaccion where idRefaccion=@idRefaccion", Common.Objetos.Tablas.REFACCION));
            // The id is @CODIGO_MODELO followed by the first 16 characters of the timestamp. That
            // is year (4), month, day, hour, minute and second (2 each), which makes 14 digits,
            // plus the first two of the six %f digits. For a prefix of 7 the result is a 7
            // followed by those 16 digits, and entityAdd parses it as a long.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRefaccion");
            selectPorId = new StringBuilder(String.Format("select idRefaccion,codigo,descripcion,precio,usos,existencia,zona,estatus,idUnidadCompra,idProveedor,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,numeroParte,idCategoriaRefaccion from {0} where idRefaccion=@idRefaccion", Common.Objetos.Tablas.REFACCION));
            insertRefaccionServicio = new StringBuilder(string.Format("insert into {0} (idServicioCamion,idRefaccion,cantidad) values (@idServicioCamion,@idRefaccion,@cantidad)", Common.Objetos.Tablas.REFACCION_SERVICIO));
            selectValidarServicioRefaccion = new StringBuilder(string.Format("select idServicioCamion from {0} where idServicioCamion=@idServicioCamion and idRefaccion=@idRefaccion ", Common.Objetos.Tablas.REFACCION_SERVICIO));
            selectListadoRefaccionServicio = new StringBuilder(string.Format("select idRefaccionServicio,idServicioCamion,idRefaccion,cantidad from {0} where idServicioCamion=@idServicioCamion ", Common.Objetos.Tablas.REFACCION_SERVICIO));
            updateCantidadServicioRefaccion = new StringBuilder(string.Format("update {0} set cantidad=@cantidad where idRefaccionServicio=@idRefaccionServicio and idServicioCamion=@idServicioCamion and idRefaccion=@idRefaccion ", Common.Objetos.Tablas.REFACCION_SERVICIO));
            deleteServicioRefaccion = new StringBuilder(string.Format("delete from {0} where idRefaccionServicio=@idRefaccionServicio and idServicioCamion=@idServicioCamion and idRefaccion=@idRefaccion ", Common.Objetos.Tablas.REFACCION_SERVICIO));
            // Passing the string "{0}" as the second argument leaves a literal {0} in the stored
            // text after the table name is substituted. validarCodigoExistente formats it a second
            // time to add or omit an extra condition.
            selectValidarCodigoExistente = new StringBuilder(string.Format("select idRefaccion from {0} where codigo=@codigo and estatus=1 {1}", Common.Objetos.Tablas.REFACCION, "{0}"));
        }

        /// <summary>
        /// Método para obtener el listado de refacciones que se encuentran registradas en la bse de datos
        /// </summary>
        /// <param name="esCombo">bandera para agregar fila con texto seleccione
        /// valores un: Verdadero y  Falso</param>
        /// <returns>Devuelve la lista con los registros solicidados</returns>
        public List<Refaccion> catalogo(bool esCombo)
        {
            List<Refaccion> refacciones = new List<Refaccion>();
            // ConsultaCamion.select() must return a categoria column besides the REFACCION
            // columns, because categoriaTmp and filtro read dr["categoria"]. A missing column
            // makes the DataRow indexer throw.
            DataTable dtResultado = ExecuteReader(new ConsultaCamion().select().ToString(), TipoConexion.CONEXION_LOCAL);

            // The placeholder with idRefaccion -1 is added before any data row and even when the
            // query returns nothing, so with esCombo true the list is never empty.
            if (esCombo)
                refacciones.Add(new Refaccion { idRefaccion = -1, codigo = "---", descripcion = "SELECCIONE..." });

            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                foreach (DataRow dr in dtResultado.Rows)
                {
                    // Every column goes through ToString and then Parse or Convert, so a NULL
                    // column (an empty string) throws FormatException and stops the whole listing.
                    // Numbers and dates are parsed with the current culture. filtro joins six
                    // columns with no separator, so codigo "A1" and descripcion "BOMBA" start it
                    // as "A1BOMBA", which serves as a single search string.
                    refacciones.Add(new Refaccion
                    {
                        idRefaccion = Int64.Parse(dr["idRefaccion"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        precio = Double.Parse(dr["precio"].ToString()),
                        codigo = dr["codigo"].ToString(),
                        usos = dr["usos"].ToString(),
                        existencia = Double.Parse(dr["existencia"].ToString()),
                        zona = dr["zona"].ToString(),
                        estatus = (Common.ValueObjects.EstatusEntidad)int.Parse(dr["estatus"].ToString()),
                        unidadCompra = new UnidadCompra { idUnidadCompra = Int32.Parse(dr["idUnidadCompra"].ToString()) },
                        proveedor = new Proveedor { idProveedor = Int64.Parse(dr["idProveedor"].ToString()) },
                        categoria = new CategoriaRefaccion { idCategoriaRefaccion = Int32.Parse(dr["idCategoriaRefaccion"].ToString()) },
                        categoriaTmp = dr["categoria"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        numeroParte = dr["numeroParte"].ToString(),
                        filtro = String.Format("{0}{1}{2}{3}{4}{5}", dr["codigo"], dr["descripcion"],dr["usos"], dr["zona"], dr["numeroParte"],dr["categoria"])
                    });
                }
            }

            // Never null; with esCombo false and no rows it is empty.
            return refacciones;
        }

        /// <summary>
        /// Inserts a refaccion and returns its idRefaccion. It returns 0 when the id query yields
        /// no row or when the insert affects no row.
        /// </summary>
        public long entityAdd(Refaccion refaccion, TipoConexion tipoConexion)
        {
            long idRefaccion = 0;

            parameters = new List<MySqlParameter>();

            // Only a new entity (id 0) on the local connection gets a generated id. On any other
            // connection the id already on the entity is inserted as it is, including 0.
            if (refaccion.idRefaccion == 0 && tipoConexion == TipoConexion.CONEXION_LOCAL)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", refaccion.CODIGO_MODELO));
                DataTable dtIdRefaccion = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                // Without a generated id nothing is inserted, and 0 tells the caller the add did
                // not happen.
                if (dtIdRefaccion == null || dtIdRefaccion.Rows.Count == 0)
                    return idRefaccion;

                DataRow drIdRefaccion = dtIdRefaccion.Rows[0];
                // The id is written back onto the passed entity before the insert, so the caller's
                // object carries it even if the insert then affects no row.
                refaccion.idRefaccion = long.Parse(drIdRefaccion["idRefaccion"].ToString());
            }

            // Clear drops @CODIGO_MODELO so the insert receives exactly the sixteen parameters its
            // statement names.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRefaccion",refaccion.idRefaccion));
            parameters.Add(new MySqlParameter("@codigo", refaccion.codigo));
            parameters.Add(new MySqlParameter("@descripcion", refaccion.descripcion));
            parameters.Add(new MySqlParameter("@precio", refaccion.precio));
            parameters.Add(new MySqlParameter("@usos", refaccion.usos));
            parameters.Add(new MySqlParameter("@existencia", refaccion.existencia));
            parameters.Add(new MySqlParameter("@zona", refaccion.zona));
            parameters.Add(new MySqlParameter("@estatus", refaccion.estatus));
            // unidadCompra, proveedor and categoria must be non-null, or a NullReferenceException
            // is thrown before any SQL runs.
            parameters.Add(new MySqlParameter("@idUnidadCompra", refaccion.unidadCompra.idUnidadCompra));
            parameters.Add(new MySqlParameter("@idProveedor", refaccion.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@fechaCreacion", refaccion.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", refaccion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", refaccion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", refaccion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@numeroParte", refaccion.numeroParte));
            parameters.Add(new MySqlParameter("@idCategoriaRefaccion", refaccion.categoria.idCategoriaRefaccion));

            int rows = ExecuteNonQuery(insert.ToString(), tipoConexion, "");

            // Success is judged only by the affected row count; the id returned is the one set on
            // the entity, not one read back from the table.
            if (rows > 0)
                idRefaccion = refaccion.idRefaccion;

            return idRefaccion;
        }

        /// <summary>
        /// Uses the same ConsultaCamion query as catalogo but maps fewer fields. unidadCompra,
        /// proveedor, categoriaTmp and filtro are left unset, and no placeholder row is added.
        /// </summary>
        public IEnumerable<Refaccion> entityList()
        {
            DataTable dtResultado = ExecuteReader(new ConsultaCamion().select().ToString(), TipoConexion.CONEXION_LOCAL);

            List<Refaccion> refacciones = new List<Refaccion>();

            if (dtResultado.Rows.Count > 0)
            {
                foreach(DataRow dr in dtResultado.Rows)
                {
                    refacciones.Add(new Refaccion {
                        idRefaccion = Int64.Parse(dr["idRefaccion"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        precio = Double.Parse(dr["precio"].ToString()),
                        codigo = dr["codigo"].ToString(),
                        usos = dr["usos"].ToString(),
                        existencia = Double.Parse(dr["existencia"].ToString()),
                        zona = dr["zona"].ToString(),
                        estatus = (Common.ValueObjects.EstatusEntidad)int.Parse(dr["estatus"].ToString()),
                        fechaCreacion = Convert.ToDateTime( dr["fechaCreacion"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        numeroParte = dr["numeroParte"].ToString(),
                        categoria = new CategoriaRefaccion { idCategoriaRefaccion = Int32.Parse(dr["idCategoriaRefaccion"].ToString()) }

                    });
                }
            }

            return refacciones;
        }

        /// <summary>
        /// Rewrites the row matched by idRefaccion. It returns that id when at least one row is
        /// affected, and 0 otherwise, for example when the id does not exist.
        /// </summary>
        public long entityUpdate(Refaccion refaccion, TipoConexion tipoConexion)
        {
            long idRefaccion = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRefaccion", refaccion.idRefaccion));
            parameters.Add(new MySqlParameter("@codigo", refaccion.codigo));
            parameters.Add(new MySqlParameter("@descripcion", refaccion.descripcion));
            parameters.Add(new MySqlParameter("@precio", refaccion.precio));
            parameters.Add(new MySqlParameter("@usos", refaccion.usos));
            parameters.Add(new MySqlParameter("@existencia", refaccion.existencia));
            parameters.Add(new MySqlParameter("@zona", refaccion.zona));
            parameters.Add(new MySqlParameter("@estatus", refaccion.estatus));
            // As in entityAdd, the three nested objects must be non-null before the statement can
            // be prepared.
            parameters.Add(new MySqlParameter("@idUnidadCompra", refaccion.unidadCompra.idUnidadCompra));
            parameters.Add(new MySqlParameter("@idProveedor", refaccion.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@fechaModificacion", refaccion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", refaccion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@numeroParte", refaccion.numeroParte));
            parameters.Add(new MySqlParameter("@idCategoriaRefaccion", refaccion.categoria.idCategoriaRefaccion));

            int rows = ExecuteNonQuery(update.ToString(), tipoConexion, "");

            if (rows > 0)
                idRefaccion = refaccion.idRefaccion;

            return idRefaccion;
        }

        /// <summary>
        /// Loads a single refaccion with its ids for proveedor, unidadCompra and categoria; only
        /// those ids are filled in the nested objects.
        /// </summary>
        public Refaccion refaccionPorId(long idRefaccion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRefaccion", idRefaccion));

            DataTable dtResultado = ExecuteReaderParameters(selectPorId.ToString(), tipoConexion);

            // Starts from an empty Refaccion, so an unknown id returns that empty object instead
            // of null. Callers have to check its fields, not test for null.
            Refaccion refaccion = new Refaccion();

            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                // Only the first returned row is mapped.
                DataRow dr = dtResultado.Rows[0];

                refaccion = new Refaccion
                {

                    idRefaccion = Int64.Parse(dr["idRefaccion"].ToString()),
                    descripcion = dr["descripcion"].ToString(),
                    precio = Double.Parse(dr["precio"].ToString()),
                    codigo = dr["codigo"].ToString(),
                    usos = dr["usos"].ToString(),
                    existencia = Double.Parse(dr["existencia"].ToString()),
                    zona = dr["zona"].ToString(),
                    estatus = (Common.ValueObjects.EstatusEntidad)int.Parse(dr["estatus"].ToString()),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    proveedor = new Proveedor { idProveedor = Int64.Parse(dr["idProveedor"].ToString()) },
                    unidadCompra = new UnidadCompra { idUnidadCompra = Int32.Parse(dr["idUnidadCompra"].ToString()) },
                    numeroParte = dr["numeroParte"].ToString(),
                    categoria = new CategoriaRefaccion { idCategoriaRefaccion = Int32.Parse(dr["idCategoriaRefaccion"].ToString()) }
                };

            }

            return refaccion;
        }

        /// <summary>
        /// Adds one link row and returns its idServicioCamion on success, or 0 when no row is
        /// inserted. Nothing here checks for an existing pair; validarRefaccionServicio answers
        /// that.
        /// </summary>
        public long guardarRefaccionServicio(RefaccionServicio refaccionServicio, TipoConexion tipoConexion)
        {
            long idServicioCamion = 0;

            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idServicioCamion", refaccionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", refaccionServicio.idRefaccion));
            parameters.Add(new MySqlParameter("@cantidad", refaccionServicio.cantidad));

            int rows = ExecuteNonQuery(insertRefaccionServicio.ToString(), tipoConexion, "");

            if (rows > 0)
                idServicioCamion = refaccionServicio.idServicioCamion;

            return idServicioCamion;
        }

        /// <summary>
        /// Lists the links of one idServicioCamion, with codigo and descripcion uppercased for
        /// display.
        /// </summary>
        public List<RefaccionServicio> refaccionesServicio(long idServicioCamion, TipoConexion tipoConexion)
        {
            // Stays null when the service has no links, so callers get null rather than an empty
            // list.
            List<RefaccionServicio> servicioRefacciones = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idServicioCamion", idServicioCamion));
            // The row set comes from ConsultaCamion.refaccionesServicio(), which has to supply
            // codigo and descripcion besides the link columns.
            DataTable dtResultado = ExecuteReaderParameters(new ConsultaCamion().refaccionesServicio().ToString(), tipoConexion);

            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                servicioRefacciones = new List<RefaccionServicio>();
                foreach (DataRow dr in dtResultado.Rows)
                {
                    // idRefaccionServicio is parsed as int, while the other two ids are parsed as
                    // long.
                    servicioRefacciones.Add(new RefaccionServicio
                    {
                        idRefaccionServicio = int.Parse(dr["idRefaccionServicio"].ToString()),
                        idServicioCamion = long.Parse(dr["idServicioCamion"].ToString()),
                        idRefaccion = long.Parse(dr["idRefaccion"].ToString()),
                        cantidad = double.Parse(dr["cantidad"].ToString()),
                        codigo = dr["codigo"].ToString().ToUpper(),
                        descripcion = dr["descripcion"].ToString().ToUpper()
                    });
                }
            }

            return servicioRefacciones;
        }

        /// <summary>
        /// True when at least one link row exists for this idServicioCamion and idRefaccion pair. A
        /// null result table counts as not found.
        /// </summary>
        public bool validarRefaccionServicio(RefaccionServicio refaccionServicio, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idServicioCamion", refaccionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", refaccionServicio.idRefaccion));

            DataTable dtResultado = ExecuteReaderParameters(selectValidarServicioRefaccion.ToString(), tipoConexion);

            return (dtResultado != null && dtResultado.Rows.Count > 0);
        }

        /// <summary>
        /// Changes cantidad only on the row that matches all three ids, so a link whose
        /// idRefaccionServicio does not belong to the given pair is left untouched. Returns the
        /// affected row count, so 0 means no match.
        /// </summary>
        public int actualizarCantidadServicioRefaccion(RefaccionServicio refaccionServicio, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRefaccionServicio", refaccionServicio.idRefaccionServicio));
            parameters.Add(new MySqlParameter("@idServicioCamion", refaccionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", refaccionServicio.idRefaccion));
            parameters.Add(new MySqlParameter("@cantidad", refaccionServicio.cantidad));

            int rows = ExecuteNonQuery(updateCantidadServicioRefaccion.ToString(), tipoConexion, "");

            return rows;
        }

        /// <summary>
        /// Deletes only the row matching all three ids and returns the affected row count, so 0
        /// means nothing matched.
        /// </summary>
        public int eliminarServicioRefaccion(RefaccionServicio refaccionServicio, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRefaccionServicio", refaccionServicio.idRefaccionServicio));
            parameters.Add(new MySqlParameter("@idServicioCamion", refaccionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", refaccionServicio.idRefaccion));
            int rows = ExecuteNonQuery(deleteServicioRefaccion.ToString(), tipoConexion, "");
            return rows;
        }

        /// <summary>
        /// Tells whether an active (estatus=1) refaccion already uses codigo. When idRefaccion is
        /// positive, that record itself is not counted, which lets an edit keep its own code.
        /// </summary>
        public bool validarCodigoExistente(string codigo, long idRefaccion, TipoConexion tipoConexion)
        {
            string whereAdicional = "";
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", codigo));
            parameters.Add(new MySqlParameter("@idRefaccion", idRefaccion));
            // Example: while editing id 57 with codigo "X", if only row 57 has "X" the extra
            // condition excludes it and the method returns false. With id 0 the same row would
            // make it return true.
            if(idRefaccion > 0)
                whereAdicional = " and idRefaccion<>@idRefaccion ";

            // Fills the {0} slot left by the constructor with the extra condition or an empty
            // string. @idRefaccion is sent in both cases but is only referenced when the condition
            // is present.
            DataTable dtResultado = ExecuteReaderParameters(string.Format(selectValidarCodigoExistente.ToString(),whereAdicional), tipoConexion);

            return (dtResultado != null && dtResultado.Rows.Count > 0);
        }

        /// <summary>
        /// Returns the refaccion categories with descripcion uppercased, or null when the query
        /// returns no rows.
        /// </summary>
        public List<CategoriaRefaccion> categoriaRefaccion()
        {
            List<CategoriaRefaccion> categorias = null;
            DataTable dtResultado = ExecuteReaderParameters(new ConsultaCamion().categoriaRefaccion().ToString(), TipoConexion.CONEXION_LOCAL);

            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                categorias = new List<CategoriaRefaccion>();
                foreach (DataRow dr in dtResultado.Rows)
                {
                    categorias.Add(new CategoriaRefaccion
                    {
                        idCategoriaRefaccion = Int32.Parse(dr["idCategoriaRefaccion"].ToString()),
                        descripcion = dr["descripcion"].ToString().ToUpper(),
                        estatus = (Common.ValueObjects.EstatusEntidad)int.Parse(dr["estatus"].ToString())
                    });
                }
            }

            return categorias;
        }

        /// <summary>
        /// Always throws NotSupportedException; no refaccion is deleted through this repository.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
