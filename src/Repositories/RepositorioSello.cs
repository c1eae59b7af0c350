/*
 * Reads and writes branch folder and file structures in MySQL. Methods fill the inherited
 * parameters list, take SQL text from ConsultasSello or from statements built in the constructor,
 * and run it mostly on the Replica connection. Templates come from obtenerEstructura. A branch's
 * own entries are listed, searched, fetched by codigo, saved, renamed, given progress percentages
 * or passed to actualizarEstructuraEliminar. guardarEstructuraSucursal is the only method that
 * generates ids, taking a timestamp-based value from the Escritura connection before it saves.
 * Flags stored as numbers read back as true only when the column text is exactly "1".
 */
using Common.Entities;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common.Cache;
using System;
using Common.Utils;

namespace DataAccess.Repositories
{
#pragma warning disable CS1591
    /// <summary>
    /// Implements IRepositorioSello on top of RepositorioMaestro, whose parameters field every
    /// query method here refills before running its statement.
    /// </summary>
    public class RepositorioSello : RepositorioMaestro, IRepositorioSello
    {
        /// <summary>
        /// Statement texts built once per instance. insert, select and update target the AREA
        /// table, selectObtenerId produces a new idEstructuraSucursal, and accionAgregarQuitarArea
        /// links an employee to an area in EMPLEADO_AREA.
        /// </summary>
        private StringBuilder insert, select, update, selectObtenerId, accionAgregarQuitarArea;

        /// <summary>
        /// Table names are formatted into the SQL when the repository is created, while all values
        /// stay as @ parameters.
        /// </summary>
        public RepositorioSello()
        {
            insert = new StringBuilder(string.Format("insert into {0} (idArea,descripcion,idEmpleado,aplicaRequisicion,estatus) values (@idArea,@descripcion,@idEmpleado,@aplicaRequisicion,@estatus)", Common.Objetos.Tablas.AREA));
            select = new StringBuilder(string.Format("select idArea, descripcion, estatus from {0}", Common.Objetos.Tablas.AREA));
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion,idEmpleado=@idEmpleado,aplicaRequisicion=@aplicaRequisicion,estatus=@estatus where idArea=@idArea", Common.Objetos.Tablas.AREA));
            // The id is @CODIGO_MODELO followed by the server clock as yyyyMMddHHmmss plus
            // microseconds, cut to 16 characters: 14 date-time digits and the first two
            // fractional-second digits. A two-digit code such as 12 gives an 18-digit number,
            // which still fits in a long when parsed later.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idEstructuraSucursal");
            accionAgregarQuitarArea = new StringBuilder(String.Format("insert into {0} (idEmpleado, idArea) values (@idEmpleado, @idArea)", Common.Objetos.Tablas.EMPLEADO_AREA));
        }

