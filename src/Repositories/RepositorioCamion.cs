/*
 * Reads and writes trucks (camiones), their spare-part links and their scheduled services in
 * MySQL, turning DataTable rows into entity objects and entity fields into named parameters. The
 * SQL text is built once in the constructor, except for statements taken from ConsultaCamion. Each
 * public method fills the inherited parameters list just before calling an inherited execute
 * helper, which is given only the SQL text and the connection type. New truck and service ids come
 * from a database query that puts a model code in front of a timestamp, and are written back into
 * the passed entity before the insert. camionPorId chains into refaccionesCamion, so a loaded
 * truck arrives with its parts.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Querys;
using Common.Utils;
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Repositorio de camiones
    /// </summary>
    public class RepositorioCamion : RepositorioMaestro, IRepositorioCamion
    {
        /// <summary>
        /// Statement texts are built once per instance in the constructor and only read afterwards.
        /// Every value reaches them through @-named parameters rather than string concatenation.
        /// Only the table names come from Tablas through string.Format.
        /// </summary>
        private StringBuilder insert;
        private StringBuilder insertServicioCamion;
        private StringBuilder updateServicioCamion;
        private StringBuilder selectCatalogoCamiones;
        private StringBuilder selectCamionPorId;
        private StringBuilder selectObtenerId;
        private StringBuilder selectObtenerIdServicio;
        private StringBuilder insertCamionRefaccion;
        private StringBuilder updateCantidadCamionRefaccion;
        private StringBuilder deleteCamionRefaccion;
        private StringBuilder selectValidacionCamionRefaccion;

        /// <summary>
        /// Constructor de la clase RepositorioCamion
        /// </summary>
        public RepositorioCamion()
        {
            // Builds an id by concatenating @CODIGO_MODELO with the first 16 characters of the
            // formatted NOW(3). That is 14 digits of year to second plus 2 of the 6 fractional
            // digits, so two ids taken within the same hundredth of a second for the same model
            // code are identical. The result is later read with long.Parse, so the code must be
            // numeric and short enough for the total to fit in a long. A two-digit code gives 18
            // digits, which always fits.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idCamion");
            // Same timestamp scheme as the truck id, under the column alias idServicioCamion that
            // guardarServicioCamion reads back.
            selectObtenerIdServicio = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idServicioCamion");

            // The status column is turned into text in SQL: 1 becomes OPERACIÓN and any other
            // value, including NULL, becomes REPARACIÓN. The catalog rows and their filtro text
            // therefore carry the label, not the number.
            selectCatalogoCamiones = new StringBuilder(string.Format("select idCamion, codigoInterno, descripcion, modelo, (case estatus when 1 then 'OPERACIÓN' else 'REPARACIÓN' end) as estatus, placas,costoViaje,numeroSerie,tipo,capacidad from {0}", Tablas.CAMION));

            // Selects the same columns the insert below writes, so every field saved by entityAdd
            // can be read back by camionPorId.
            selectCamionPorId = new StringBuilder(string.Format("select idCamion,codigoInterno,nombre,descripcion,placas,numeroSerie,capacidad,tipo,modelo,adaptacion,chofer,combustible,idSucursal,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,costoViaje " +
                "from {0} where idCamion=@idCamion",
                Tablas.CAMION));

            // Column order and parameter names must stay in step with the parameters added in
            // entityAdd. A name bound there but missing here, or the reverse, breaks the insert.
            insert = new StringBuilder(string.Format("insert into {0} (idCamion,codigoInterno,nombre,descripcion,placas,numeroSerie,capacidad,tipo,modelo,adaptacion,chofer,combustible,idSucursal,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,costoViaje) " +
                                                                "values (@idCamion,@codigoInterno,@nombre,@descripcion,@placas,@numeroSerie,@capacidad,@tipo,@modelo,@adaptacion,@chofer,@combustible,@idSucursal,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@costoViaje)", Tablas.CAMION));
            insertCamionRefaccion = new StringBuilder(string.Format("insert into {0} (idCamion, idRefaccion, cantidad, descripcion) values (@idCamion, @idRefaccion, @cantidad, @descripcion)", Tablas.CAMION_REFACCION));
            insertServicioCamion = new StringBuilder(string.Format("insert into {0} (idServicioCamion,idCamion,descripcion,periodicidad,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idServicioCamion,@idCamion,@descripcion,@periodicidad,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.SERVICIO_CAMION));
            // Update, delete and existence check on the part link all match on the idCamion plus
            // idRefaccion pair. If the table holds more than one row for a pair, each statement
            // acts on all of them.
            updateCantidadCamionRefaccion = new StringBuilder(string.Format("update {0} set cantidad=@cantidad where idCamion=@idCamion and idRefaccion=@idRefaccion", Tablas.CAMION_REFACCION));
            deleteCamionRefaccion = new StringBuilder(string.Format("delete from {0} where idCamion=@idCamion and idRefaccion=@idRefaccion", Tablas.CAMION_REFACCION));
            selectValidacionCamionRefaccion = new StringBuilder(
                string.Format("select idCamion from {0} where idCamion=@idCamion and idRefaccion=@idRefaccion", Tablas.CAMION_REFACCION)
            );
            // Changes only the description, periodicity and modification audit fields. The owning
            // truck and the creation data of a service are never changed by it.
            updateServicioCamion = new StringBuilder(
                string.Format("update {0} set descripcion=@descripcion,periodicidad=@periodicidad,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idServicioCamion=@idServicioCamion", Tablas.SERVICIO_CAMION));
        }

        /// <summary>
        /// Procedimiento para cargar el catalogo de camiones
        /// </summary>
        /// <param name="tipoConexion">tipo de conexion a utilizar</param>
        /// <returns></returns>
        public IEnumerable<CatalogoCamion> catalogo(TipoConexion tipoConexion)
        {
            // Plain catalog: no placeholder row, codes kept as stored, and rows left in the order
            // the query returns them.
            return catalogo(false,tipoConexion);
        }

        /// <summary>
        /// Builds the truck list for grids or, when esCombo is true, for a drop-down with a leading
        /// placeholder. Every row must have parseable idCamion, costoViaje and tipo values, because
        /// long.Parse, double.Parse and int.Parse throw on NULL or non-numeric text.
        /// </summary>
        public IEnumerable<CatalogoCamion> catalogo(bool esCombo,TipoConexion tipoConexion)
        {
            List<CatalogoCamion> lstCatCamion = new List<CatalogoCamion>();
            DataTable dt = new DataTable();
            dt = ExecuteReader(selectCatalogoCamiones.ToString(), tipoConexion);

            if (esCombo)
            {
                // The placeholder uses id -1 and ordenamiento -1, so after sorting it comes ahead
                // of every row whose code is non-numeric (order 0) or a non-negative number.
                lstCatCamion.Add(new CatalogoCamion() { idCamion = -1, codigoInterno="Sel.", descripcion = "SELECCIONE...", estatus="OPERACIÓN",ordenamiento=-1});
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CatalogoCamion catCam = new CatalogoCamion();
                    catCam.idCamion = long.Parse(dr["idCamion"].ToString());
                    int codigoNumerico;
                    // In combo mode a numeric code is rewritten without leading zeros, so "007"
                    // shows as "7". Text codes such as "T-1" are kept unchanged. Outside combo
                    // mode the stored text is always kept.
                    catCam.codigoInterno = esCombo && int.TryParse(dr["codigoInterno"].ToString(), out codigoNumerico) ? codigoNumerico.ToString()
                                                    : dr["codigoInterno"].ToString();
                    catCam.descripcion = dr["descripcion"].ToString();
                    catCam.modelo = dr["modelo"].ToString();
                    catCam.estatus = dr["estatus"].ToString();
                    catCam.placas = dr["placas"].ToString();
                    // double.Parse uses the current culture, so the decimal separator the database
                    // driver produces in ToString must match that culture.
                    catCam.costoViaje = double.Parse(dr["costoViaje"].ToString());
                    catCam.numeroSerie = dr["numeroSerie"].ToString();
                    // Looks up the type description from the in-memory list on every row. An id
                    // with no match leaves tipo null rather than failing.
                    catCam.tipo = Listas.catalogoTipoCamion().Where(x => x.idTipo == int.Parse(dr["tipo"].ToString())).Select(x => x.descripcion).FirstOrDefault();
                    catCam.capacidad = dr["capacidad"].ToString();


                    // Search text joins the raw values with no separator. It uses the stored code,
                    // not the normalized one, and the status label already mapped by the SQL.
                    catCam.filtro = $"{dr["codigoInterno"]}{dr["descripcion"]}{dr["modelo"]}{dr["estatus"]}{dr["placas"]}{dr["numeroSerie"]}";

                    var ordenamiento = 0;

                    // Non-numeric codes fail TryParse and sort as 0, so they share position with a
                    // literal code 0. The sort is stable, so they keep query order among
                    // themselves.
                    int.TryParse(dr["codigoInterno"].ToString(), out ordenamiento);
                    catCam.ordenamiento = ordenamiento;

                    lstCatCamion.Add(catCam);
                }
                // Sorting happens only when rows exist. With no rows the combo list holds just the
                // placeholder, and the grid list is empty, not null.
                if (esCombo)
                {
                    lstCatCamion = lstCatCamion.OrderBy(x => x.ordenamiento).ToList();
                }                
            }
            return lstCatCamion;
        }

        /// <summary>
        /// Dar de alta a un nuevo camion.
        /// </summary>
        /// <param name="camion"> camion que se guardara</param>
        /// <param name="tipoConexion">parametro de donde se guarda la consulta</param>
        /// <returns></returns>
        public long entityAdd(Camion camion,TipoConexion tipoConexion)
        {
            // Returns 0 when no id could be generated or no row was inserted. Otherwise it returns
            // the id used, which the caller reads from the return value.
            long resultado = 0;  //el id se recoge desde afuera

            parameters = new List<MySqlParameter>();
            //obtenemos el idCamion en base al modeloCamion.
            if (camion.idCamion == 0 && tipoConexion == Common.ValueObjects.TipoConexion.conexion)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", camion.CODIGO_MODELO));

                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // Without a generated id the method stops here and nothing is inserted.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return resultado;
                }
                DataRow workRow = dt.Rows[0];

                // Writes the generated id into the caller's object, so after the call the entity
                // itself carries the new id.
                camion.idCamion = long.Parse(workRow["idCamion"].ToString());
            }

            // Removes @CODIGO_MODELO left by the id query, so the insert runs with exactly its own
            // parameter set.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCamion", camion.idCamion));
            // Text fields are stored upper-cased. Each string and each nested object (tipo,
            // chofer, combustible, sucursal, estatus) must be non-null, or building the parameters
            // throws before the database is touched.
            parameters.Add(new MySqlParameter("@codigoInterno", camion.codigoInterno.ToUpper()));
            parameters.Add(new MySqlParameter("@nombre", camion.nombre.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion", camion.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@placas",camion.placas.ToUpper()));
            parameters.Add(new MySqlParameter("@numeroSerie", camion.numeroSerie.ToUpper()));
            parameters.Add(new MySqlParameter("@capacidad", camion.capacidad.ToUpper()));
            parameters.Add(new MySqlParameter("@tipo", camion.tipo.idTipo));
            parameters.Add(new MySqlParameter("@modelo", camion.modelo));
            parameters.Add(new MySqlParameter("@adaptacion", camion.adaptacion.ToUpper()));
            parameters.Add(new MySqlParameter("@chofer", camion.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@combustible", camion.combustible.idCombustible));            
            parameters.Add(new MySqlParameter("@idSucursal", camion.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", camion.estatus.idEstatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", camion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", camion.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", camion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", camion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@costoViaje", camion.costoViaje));
            // The insert's affected-row count decides success. Any positive count turns into the
            // truck id.
            int result = ExecuteNonQuery(insert.ToString(), tipoConexion);

            if (result > 0) 
            { 
                resultado = camion.idCamion;
            }

            return resultado;
        }

        /// <summary>
        /// Same success rule as entityAdd: the truck id when at least one row changed, 0 otherwise.
        /// An id matching no row, or an update MySQL reports as changing nothing, returns 0.
        /// </summary>
        public long entityUpdate(Camion camion, TipoConexion tipoConexion)
        {
            long resultado = 0;  //el id se recoge desde afuera
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", camion.idCamion));
            // Unlike entityAdd, the internal code is bound exactly as given, not upper-cased. The
            // creation user and date are not bound at all.
            parameters.Add(new MySqlParameter("@codigoInterno", camion.codigoInterno));
            parameters.Add(new MySqlParameter("@nombre", camion.nombre.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion", camion.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@placas", camion.placas.ToUpper()));
            parameters.Add(new MySqlParameter("@numeroSerie", camion.numeroSerie.ToUpper()));
            parameters.Add(new MySqlParameter("@capacidad", camion.capacidad.ToUpper()));
            parameters.Add(new MySqlParameter("@tipo", camion.tipo.idTipo));
            parameters.Add(new MySqlParameter("@modelo", camion.modelo));
            parameters.Add(new MySqlParameter("@adaptacion", camion.adaptacion.ToUpper()));
            parameters.Add(new MySqlParameter("@chofer", camion.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@combustible", camion.combustible.idCombustible));
            parameters.Add(new MySqlParameter("@idSucursal", camion.sucursal.idSucursal));            
            parameters.Add(new MySqlParameter("@estatus", camion.estatus.idEstatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", camion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", camion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@costoViaje", camion.costoViaje));
            int result = ExecuteNonQuery(new ConsultaCamion().actualizarCamion().ToString(), tipoConexion);

            if (result > 0)
            {
                resultado = camion.idCamion;
            }

            return resultado;
        }

        /// <summary>
        /// Permite obtener un camion por su id
        /// </summary>
        /// <param name="idCamion">id del camion a consultar</param>
        /// <returns></returns>
        public Camion camionPorId(long idCamion,TipoConexion tipoConexion)
        {
            // Stays null when no row matches the id, so callers must check for null.
            Camion camion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", idCamion));

            DataTable dt = ExecuteReaderParameters(selectCamionPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                camion = new Camion();
                DataRow dr = dt.Rows[0];

                camion.idCamion = long.Parse(dr["idCamion"].ToString());
                camion.codigoInterno = dr["codigoInterno"].ToString();
                camion.nombre = dr["nombre"].ToString();
                camion.descripcion = dr["descripcion"].ToString();
                camion.placas = dr["placas"].ToString();
                camion.numeroSerie = dr["numeroSerie"].ToString();
                camion.capacidad = dr["capacidad"].ToString();

                // Related objects are filled with their ids only. Descriptions of type, driver,
                // fuel, branch and status are not loaded here.
                camion.tipo = new CatalogoTipoCamion() { idTipo = int.Parse(dr["tipo"].ToString()) };

                camion.modelo = int.Parse(dr["modelo"].ToString());

                camion.adaptacion = dr["adaptacion"].ToString();

                camion.chofer = new Empleado() { idEmpleado = long.Parse(dr["chofer"].ToString()) };                

                camion.combustible = new CatalogoCombustibleCamion() { idCombustible = int.Parse(dr["combustible"].ToString()) };

                camion.sucursal = new Sucursal() { idSucursal = long.Parse(dr["idSucursal"].ToString()) };

                camion.estatus = new CatalogoEstatusCamion() { idEstatus = int.Parse(dr["estatus"].ToString()) };

                // Dates round-trip through text and Convert.ToDateTime, which parses with the
                // current culture.
                camion.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                camion.usuarioCreacion = dr["usuarioCreacion"].ToString();

                camion.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                camion.usuarioModificacion = dr["usuarioModificacion"].ToString();
                camion.costoViaje =double.Parse(dr["costoViaje"].ToString());

                // Runs a second query that replaces the parameters list. This is safe only because
                // the truck row has already been read. The parts list is null when the truck has
                // none.
                camion.refacciones = refaccionesCamion(idCamion,tipoConexion);
            }

            return camion; 
        }
        /// <summary>
        /// Obtiene los la lista de las refacciones de un camion
        /// en base a su id
        /// </summary>
        /// <param name="idCamion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public List<CamionRefaccion> refaccionesCamion(long idCamion, TipoConexion tipoConexion)
        {
            // Returns null, not an empty list, when the truck has no parts. Callers iterating the
            // result must check for null first.
            List<CamionRefaccion> lstRefaccionesCamion = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", idCamion));
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().refaccionesCamion().ToString(),tipoConexion);
            if (dt!=null && dt.Rows.Count > 0)
            {
                //una vez que se valido que si tenemos refacciones las instanciamos
                lstRefaccionesCamion = new List<CamionRefaccion>();
                foreach (DataRow dr in dt.Rows)
                {
                    lstRefaccionesCamion.Add(new CamionRefaccion() {
                        idCamionRefaccion = int.Parse(dr["idCamionRefaccion"].ToString()),
                        idCamion =long.Parse(dr["idCamion"].ToString()),
                        idRefaccion = long.Parse(dr["idRefaccion"].ToString()),
                        codigo=dr["codigo"].ToString(),
                        refaccion = dr["refaccion"].ToString(),
                        cantidad = int.Parse(dr["cantidad"].ToString()),
                        filtro=$"{dr["codigo"] }{dr["refaccion"]}"                        
                    });
                }

            }

            return lstRefaccionesCamion;
        }
        /// <summary>
        /// Verifica si existe un registro de codigo interno para poder ser guardara.
        /// </summary>
        /// <param name="codigoInterno"></param>
        /// <returns></returns>
        public bool buscarCamionPorCodigo(string codigoInterno, TipoConexion tipoConexion)
        {
            // Returns true when the lookup query returns at least one row for the code, and false
            // otherwise.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigoInterno", codigoInterno));
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().buscarCamionPorCodigo().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Esta funcion guarda la lista a de refacciones a camion
        /// Correspondiente la que se encuentran en la tabla camionRefaccion
        /// </summary>
        /// <param name="camionRefaccion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public int guardarCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion)
        {
            // Inserts one part link and returns the affected-row count. It does not look for an
            // existing link itself; existeCamionRefaccion checks the same idCamion plus
            // idRefaccion key.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", camionRefaccion.idCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", camionRefaccion.idRefaccion));
            parameters.Add(new MySqlParameter("@cantidad", camionRefaccion.cantidad));
            parameters.Add(new MySqlParameter("@descripcion", camionRefaccion.descripcion));

            int result = ExecuteNonQuery(insertCamionRefaccion.ToString(), tipoConexion);

            return result;
        }

        /// <summary>
        /// Returns the number of link rows whose quantity was set. The result is 0 when the truck
        /// has no link to that part.
        /// </summary>
        public int actualizarCantidadCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", camionRefaccion.idCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", camionRefaccion.idRefaccion));
            parameters.Add(new MySqlParameter("@cantidad", camionRefaccion.cantidad));

            int result = ExecuteNonQuery(updateCantidadCamionRefaccion.ToString(), tipoConexion);

            return result;
        }

        /// <summary>
        /// Returns the number of link rows removed for the pair. The result is 0 when no such link
        /// exists.
        /// </summary>
        public int eliminarCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", camionRefaccion.idCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", camionRefaccion.idRefaccion));

            int result = ExecuteNonQuery(deleteCamionRefaccion.ToString(), tipoConexion);

            return result;
        }

        /// <summary>
        /// True when at least one link row exists for the idCamion plus idRefaccion pair.
        /// </summary>
        public bool existeCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", camionRefaccion.idCamion));
            parameters.Add(new MySqlParameter("@idRefaccion", camionRefaccion.idRefaccion));
            DataTable dt = ExecuteReaderParameters(selectValidacionCamionRefaccion.ToString(),tipoConexion);

            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// Funcion para obtener la lista de los servicios
        /// resgistrados en un camion por su id
        /// </summary>
        /// <param name="idCamion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public List<CamionServicio> serviciosCamion(long idCamion, TipoConexion tipoConexion)
        {
            // Like the parts lookup, this returns null rather than an empty list when the truck
            // has no services.
            List<CamionServicio> lstServicioCamion = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCamion", idCamion ));
            // Passes 0 to the shared query builder and binds @idCamion. obtenerServicioCamion
            // passes the service id to the same builder and binds @idServicioCamion instead.
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().serviciosCamion(0).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                //En el caso de tener servicios instanciamos la lista de CamionServicio
                lstServicioCamion = new List<CamionServicio>();
                foreach (DataRow dr in dt.Rows)
                {
                    //por cada registro encontrado en la tabla vamos agreagando un item a la lista
                    lstServicioCamion.Add(
                        new CamionServicio() {
                            idServicioCamion= long.Parse(dr["idServicioCamion"].ToString()),
                            idCamion= long.Parse(dr["idCamion"].ToString()),
                            descripcion=dr["descripcion"].ToString().ToUpper(),
                            periodicidad=int.Parse(dr["periodicidad"].ToString()),
                            fechaCreacion= Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                            usuarioCreacion=dr["usuarioCreacion"].ToString(),
                            fechaModificacion= Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                            usuarioModificacion =dr["usuarioModificacion"].ToString()});
                }
            }
            return lstServicioCamion;
        }
        /// <summary>
        /// Guarda los servicios de un camion (Alta de un nuevo servicio)
        /// </summary>
        /// <param name="camionServicio"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long guardarServicioCamion(CamionServicio camionServicio, TipoConexion tipoConexion)
        {
            // Follows the entityAdd pattern: 0 on failure, the service id when the insert affects
            // a row.
            long resultado = 0; 

            parameters = new List<MySqlParameter>();
            //obtenemos el idServicioCamion en base al modeloCamion.
            if (camionServicio.idServicioCamion == 0 && tipoConexion == Common.ValueObjects.TipoConexion.conexion)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", camionServicio.CODIGO_MODELO));

                DataTable dt = ExecuteReaderParameters(selectObtenerIdServicio.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return resultado;
                }
                DataRow workRow = dt.Rows[0];

                // The generated id is written back into the caller's service object before the
                // insert runs.
                camionServicio.idServicioCamion = long.Parse(workRow["idServicioCamion"].ToString());
            }

            // Clears @CODIGO_MODELO, so the insert sees only its own parameters.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idServicioCamion", camionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idCamion", camionServicio.idCamion));
            // The description is stored as given. Upper-casing happens only when services are read
            // back.
            parameters.Add(new MySqlParameter("@descripcion", camionServicio.descripcion));
            parameters.Add(new MySqlParameter("@periodicidad", camionServicio.periodicidad));
            parameters.Add(new MySqlParameter("@fechaCreacion", camionServicio.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", camionServicio.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", camionServicio.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", camionServicio.usuarioModificacion));

            int result = ExecuteNonQuery(insertServicioCamion.ToString(), tipoConexion);

            if (result > 0)
            {
                resultado = camionServicio.idServicioCamion;
            }

            return resultado;
        }
        /// <summary>
        /// Guarda los cambios de la informacion de un servicio de camion.
        /// </summary>
        /// <param name="camionServicio"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long actualizarServicioCamion(CamionServicio camionServicio, TipoConexion tipoConexion)
        {
            // Returns the service id when the update changes a row and 0 otherwise. The update
            // matches on idServicioCamion alone.
            long resultado = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idServicioCamion", camionServicio.idServicioCamion));
            parameters.Add(new MySqlParameter("@idCamion", camionServicio.idCamion));
            parameters.Add(new MySqlParameter("@descripcion", camionServicio.descripcion));
            parameters.Add(new MySqlParameter("@periodicidad", camionServicio.periodicidad));
            parameters.Add(new MySqlParameter("@fechaModificacion", camionServicio.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", camionServicio.usuarioModificacion));

            int result = ExecuteNonQuery(updateServicioCamion.ToString(), tipoConexion);

            if (result > 0)
            {
                resultado = camionServicio.idServicioCamion;
            }

            return resultado;
        }

        /// <summary>
        /// Funcion para obtener los datos del servicio camion
        /// que esta siendo seleccionada en la pantalla de CamionCatalogo
        /// </summary>
        /// <param name="idServicioCamion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public CamionServicio obtenerServicioCamion(long idServicioCamion, TipoConexion tipoConexion)
        {
            // Stays null when no service row is found. Only the first returned row is used.
            CamionServicio cs = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idServicioCamion", idServicioCamion));
            DataTable dt = ExecuteReaderParameters(new ConsultaCamion().serviciosCamion(idServicioCamion).ToString(), tipoConexion);            
            if (dt != null && dt.Rows.Count > 0)
            {                
                DataRow dr = dt.Rows[0];                
                cs = new CamionServicio() {
                    idServicioCamion= long.Parse(dr["idServicioCamion"].ToString()),
                    idCamion= long.Parse(dr["idCamion"].ToString()),
                    descripcion = dr["descripcion"].ToString().ToUpper(),
                    periodicidad =int.Parse(dr["periodicidad"].ToString()),
                    fechaCreacion=Convert.ToDateTime( dr["fechaCreacion"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaModificacion =Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion=dr["usuarioModificacion"].ToString()
                };
            }
            return cs;
        }

        /// <summary>
        /// Listing every truck is not provided here; this always throws NotSupportedException.
        /// </summary>
        public IEnumerable<Camion> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removing a truck by id is not provided here; this always throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
