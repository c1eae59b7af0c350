/*
 * Reads and writes address records for people and clients in MySQL through the inherited
 * RepositorioMaestro helpers. Each method first fills the inherited parameters list and then runs
 * a statement. The statement is either one built once in the constructor or one taken from a new
 * ConsultaDomicilio, so every call sets its own parameters right before executing. Reads map
 * DataRow columns by name into Domicilio, CatalogoDomicilio or CatalogoValidacionDomicilio
 * objects, and domicilioPorId adds a second lookup for the colonia's zone in the branch held by
 * UsuarioLoginCache. Writes return the address id on success and 0 otherwise, and new local
 * addresses get an id that the database builds from a model code and the current time.
 */
using Common.Cache;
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
    public class RepositorioDomicilio : RepositorioMaestro, IRepositorioDomicilio
    {
        #region DECLARACIONES
        /// <summary>
        /// SENTENCIA INSERT
        /// </summary>
        private StringBuilder insert;
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private StringBuilder selectObtenerId;
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private StringBuilder selectDomicilioPorPersona;
        #endregion

        #region CONSTRUCTORES
        /// <summary>
        /// CONSTRUCTOR QUE INICIALIZA SENTENCIAS
        /// </summary>
        public RepositorioDomicilio()
        {
            //Sentencia para obtener el consecutivo con base al modelo
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDomicilio");
            //Sentencia para insert
            insert = new StringBuilder(string.Format("insert into {0} (idDomicilio,calle,numero,idPais,idEstado,idMunicipio,idColonia,entrecalles,referencias,tipoDomicilio,idPersona,origenDomicilio,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,esPrincipal,esEmpresa,cliente,telefono,celular,recibe,urlMaps,comentarios) values (@idDomicilio,@calle,@numero,@idPais,@idEstado,@idMunicipio,@idColonia,@entrecalles,@referencias,@tipoDomicilio,@idPersona,@origenDomicilio,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@esPrincipal,@esEmpresa,@cliente,@telefono,@celular,@recibe,@urlMaps,@comentarios)", Tablas.DOMICILIO));
            //Sentencia para seleccionar domicilios por persona
            selectDomicilioPorPersona = new StringBuilder(string.Format("select idDomicilio, calle, numero, idPais, idEstado, idMunicipio, idColonia, entrecalles, referencias, tipoDomicilio, idPersona, origenDomicilio, usuarioCreacion, fechaCreacion, usuarioModificacion, fechaModificacion, esPrincipal, esEmpresa, cliente, telefono, celular, recibe,urlMaps,comentarios from {0} where idPersona=@idPersona and activa=1", Tablas.DOMICILIO));
        }
        #endregion

        #region METODOS
        /// <summary>
        /// MÉTODO QUE OBTIENE UN DOMICILIO POR ID
        /// </summary>
        /// <param name="idDomicilio">IDENTIFICADOR DEL DOMICILIO</param>
        /// <param name="tipoConexion">TIPO DE CONEXIÓN (LOCAL O MASTER)</param>
        /// <returns></returns>
        public Domicilio domicilioPorId(long idDomicilio, TipoConexion tipoConexion)
        {
            // Stays null when no row matches, so callers get null rather than an empty Domicilio.
            Domicilio domicilio = null;
            // A fresh list replaces whatever an earlier call on this repository left in the
            // inherited parameters field, so only @idDomicilio is bound for this query.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDomicilio", idDomicilio));
            // The statement comes from ConsultaDomicilio and runs on the connection chosen by
            // tipoConexion; its row must carry the joined columns pais, estado, municipio, colonia
            // and the colonia's freight data read below, or the column indexer throws.
            DataTable dataTable = this.ExecuteReaderParameters(new ConsultaDomicilio().selectDomicilioPorId().ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                domicilio = new Domicilio();
                // Only the first row is used; any further rows are ignored.
                DataRow dataRow = dataTable.Rows[0];
                domicilio.idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString());
                domicilio.calle = dataRow["calle"].ToString();
                domicilio.numero = dataRow["numero"].ToString();
                // Country, state and municipality each get both their id and their description
                // from the joined columns.
                domicilio.pais = new Pais() { idPais = Int32.Parse(dataRow["idPais"].ToString()), descripcion = dataRow["pais"].ToString() };
                domicilio.estado = new Estado() { idEstado = Int32.Parse(dataRow["idEstado"].ToString()), descripcion = dataRow["estado"].ToString() };
                domicilio.municipio = new Municipio() { idMunicipio = Int32.Parse(dataRow["idMunicipio"].ToString()), descripcion = dataRow["municipio"].ToString() };
                // The colonia carries its postal code and the values parametro, flete,
                // fleteDomingo, kilometros and costoKm, parsed from their text form, plus estatus
                // and tipo, which are cast from integers to EstatusEntidad and TipoColonia.
                domicilio.colonia = new Colonia() { idColonia = Int64.Parse(dataRow["idColonia"].ToString()), descripcion = dataRow["colonia"].ToString(),
                codigoPostal = dataRow["codigoPostal"].ToString(), parametro = Double.Parse(dataRow["parametro"].ToString()), flete = Double.Parse(dataRow["flete"].ToString()), fleteDomingo = Double.Parse(dataRow["fleteDomingo"].ToString()), kilometros = Double.Parse(dataRow["kilometros"].ToString()), costoKm = Double.Parse(dataRow["costoKm"].ToString()), estatus = (EstatusEntidad)Int32.Parse(dataRow["estatus"].ToString()), tipo = (TipoColonia)Int32.Parse(dataRow["tipo"].ToString()) };
                domicilio.entrecalles = dataRow["entrecalles"].ToString();
                domicilio.referencias = dataRow["referencias"].ToString();
                domicilio.tipoDomicilio = Int32.Parse(dataRow["tipoDomicilio"].ToString());
                // Only the owner's id is set; the Persona itself is not loaded.
                domicilio.persona = new Persona() { idPersona = Int64.Parse(dataRow["idPersona"].ToString()) };
                domicilio.origenDomicilio = Int32.Parse(dataRow["origenDomicilio"].ToString());
                domicilio.usuarioCreacion = dataRow["usuarioCreacion"].ToString();
                domicilio.fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString());
                domicilio.usuarioModificacion = dataRow["usuarioModificacion"].ToString();
                domicilio.fechaModificacion = Convert.ToDateTime(dataRow["fechaModificacion"].ToString());
                domicilio.esPrincipal = Int32.Parse(dataRow["esPrincipal"].ToString());
                // activa and esEmpresa go through Convert.ToBoolean on the column text, so that
                // text must read as True or False.
                domicilio.activa = Convert.ToBoolean(dataRow["activa"].ToString());
                domicilio.esEmpresa = Convert.ToBoolean(dataRow["esEmpresa"].ToString());
                domicilio.cliente = dataRow["cliente"].ToString();
                domicilio.telefono = dataRow["telefono"].ToString();
                domicilio.celular = dataRow["celular"].ToString();
                domicilio.recibe = dataRow["recibe"].ToString();
                domicilio.urlMaps = dataRow["urlMaps"].ToString();
                domicilio.comentarios = dataRow["comentarios"].ToString();
                // This must follow the colonia assignment, since it reads idColonia and attaches
                // the zone to that object; it replaces the shared parameters list, which does not
                // matter here because the main query has already run. The zone may be null when
                // the colonia has none for the current branch.
                domicilio.colonia.zona = obtenerZona(domicilio.colonia.idColonia);
            }
            return domicilio;
        }
        /// <summary>
        /// MÉTODO QUE OBTIENE LA ZONA DE UNA COLONIA
        /// </summary>
        /// <param name="idColonia">IDENTIFICADOR DE LA COLONIA</param>
        /// <returns></returns>
        private ZonaColonia obtenerZona(long idColonia)
        {
            // Returned as null when the colonia has no zone row for the branch.
            ZonaColonia zonaColonia = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idColonia", idColonia));
            // The zone depends on the branch in UsuarioLoginCache.sucursalActual, so the same
            // colonia can map to different zones for users logged into different branches;
            // sucursalActual must be set before this runs.
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // No tipoConexion is passed, so this lookup uses whatever connection the overload
            // without it picks, regardless of the connection used by domicilioPorId.
            DataTable dataTable = this.ExecuteReaderParameters(new ConsultaDomicilio().obtenerZona().ToString());
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];
                // The zone name is uppercased; only the first matching row is used.
                zonaColonia = new ZonaColonia()
                {
                    idZonaColonia = Int32.Parse(dataRow["idZonaColonia"].ToString()),
                    idColonia = Int64.Parse(dataRow["idColonia"].ToString()),
                    zona = dataRow["zona"].ToString().ToUpper(),
                    idSucursal = Int64.Parse(dataRow["idSucursal"].ToString())
                };
            }
            return zonaColonia;
        }
        /// <summary>
        /// MÉTODO QUE OBTIENE LOS DOMICILIOS DE UNA PERSONA
        /// </summary>
        /// <param name="idPersona">IDENTIFICADOR DE LA PERSONA</param>
        /// <returns></returns>
        public IEnumerable<CatalogoDomicilio> domiciliosPersonaCatalogo(long idPersona, TipoConexion tipoConexion)
        {
            // The list is rebuilt for @idPersona; the ConsultaDomicilio query decides which of the
            // person's addresses appear.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPersona", idPersona));
            // The rows must carry the colonia and municipio names and the freight values, not just
            // ids, since they are read by name below.
            DataTable dataTable = this.ExecuteReaderParameters(new ConsultaDomicilio().domiciliosPersona().ToString(), tipoConexion);
            // An empty list, never null, is returned when the person has no rows.
            List<CatalogoDomicilio> domicilios = new List<CatalogoDomicilio>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                String cliente = "";
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // A client name adds a suffix to the display text only when it is non-blank
                    // after trimming, but the suffix uses the untrimmed value; for example,
                    // cliente TIENDA gives " - **[TIENDA]**", while a cliente of only spaces gives
                    // nothing.
                    cliente = dataRow["cliente"].ToString().Trim().Length > 0 ? String.Format(" - **[{0}]**", dataRow["cliente"]) : "";
                    // direccion joins the parts with the suffix at the end; for example, HIDALGO,
                    // 12, CENTRO, LEON, A Y B with cliente TIENDA give "HIDALGO, 12, Col.:CENTRO,
                    // LEON, Entre:A Y B - **[TIENDA]**". esEmpresa is kept as the column text
                    // here, unlike the bool in Domicilio.
                    domicilios.Add(new CatalogoDomicilio()
                    {
                        idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString()),
                        calle = dataRow["calle"].ToString(),
                        numero = dataRow["numero"].ToString(),
                        colonia = dataRow["colonia"].ToString(),
                        municipio = dataRow["municipio"].ToString(),
                        entrecalles = dataRow["entrecalles"].ToString(),
                        parametro = Convert.ToDouble(dataRow["parametro"].ToString()),
                        flete = Convert.ToDouble(dataRow["flete"].ToString()),
                        fleteDomingo = Convert.ToDouble(dataRow["fleteDomingo"].ToString()),
                        esPrincipal = Int32.Parse(dataRow["esPrincipal"].ToString()),
                        direccion = String.Format("{0}, {1}, Col.:{2}, {3}, Entre:{4}{5}",
                        dataRow["calle"],
                        dataRow["numero"],
                        dataRow["colonia"],
                        dataRow["municipio"],
                        dataRow["entrecalles"],
                        cliente),
                        esEmpresa = dataRow["esEmpresa"].ToString(),
                        cliente = dataRow["cliente"].ToString(),
                        telefono = dataRow["telefono"].ToString(),
                        celular = dataRow["celular"].ToString(),
                        recibe = dataRow["recibe"].ToString(),
                        urlMaps = dataRow["urlMaps"].ToString(),
                        usuarioCreacion=dataRow["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString())
                    });
                }
            }
            return domicilios;
        }
        /// <summary>
        /// Returns full Domicilio entities for one person, but only the rows with activa=1.
        /// </summary>
        public IEnumerable<Domicilio> domiciliosPersona(long idPersona, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPersona", idPersona));
            // Unlike domiciliosPersonaCatalogo, this uses the statement built in the constructor,
            // which selects only the address table's own columns and no descriptive joins.
            DataTable dataTable = this.ExecuteReaderParameters(selectDomicilioPorPersona.ToString(), tipoConexion);
            List<Domicilio> domicilios = new List<Domicilio>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Country, state, municipality and colonia get only their ids, and activa is
                    // not selected, so it is left unset on each result; no zone is loaded.
                    domicilios.Add(new Domicilio()
                    {
                        idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString()),
                        calle = dataRow["calle"].ToString(),
                        numero = dataRow["numero"].ToString(),
                        pais = new Pais() { idPais = Int32.Parse(dataRow["idPais"].ToString()) },
                        estado = new Estado() { idEstado = Int32.Parse(dataRow["idEstado"].ToString()) },
                        municipio = new Municipio() { idMunicipio = Int32.Parse(dataRow["idMunicipio"].ToString()) },
                        colonia = new Colonia() { idColonia = Int64.Parse(dataRow["idColonia"].ToString()) },
                        entrecalles = dataRow["entrecalles"].ToString(),
                        referencias = dataRow["referencias"].ToString(),
                        tipoDomicilio = Int32.Parse(dataRow["tipoDomicilio"].ToString()),
                        persona = new Persona() { idPersona = Int64.Parse(dataRow["idPersona"].ToString()) },
                        origenDomicilio = Int32.Parse(dataRow["origenDomicilio"].ToString()),
                        usuarioCreacion = dataRow["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dataRow["fechaCreacion"].ToString()),
                        usuarioModificacion = dataRow["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(dataRow["fechaModificacion"].ToString()),
                        esPrincipal = Int32.Parse(dataRow["esPrincipal"].ToString()),
                        esEmpresa = Convert.ToBoolean(dataRow["esEmpresa"].ToString()),
                        cliente = dataRow["cliente"].ToString(),
                        telefono = dataRow["telefono"].ToString(),
                        celular = dataRow["celular"].ToString(),
                        recibe = dataRow["recibe"].ToString(),
                        urlMaps = dataRow["urlMaps"].ToString(),
                        comentarios = dataRow["comentarios"].ToString(),
                    });
                }
            }
            // An empty list is returned when the person has no active addresses.
            return domicilios;
        }
        /// <summary>
        /// MÉTODO QUE AGREGA UN DOMICILIO
        /// </summary>
        /// <param name="domicilio">ENTIDAD DOMICILIO</param>
        /// <param name="tipoConexion">TIPO DE CONEXIÓN (LOCAL O MASTER)</param>
        /// <returns></returns>
        public long entityAdd(Domicilio domicilio, TipoConexion tipoConexion)
        {
            // Zero is the failure value: it is returned if no id can be generated or no row is
            // inserted.
            long idRegistro = 0;
            // Only a LOCAL insert of an address with id 0 generates an id; in every other case the
            // insert uses the id the entity already holds, such as one set by an earlier LOCAL
            // insert of the same object.
            if (domicilio.idDomicilio == 0 && tipoConexion == TipoConexion.LOCAL)
            {
                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", domicilio.CODIGO_MODELO));
                // The database builds the id as CODIGO_MODELO followed by the first 16 characters
                // of NOW(3) formatted as year, month, day, hour, minute, second and microseconds.
                // That keeps the timestamp down to the hundredth of a second, and the concatenated
                // text must then parse as an Int64.
                DataTable dataTable = this.ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    return idRegistro;
                }
                DataRow dataRow = dataTable.Rows[0];
                // The generated id is written back into the entity, so the caller's object holds
                // it after the call even if the insert then affects no row.
                domicilio.idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString());
            }
            // Clear empties the list currently held in the shared parameters field, either the one
            // just used for the id query or one left by an earlier call, so the insert binds only
            // the values below.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDomicilio", domicilio.idDomicilio));
            // calle, numero, entrecalles and referencias are stored uppercase; the other text
            // fields go in as given.
            parameters.Add(new MySqlParameter("@calle", domicilio.calle.ToUpper()));
            parameters.Add(new MySqlParameter("@numero", domicilio.numero.ToUpper()));
            parameters.Add(new MySqlParameter("@idPais", domicilio.pais.idPais));
            parameters.Add(new MySqlParameter("@idEstado", domicilio.estado.idEstado));
            parameters.Add(new MySqlParameter("@idMunicipio", domicilio.municipio.idMunicipio));
            parameters.Add(new MySqlParameter("@idColonia", domicilio.colonia.idColonia));
            parameters.Add(new MySqlParameter("@entrecalles", domicilio.entrecalles.ToUpper()));
            parameters.Add(new MySqlParameter("@referencias", domicilio.referencias.ToUpper()));
            parameters.Add(new MySqlParameter("@tipoDomicilio", domicilio.tipoDomicilio));
            parameters.Add(new MySqlParameter("@idPersona", domicilio.persona.idPersona));
            parameters.Add(new MySqlParameter("@origenDomicilio", domicilio.origenDomicilio));
            parameters.Add(new MySqlParameter("@usuarioCreacion", domicilio.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", domicilio.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", domicilio.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", domicilio.fechaModificacion));
            parameters.Add(new MySqlParameter("@esPrincipal", domicilio.esPrincipal));
            parameters.Add(new MySqlParameter("@esEmpresa", domicilio.esEmpresa));
            parameters.Add(new MySqlParameter("@cliente", domicilio.cliente));
            parameters.Add(new MySqlParameter("@telefono", domicilio.telefono));
            parameters.Add(new MySqlParameter("@celular", domicilio.celular));
            parameters.Add(new MySqlParameter("@recibe", domicilio.recibe));
            parameters.Add(new MySqlParameter("@urlMaps", domicilio.urlMaps));
            // A null comentarios is stored as an empty string; no other field gets this
            // substitution.
            parameters.Add(new MySqlParameter("@comentarios", (domicilio.comentarios==null ? "" : domicilio.comentarios)));
            // ExecuteNonQuery's result is treated as the affected row count; the id is returned
            // only when that count is above zero.
            int al = ExecuteNonQuery(insert.ToString(), tipoConexion);
            if (al > 0)
            {
                idRegistro = domicilio.idDomicilio;
            }
            return idRegistro;
        }
        /// <summary>
        /// MÉTODO QUE ACTUALIZA UN DOMICILIO
        /// </summary>
        /// <param name="domicilio">ENTIDAD DOMICILIO</param>
        /// <param name="tipoConexion">TIPO DE CONEXIÓN (LOCAL O MASTER)</param>
        /// <returns></returns>
        public long entityUpdate(Domicilio domicilio, TipoConexion tipoConexion)
        {
            // Zero is returned when no row is affected.
            long idRegistro = 0;
            parameters = new List<MySqlParameter>();
            // No @idPersona, @usuarioCreacion or @fechaCreacion is bound, so the update cannot
            // take the owner or creation data from this entity.
            parameters.Add(new MySqlParameter("@idDomicilio", domicilio.idDomicilio));
            parameters.Add(new MySqlParameter("@calle", domicilio.calle.ToUpper()));
            parameters.Add(new MySqlParameter("@numero", domicilio.numero.ToUpper()));
            parameters.Add(new MySqlParameter("@idPais", domicilio.pais.idPais));
            parameters.Add(new MySqlParameter("@idEstado", domicilio.estado.idEstado));
            parameters.Add(new MySqlParameter("@idMunicipio", domicilio.municipio.idMunicipio));
            parameters.Add(new MySqlParameter("@idColonia", domicilio.colonia.idColonia));
            parameters.Add(new MySqlParameter("@entrecalles", domicilio.entrecalles.ToUpper()));
            parameters.Add(new MySqlParameter("@referencias", domicilio.referencias.ToUpper()));
            parameters.Add(new MySqlParameter("@tipoDomicilio", domicilio.tipoDomicilio));
            parameters.Add(new MySqlParameter("@origenDomicilio", domicilio.origenDomicilio));
            parameters.Add(new MySqlParameter("@usuarioModificacion", domicilio.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", domicilio.fechaModificacion));
            parameters.Add(new MySqlParameter("@esPrincipal", domicilio.esPrincipal));
            // activa is written only by the update; the insert's column list does not include it.
            parameters.Add(new MySqlParameter("@activa", domicilio.activa));
            parameters.Add(new MySqlParameter("@esEmpresa", domicilio.esEmpresa));
            parameters.Add(new MySqlParameter("@cliente", domicilio.cliente));
            parameters.Add(new MySqlParameter("@telefono", domicilio.telefono));
            parameters.Add(new MySqlParameter("@celular", domicilio.celular));
            parameters.Add(new MySqlParameter("@recibe", domicilio.recibe));
            parameters.Add(new MySqlParameter("@urlMaps", domicilio.urlMaps));
            parameters.Add(new MySqlParameter("@comentarios", (domicilio.comentarios == null ? "" : domicilio.comentarios)));
            // ConsultaDomicilio builds the statement text from esPrincipal, so principal and
            // non-principal addresses may run different SQL.
            int al = ExecuteNonQuery(new ConsultaDomicilio().actualizarDomicilio(domicilio.esPrincipal).ToString(), tipoConexion);
            // Returns the address id when at least one row was affected.
            if (al > 0)
            {
                idRegistro = domicilio.idDomicilio;
            }
            return idRegistro;
        }
        /// <summary>
        /// MÉTODO QUE OBTIENE LOS DOMICILIOS DE LOS CLIENTES
        /// </summary>
        /// <param name="tipoConexion">TIPO DE CONEXIÓN (LOCAL O MASTER)</param>
        /// <returns></returns>
        public IEnumerable<CatalogoDomicilio> clienteDomicilio(TipoConexion tipoConexion)
        {
            // Runs the ConsultaDomicilio client-address query with no parameters on the chosen
            // connection and reads its Rows directly.
            DataTable dataTable = this.ExecuteReader(new ConsultaDomicilio().clienteDomicilio().ToString(), tipoConexion);
            List<CatalogoDomicilio> domicilios = new List<CatalogoDomicilio>();
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Here direccion has no client suffix, while filtro puts the client name
                    // first. For example, it gives "TIENDA, HIDALGO, 12, Col.:CENTRO, LEON,
                    // Entre:A Y B", one string holding both the client and every address part.
                    domicilios.Add(new CatalogoDomicilio()
                    {
                        idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString()),
                        calle = dataRow["calle"].ToString(),
                        cliente = dataRow["cliente"].ToString(),
                        numero = dataRow["numero"].ToString(),
                        colonia = dataRow["colonia"].ToString(),
                        municipio = dataRow["municipio"].ToString(),
                        entrecalles = dataRow["entrecalles"].ToString(),
                        parametro = Convert.ToDouble(dataRow["parametro"].ToString()),
                        flete = Double.Parse(dataRow["flete"].ToString()),
                        fleteDomingo = Double.Parse(dataRow["fleteDomingo"].ToString()),
                        esPrincipal = Int32.Parse(dataRow["esPrincipal"].ToString()),
                        direccion = String.Format("{0}, {1}, Col.:{2}, {3}, Entre:{4}", dataRow["calle"], dataRow["numero"], dataRow["colonia"], dataRow["municipio"], dataRow["entrecalles"]),
                        esEmpresa = dataRow["esEmpresa"].ToString(),
                        filtro = String.Format("{0}, {1}, {2}, Col.:{3}, {4}, Entre:{5}", dataRow["cliente"], dataRow["calle"], dataRow["numero"], dataRow["colonia"], dataRow["municipio"], dataRow["entrecalles"])
                    });
                }
            }
            return domicilios;
        }
        /// <summary>
        /// MÉTODO QUE OBTIENE LOS DOMICILIOS SIMILARES
        /// </summary>
        /// <param name="domicilio">ENTIDAD DOMICILIO</param>
        /// <param name="tipoConexion">TIPO DE CONEXIÓN (LOCAL O MASTER)</param>
        /// <returns></returns>
        public IEnumerable<CatalogoValidacionDomicilio> domiciliosSimilares(Domicilio domicilio, TipoConexion tipoConexion)
        {
            // Only the state, municipality and colonia ids of the given entity are sent; calle and
            // numero are not, so any closer matching is up to the ConsultaDomicilio query.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEstado", domicilio.estado.idEstado));
            parameters.Add(new MySqlParameter("@idMunicipio", domicilio.municipio.idMunicipio));
            parameters.Add(new MySqlParameter("@idColonia", domicilio.colonia.idColonia));
            DataTable dataTable = this.ExecuteReaderParameters(new ConsultaDomicilio().domiciliosSimilares().ToString(), tipoConexion);
            List<CatalogoValidacionDomicilio> domicilios = new List<CatalogoValidacionDomicilio>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Each match carries ready-made address strings from the query, plus the
                    // client id and name, the incidence text and the phone.
                    domicilios.Add(new CatalogoValidacionDomicilio()
                    {
                        idDomicilio = Int64.Parse(dataRow["idDomicilio"].ToString()),
                        domicilioCalleNumero = dataRow["domicilioCalleNumero"].ToString(),
                        domicilioCompleto = dataRow["domicilioCompleto"].ToString(),
                        idCliente = Int64.Parse(dataRow["idCliente"].ToString()),
                        cliente = dataRow["cliente"].ToString(),
                        incidencia = dataRow["incidencia"].ToString(),
                        telefono = dataRow["telefono"].ToString()
                    });
                }
            }
            // An empty list is returned when no similar address is found.
            return domicilios;
        }
        #endregion

        /// <summary>
        /// Listing every address is not supported here; per-person and client lists come from the
        /// methods above.
        /// </summary>
        public IEnumerable<Domicilio> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removal is not supported and throws; an address's activa flag is changed through
        /// entityUpdate instead.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
