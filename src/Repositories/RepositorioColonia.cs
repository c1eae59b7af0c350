/*
 * Reads and writes neighbourhood records, their per-branch zone and the distance-based shipping
 * parameters in MySQL, and maps each result row onto catalog or entity objects. The constructor
 * builds three fixed SQL texts once. The other statements come from ConsultaColonia and
 * ConsultaDomicilio. Every method replaces the inherited parameters list just before it runs a
 * query, so that list is shared state and holds only the values of the latest call. Zone lookups
 * and the catalog always use the second connection and the branch stored in
 * UsuarioLoginCache.sucursalActual, which must be set before they run.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common.Catalogs;
using Common.Cache;
using Common.Querys;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;

namespace DataAccess.Repositories
{
    public class RepositorioColonia : RepositorioMaestro, IRepositorioColonia
    {
        /// <summary>
        /// Built once per instance in the constructor and reused by entityAdd; the table name comes
        /// from Tablas.COLONIA.
        /// </summary>
        StringBuilder insert;
        /// <summary>
        /// Fixed select used by coloniaPorId; it returns at most the first matching row's columns,
        /// and only row 0 is read.
        /// </summary>
        StringBuilder selectColoniaPorId;
        /// <summary>
        /// Id generator used by entityAdd when a new record has no id yet.
        /// </summary>
        StringBuilder selectObtenerId;



        public RepositorioColonia() {

            selectObtenerId = new StringBuilder();
            // The generated id is @CODIGO_MODELO followed by the first 16 characters of the
            // formatted time: 14 digits of date and clock time plus the first two fractional
            // digits. entityAdd parses it as a long, so the code must be numeric; any code of one
            // or two digits keeps the total within the 19 digits a long can hold.
            selectObtenerId.Append("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idColonia");

            selectColoniaPorId = new StringBuilder();
            selectColoniaPorId.AppendFormat("select idColonia,descripcion,idPais,idEstado,idMunicipio,codigoPostal,parametro,flete,fleteDomingo,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,kilometros,costoKm,tipo from {0} where idColonia=@idColonia",Tablas.COLONIA);

			insert = new StringBuilder();
            insert.AppendFormat("insert into {0} (idColonia,descripcion,idPais,idEstado,idMunicipio,codigoPostal,parametro,flete,fleteDomingo,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,kilometros,costoKm,tipo) values " +
               "(@idColonia,@descripcion,@idPais,@idEstado,@idMunicipio,@codigoPostal,@parametro,@flete,@fleteDomingo,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@kilometros,@costoKm,@tipo)", Tablas.COLONIA);

        }

        /// <summary>
        /// Shortcut for the full list: municipality 0 is not the -1 sentinel, so the query runs,
        /// and no placeholder entry is added.
        /// </summary>
        public IEnumerable<CatalogoColonia> catalogo()
        {
            return this.catalogo(0, false);
        }


        /// <summary>
        /// An idMunicipio of -1 skips the database entirely. With esCombo also set, the result then
        /// holds only the placeholder; otherwise it is empty.
        /// </summary>
        public IEnumerable<CatalogoColonia> catalogo(int idMunicipio, bool esCombo) {

            List<CatalogoColonia> list = new List<CatalogoColonia>();

            DataTable dataTable = new DataTable();

            if (idMunicipio != -1) {

                // Both values are bound here, and idMunicipio is also passed to listaColonias,
                // which builds the query text from it.
                this.parameters = new List<MySqlParameter>();
                this.parameters.Add(new MySqlParameter("@idMunicipio", idMunicipio));
                this.parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));

                dataTable = this.ExecuteReaderParameters(new ConsultaColonia().listaColonias(idMunicipio).ToString(), TipoConexion.SegundaConexion);
            }

            if (esCombo)
            {

                // The placeholder goes first so it heads a combo box; its id of -1 is never a real
                // record.
                list.Add(new CatalogoColonia()
                {
                    idColonia = -1,
                    descripcion = "SELECCIONE..."
                });
            }

            // A null table or a table with no rows leaves the list as it is: empty, or holding
            // only the placeholder.
            if (dataTable != null && dataTable.Rows.Count > 0) {

                foreach (DataRow row in dataTable.Rows) {

                    // Each numeric column is parsed from its text form, so an empty or non-numeric
                    // value throws and ends the whole list.
                    list.Add(new CatalogoColonia() {

                        idColonia=long.Parse( row["idColonia"].ToString()),
                        descripcion=row["descripcion"].ToString(),
						municipio= row["municipio"].ToString(),
                        parametro=double.Parse(row["parametro"].ToString()),
                        flete=double.Parse(row["flete"].ToString()),
                        fleteDomingo=double.Parse(row["fleteDomingo"].ToString()),
                        estatus= (EstatusEntidad)int.Parse( row["estatus"].ToString()),
                        codigoPostal = row["codigoPostal"].ToString(),
						kilometros=double.Parse(row["kilometros"].ToString()),
                        costoKm= double.Parse(row["costoKm"].ToString()),
						tipo = (TipoColonia)int.Parse( row["tipo"].ToString()),
                        filtro=string.Format("{0}{1}{2}",row["descripcion"],row["municipio"],row["codigoPostal"]).ToUpper(),
                        zona = row["zona"].ToString()

                    });
                }

            }

            return list;
        }

        /// <summary>
        /// Returns the stored id when the insert affects at least one row, and 0 otherwise. The
        /// passed colonia may have its idColonia filled in even when 0 is returned.
        /// </summary>
        public long entityAdd(Colonia colonia, TipoConexion tipoConexion)
        {

            long id = 0;

            this.parameters = new List<MySqlParameter>();

            // An id is generated only for a new record on the second connection. On any other
            // connection a zero id is inserted as it is.
            if (colonia.idColonia == 0 && tipoConexion == TipoConexion.SegundaConexion)
            {

                this.parameters.Add(new MySqlParameter("@CODIGO_MODELO", colonia.CODIGO_MODELO));

                DataTable dataTabla = this.ExecuteReaderParameters(this.selectObtenerId.ToString(), tipoConexion);

                // When the generator returns no row, the method returns 0 without attempting the
                // insert.
                if (dataTabla == null || dataTabla.Rows.Count == 0)
                {

                    return id;
                }

                DataRow row = dataTabla.Rows[0];

                // Writes the generated id back onto the caller's object, so the caller sees the
                // new id directly.
                colonia.idColonia = long.Parse(row["idColonia"].ToString());
            }

            // Clearing drops @CODIGO_MODELO from the id query so that the insert binds only its
            // own placeholders.
            this.parameters.Clear();

            this.parameters.Add(new MySqlParameter("@idColonia", colonia.idColonia));
            // The description and the postal code are stored in upper case; a null in either
            // throws here before anything is written.
            this.parameters.Add(new MySqlParameter("@descripcion", colonia.descripcion.ToUpper()));
            this.parameters.Add(new MySqlParameter("@idPais", colonia.pais.idPais));
            this.parameters.Add(new MySqlParameter("@idEstado", colonia.estado.idEstado));
            this.parameters.Add(new MySqlParameter("@idMunicipio", colonia.municipio.idMunicipio));
            this.parameters.Add(new MySqlParameter("@codigoPostal", colonia.codigoPostal.ToUpper()));
            this.parameters.Add(new MySqlParameter("@parametro", colonia.parametro));
            this.parameters.Add(new MySqlParameter("@flete", colonia.flete));
            this.parameters.Add(new MySqlParameter("@fleteDomingo", colonia.fleteDomingo));
            this.parameters.Add(new MySqlParameter("@estatus", colonia.estatus));
            this.parameters.Add(new MySqlParameter("@usuarioCreacion", colonia.usuarioCreacion));
            this.parameters.Add(new MySqlParameter("@fechaCreacion", colonia.fechaCreacion));
            this.parameters.Add(new MySqlParameter("@fechaModificacion", colonia.fechaModificacion));
            this.parameters.Add(new MySqlParameter("@usuarioModificacion", colonia.usuarioModificacion));
            this.parameters.Add(new MySqlParameter("@kilometros", colonia.kilometros));
            this.parameters.Add(new MySqlParameter("@costoKm", colonia.costoKm));
            // The enum is bound as its integer value to match the column type.
            this.parameters.Add(new MySqlParameter("@tipo", (int)colonia.tipo));

            int result = this.ExecuteNonQuery(this.insert.ToString(), tipoConexion, "");

            if (result > 0)
            {

                id = colonia.idColonia;

            }

            return id;
        }

        /// <summary>
        /// Writes only the modification fields, not the creation ones. Returns the record's own id
        /// when at least one row changed, and 0 otherwise.
        /// </summary>
        public long entityUpdate(Colonia colonia, TipoConexion tipoConexion)
        {

            long id = 0;

            this.parameters = new List<MySqlParameter>();

            this.parameters.Add(new MySqlParameter("@idColonia", colonia.idColonia));
            this.parameters.Add(new MySqlParameter("@descripcion", colonia.descripcion.ToUpper()));
            this.parameters.Add(new MySqlParameter("@idPais", colonia.pais.idPais));
            this.parameters.Add(new MySqlParameter("@idEstado", colonia.estado.idEstado));
            this.parameters.Add(new MySqlParameter("@idMunicipio", colonia.municipio.idMunicipio));
            this.parameters.Add(new MySqlParameter("@codigoPostal", colonia.codigoPostal.ToUpper()));
            this.parameters.Add(new MySqlParameter("@parametro", colonia.parametro));
            this.parameters.Add(new MySqlParameter("@flete", colonia.flete));
            this.parameters.Add(new MySqlParameter("@fleteDomingo", colonia.fleteDomingo));
            this.parameters.Add(new MySqlParameter("@estatus", colonia.estatus));
            this.parameters.Add(new MySqlParameter("@fechaModificacion", colonia.fechaModificacion));
            this.parameters.Add(new MySqlParameter("@usuarioModificacion", colonia.usuarioModificacion));
            this.parameters.Add(new MySqlParameter("@kilometros", colonia.kilometros));
            this.parameters.Add(new MySqlParameter("@costoKm", colonia.costoKm));
            this.parameters.Add(new MySqlParameter("@tipo", colonia.tipo));

            // The update text comes from ConsultaColonia, so which columns it sets and its WHERE
            // clause are defined there.
            int result = this.ExecuteNonQuery(new ConsultaColonia().actualizarColonia().ToString(), tipoConexion, "");

            if (result > 0)
            {

                id = colonia.idColonia;

            }

            return id;
        }

        /// <summary>
        /// Returns null when no row matches. Country, state and municipality come back holding only
        /// their ids, not their names.
        /// </summary>
        public Colonia coloniaPorId(long idColonia, TipoConexion tipoConexion)
        {

            Colonia model = null;

            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idColonia", idColonia));

            DataTable dataTable = this.ExecuteReaderParameters(selectColoniaPorId.ToString(), tipoConexion);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {



                model = new Colonia();
                DataRow row = dataTable.Rows[0];

                model.idColonia = long.Parse(row["idColonia"].ToString());
                model.descripcion = row["descripcion"].ToString();
                model.pais = new Pais ()
                {
                    idPais=int.Parse( row["idPais"].ToString())
                };
                model.estado = new Estado() { 
                    idEstado=int.Parse( row["idEstado"].ToString())
                };
                model.municipio = new Municipio() {

                    idMunicipio=int.Parse(row["idMunicipio"].ToString())
                };
                model.codigoPostal = row["codigoPostal"].ToString();
                model.parametro = double.Parse(row["parametro"].ToString());
                model.flete = double.Parse(row["flete"].ToString());
                model.fleteDomingo = double.Parse(row["fleteDomingo"].ToString());
                model.kilometros = double.Parse(row["kilometros"].ToString());
                model.costoKm = double.Parse(row["costoKm"].ToString());
                model.estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString());
                model.usuarioCreacion = row["usuarioCreacion"].ToString();
                // The dates are converted from their string form, so they depend on how the row's
                // value formats as text.
                model.fechaCreacion = System.Convert.ToDateTime(row["fechaCreacion"].ToString());
                model.fechaModificacion = System.Convert.ToDateTime(row["fechaModificacion"].ToString());
                model.usuarioModificacion = row["usuarioModificacion"].ToString();
                model.tipo =(TipoColonia) int.Parse(row["tipo"].ToString());


                /*Metodo que regresa zona colonia*/
                model.zona = this.obtenerZona(model.idColonia);
            }

            return model;
        }

        /// <summary>
        /// Returns the zone row for this neighbourhood in the current branch, or null when none
        /// exists. It always uses the second connection, whatever connection the caller used.
        /// </summary>
        ZonaColonia obtenerZona(long idColonia)
        {
            ZonaColonia model = null;

            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idColonia", idColonia));
            this.parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));

            /*preguntamos si existe el registro de zona en la tabla zona_colonia*/
            DataTable dt = ExecuteReaderParameters(new ConsultaDomicilio().obtenerZona().ToString(), TipoConexion.SegundaConexion);

            if (dt != null && dt.Rows.Count > 0) {

                DataRow row = dt.Rows[0];

                model = new ZonaColonia() { 
                
                     idZonaColonia=int.Parse( row["idZonaColonia"].ToString()),
                     idColonia=long.Parse(row["idColonia"].ToString()),
                     zona=row["zona"].ToString().ToUpper(),
                     idSucursal=long.Parse(row["idSucursal"].ToString())
                };
            }


            return model;
        }

        /// <summary>
        /// Looks up the shipping parameter row for a distance. Which row matches is decided by the
        /// ConsultaColonia query; only the first returned row is used, and null means no match.
        /// </summary>
        public ParametroColonia parametrosColonia(double kilometros, TipoConexion tipoConexion)
        {

            ParametroColonia parametroColonia = null;

            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@kilometros", kilometros));

            DataTable dataTable = this.ExecuteReaderParameters(new ConsultaColonia().obtenerParametroEnvio().ToString(), tipoConexion);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {

                DataRow row = dataTable.Rows[0];

                parametroColonia = new ParametroColonia()
                {

                    idParametroColonia = long.Parse(row["idParametroColonia"].ToString()),
                    kmInicial = double.Parse(row["kmInicial"].ToString()),
                    kmFinal = double.Parse(row["kmFinal"].ToString()),
                    costoKM = double.Parse(row["costoKM"].ToString()),
                    parametro = double.Parse(row["parametro"].ToString()),
                    envio = double.Parse(row["envio"].ToString()),
                    envioDomingoFestivo= double.Parse(row["envioDomingoFestivo"].ToString()) + double.Parse(row["envio"].ToString()),
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = System.Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = System.Convert.ToDateTime(row["fechaModificacion"].ToString())

                };



            }

            return parametroColonia;
        }


        /// <summary>
        /// Inserts or edits the neighbourhood's zone for the current branch. colonia.zona must be
        /// set; a null zone or zone name throws.
        /// </summary>
        public int validarAltaEditaZona(Colonia colonia)
        {

            long id = 0;

            // The same parameter list serves both the existence check and the write that follows,
            // so it must hold every value either statement needs.
            this.parameters = new List<MySqlParameter>();

            this.parameters.Add(new MySqlParameter("@idZonaColonia", colonia.zona.idZonaColonia));
            this.parameters.Add(new MySqlParameter("@idColonia", colonia.idColonia));
            this.parameters.Add(new MySqlParameter("@zona", colonia.zona.zona.ToUpper()));
            this.parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));


            // Only whether a zone row exists is used; the row's contents are ignored.
            DataTable dt = ExecuteReaderParameters(new ConsultaDomicilio().obtenerZona().ToString(), TipoConexion.SegundaConexion);


            // The existence flag is passed to ConsultaColonia.validarAltaEditaZona, which returns
            // the write statement for that case.
            int result = this.ExecuteNonQuery(new ConsultaColonia().validarAltaEditaZona(dt != null && dt.Rows.Count > 0).ToString(), TipoConexion.SegundaConexion, "");


            // Returns the zone id the caller passed in, not a value read back from the database.
            return colonia.zona.idZonaColonia;
        }

        /// <summary>
        /// Listing every neighbourhood as full entities is not offered; callers should use catalogo
        /// instead.
        /// </summary>
        public IEnumerable<Colonia> entityList()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Deleting neighbourhoods is not supported through this repository.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }
    }
}