        /// <summary>
        /// Throws NotImplementedException, as do entityList, entityRemove and entityUpdate below.
        /// </summary>
        public long entityAdd(Area entity, TipoConexion tipoConexion)
        {
            throw new System.NotImplementedException();
        }
        public IEnumerable<Area> entityList()
        {
            throw new System.NotImplementedException();
        }
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotImplementedException();
        }
        public long entityUpdate(Area entity, TipoConexion tipoConexion)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Reads the folder template under a given parent from the Replica connection. Returns null
        /// rather than an empty list when nothing matches.
        /// </summary>
        public List<EstructuraCarpetas> obtenerEstructura(string nivelPadre)
        {
            List<EstructuraCarpetas> lista = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@padre", nivelPadre));
            DataTable cursor = ExecuteReaderParameters(new ConsultasSello().obtenerEstructura().ToString(), TipoConexion.Replica);
            if (cursor != null && cursor.Rows.Count > 0)
            {
                lista = new List<EstructuraCarpetas>();
                foreach (DataRow reader in cursor.Rows)
                {
                    // Each row becomes an EstructuraCarpetas. permiteAgregar and permiteModificar
                    // are true only for the exact text "1", so 0, NULL or any other value reads as
                    // false.
                    lista.Add(new EstructuraCarpetas
                    {
                        idEstructuraCarpetas = int.Parse(reader["idEstructuraCarpetas"].ToString()),
                        codigo = reader["codigo"].ToString(),
                        nombreCarpeta = reader["nombreCarpeta"].ToString(),
                        nivel = int.Parse(reader["nivel"].ToString()),
                        porcentaje = double.Parse(reader["porcentaje"].ToString()),
                        padre = reader["padre"].ToString(),
                        usuarioCreacion = reader["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(reader["fechaCreacion"].ToString()),
                        usuarioModificacion = reader["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(reader["fechaModificacion"].ToString()),
                        consecutivo = int.Parse(reader["consecutivo"].ToString()),
                        permiteAgregar = reader["permiteAgregar"].ToString().Equals("1"),
                        permiteModificar = reader["permiteModificar"].ToString().Equals("1"),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Saves one branch entry. An id of 0 means a new entry, so an id is generated first; if
        /// that query returns nothing, the method returns null without writing.
        /// </summary>
        public EstructuraSucursal guardarEstructuraSucursal(EstructuraSucursal estructuraSucursal)
        {
            parameters = new List<MySqlParameter>();
            if (estructuraSucursal.idEstructuraSucursal == 0)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", estructuraSucursal.CODIGO_MODELO));
                // The id is generated on the Escritura connection, while the save below runs on
                // Replica.
                DataTable cursor = ExecuteReaderParameters(selectObtenerId.ToString(), TipoConexion.Escritura);
                if (cursor != null && cursor.Rows.Count > 0)
                {
                    DataRow reader = cursor.Rows[0];
                    // long.Parse needs @CODIGO_MODELO to contain only digits. Any other character
                    // in the code makes this throw.
                    estructuraSucursal.idEstructuraSucursal = long.Parse(reader["idEstructuraSucursal"].ToString());
                }
                else
                {
                    return null;
                }                
            }
            // For new entries these are added after @CODIGO_MODELO, which stays in the list. For
            // existing entries the list starts here.
            parameters.Add(new MySqlParameter("@idEstructuraSucursal", estructuraSucursal.idEstructuraSucursal));
            parameters.Add(new MySqlParameter("@codigo", estructuraSucursal.codigo));
            parameters.Add(new MySqlParameter("@nombreArchivoCarpeta", estructuraSucursal.nombreArchivoCarpeta));
            parameters.Add(new MySqlParameter("@nivel", estructuraSucursal.nivel));
            parameters.Add(new MySqlParameter("@porcentaje", estructuraSucursal.porcentaje));
            parameters.Add(new MySqlParameter("@padre", estructuraSucursal.padre));
            parameters.Add(new MySqlParameter("@rutaFisica", estructuraSucursal.rutaFisica));
            parameters.Add(new MySqlParameter("@usuarioCreacion", estructuraSucursal.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", estructuraSucursal.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", estructuraSucursal.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", estructuraSucursal.fechaModificacion));
            parameters.Add(new MySqlParameter("@consecutivo", estructuraSucursal.consecutivo));
            // The enum and the two flags are stored as integers, matching how the read methods
            // convert them back.
            parameters.Add(new MySqlParameter("@tipoArchivo", (int)estructuraSucursal.tipoArchivo));
            parameters.Add(new MySqlParameter("@permiteAgregar", estructuraSucursal.permiteAgregar ? 1 : 0));
            parameters.Add(new MySqlParameter("@codigoPrincipal", estructuraSucursal.codigoPrincipal));
            parameters.Add(new MySqlParameter("@permiteModificar", estructuraSucursal.permiteModificar ? 1 : 0));
            int filasAfectadas = ExecuteNonQuery(new ConsultasSello().guardarEstructuraSucursal().ToString(), TipoConexion.Replica, "");
            // Returns null when no row was written. Otherwise the same object comes back with its
            // id filled in.
            if (filasAfectadas == 0)
            {
                return null;
            }
            return estructuraSucursal;
        }

        public List<EstructuraSucursal> obtenerEstructuraSucursal(string sucursal, string padre, bool todos)
        {
            List<EstructuraSucursal> lista = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@sucursal", sucursal));
            parameters.Add(new MySqlParameter("@padre", padre));
            DataTable cursor = ExecuteReaderParameters(new ConsultasSello().obtenerEstructuraSucursal(sucursal, todos).ToString(), TipoConexion.Replica);
            if (cursor != null && cursor.Rows.Count > 0)
            {
                lista = new List<EstructuraSucursal>();
                foreach (DataRow reader in cursor.Rows)
                {
                    // Unlike the single-entry lookup, this does not read rutaFisica. tipoArchivo
                    // is cast from its stored number to TipoArchivo.
                    lista.Add(new EstructuraSucursal
                    {
                        idEstructuraSucursal = long.Parse(reader["idEstructuraSucursal"].ToString()),
                        codigo = reader["codigo"].ToString(),
                        nombreArchivoCarpeta = reader["nombreArchivoCarpeta"].ToString(),
                        nivel = int.Parse(reader["nivel"].ToString()),
                        porcentaje = double.Parse(reader["porcentaje"].ToString()),
                        padre = reader["padre"].ToString(),
                        usuarioCreacion = reader["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(reader["fechaCreacion"].ToString()),
                        usuarioModificacion = reader["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(reader["fechaModificacion"].ToString()),
                        consecutivo = int.Parse(reader["consecutivo"].ToString()),
                        tipoArchivo = (TipoArchivo)int.Parse(reader["tipoArchivo"].ToString()),
                        permiteAgregar = reader["permiteAgregar"].ToString().Equals("1"),
                        codigoPrincipal = reader["codigoPrincipal"].ToString(),
                        permiteModificar = reader["permiteModificar"].ToString().Equals("1"),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Looks up one entry by codigo. The loop overwrites estructura for each row, so with
        /// several matches the last row wins, and with none the result is null.
        /// </summary>
        public EstructuraSucursal obtenerEstructuraSucursal(string codigo)
        {
            EstructuraSucursal estructura = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", codigo));
            DataTable cursor = ExecuteReaderParameters(new ConsultasSello().obtenerEstructuraSucursal().ToString(), TipoConexion.Replica);
            if (cursor != null && cursor.Rows.Count > 0)
            {                
                foreach (DataRow reader in cursor.Rows)
                {                    
                    // This is the only read that fills rutaFisica. permiteModificar is not read
                    // here.
                    estructura = new EstructuraSucursal
                    {
                        idEstructuraSucursal = long.Parse(reader["idEstructuraSucursal"].ToString()),
                        codigo = reader["codigo"].ToString(),
                        nombreArchivoCarpeta = reader["nombreArchivoCarpeta"].ToString(),
                        nivel = int.Parse(reader["nivel"].ToString()),
                        porcentaje = double.Parse(reader["porcentaje"].ToString()),
                        padre = reader["padre"].ToString(),
                        rutaFisica = reader["rutaFisica"].ToString(),
                        usuarioCreacion = reader["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(reader["fechaCreacion"].ToString()),
                        usuarioModificacion = reader["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(reader["fechaModificacion"].ToString()),
                        consecutivo = int.Parse(reader["consecutivo"].ToString()),
                        tipoArchivo = (TipoArchivo)int.Parse(reader["tipoArchivo"].ToString()),
                        permiteAgregar = reader["permiteAgregar"].ToString().Equals("1"),
                        codigoPrincipal = reader["codigoPrincipal"].ToString()
                    };
                }
            }
            return estructura;
        }

        public List<EstructuraSucursal> filtroEstructuraSucursal(string filtro, string codigoPrincipal)
        {
            List<EstructuraSucursal> lista = null;
            parameters = new List<MySqlParameter>();
            // The filter is wrapped in % on both sides, so 'plano' is sent as '%plano%'. A null
            // filtro becomes '%%', because string concatenation treats null as empty.
            parameters.Add(new MySqlParameter("@filtro", "%" + filtro + "%"));
            parameters.Add(new MySqlParameter("@codigoPrincipal", codigoPrincipal));
            DataTable cursor = ExecuteReaderParameters(new ConsultasSello().filtroEstructuraSucursal().ToString(), TipoConexion.Replica);
            if (cursor != null && cursor.Rows.Count > 0)
            {
                lista = new List<EstructuraSucursal>();
                foreach (DataRow reader in cursor.Rows)
                {
                    // Only codigo, nombreArchivoCarpeta, tipoArchivo and padre are filled. Ids,
                    // dates and flags keep their defaults.
                    lista.Add(new EstructuraSucursal
                    {
                        codigo = reader["codigo"].ToString(),
                        nombreArchivoCarpeta = reader["nombreArchivoCarpeta"].ToString(),
                        tipoArchivo = (TipoArchivo)int.Parse(reader["tipoArchivo"].ToString()),
                        padre = reader["padre"].ToString()
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Renames the entry found by codigo and records who changed it. Returns true when at least
        /// one row was updated.
        /// </summary>
        public bool actualizarEstructuraSucursal(EstructuraSucursal estructuraSucursal) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", estructuraSucursal.codigo));
            parameters.Add(new MySqlParameter("@nombreArchivoCarpeta", estructuraSucursal.nombreArchivoCarpeta));
            parameters.Add(new MySqlParameter("@usuarioModificacion", estructuraSucursal.usuarioModificacion));
            int filasAfectadas = ExecuteNonQuery(new ConsultasSello().actualizarEstructuraSucursal().ToString(), TipoConexion.Replica, "");
            return filasAfectadas > 0;
        }

        /// <summary>
        /// Stores a new porcentaje for the entry with this codigo. The result is true when any row
        /// changed, so an unknown codigo gives false.
        /// </summary>
        public bool actualizarEstructuraAvance(EstructuraSucursal estructuraSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", estructuraSucursal.codigo));
            parameters.Add(new MySqlParameter("@porcentaje", estructuraSucursal.porcentaje));
            parameters.Add(new MySqlParameter("@usuarioModificacion", estructuraSucursal.usuarioModificacion));
            int filasAfectadas = ExecuteNonQuery(new ConsultasSello().actualizarEstructuraAvance().ToString(), TipoConexion.Replica, "");
            return filasAfectadas > 0;
        }

        /// <summary>
        /// Sends only codigo and the modifying user, so the effect is whatever the ConsultasSello
        /// statement does with them. The return value follows the same rows-affected rule as the
        /// other updates.
        /// </summary>
        public bool actualizarEstructuraEliminar(EstructuraSucursal estructuraSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", estructuraSucursal.codigo));            
            parameters.Add(new MySqlParameter("@usuarioModificacion", estructuraSucursal.usuarioModificacion));
            int filasAfectadas = ExecuteNonQuery(new ConsultasSello().actualizarEstructuraEliminar().ToString(), TipoConexion.Replica, "");
            return filasAfectadas > 0;
        }
    }
#pragma warning restore CS1591
}
