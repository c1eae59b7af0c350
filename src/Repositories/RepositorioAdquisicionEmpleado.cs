/*
 * Stores and reads employee acquisition records and their product lines. The constructor builds
 * the insert, id-generation, single-select and status-update SQL once into StringBuilder fields.
 * Each method then fills the inherited parameters list and runs one statement through the base
 * class on the connection the caller names. Adding a new record locally first asks the database
 * for a branch consecutive and a time-based id, then inserts the header and, for concept "16",
 * every product line in one multi-row insert. Reading by id loads the header and then its product
 * lines; listing all and removing are not supported.
 */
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
    public class RepositorioAdquisicionEmpleado : RepositorioMaestro, IRepositorioAdquisicionEmpleado
    {
        #region POOL
        /// <summary>
        /// These statements are built once per instance, except insertProductoAdquisicion.
        /// entityAdd rebuilds that one on every call because it appends value tuples to it.
        /// </summary>
        StringBuilder insertAdquisicion, selectObtenerId, insertProductoAdquisicion, selectAdquisicionPorId, updateAdquisicion;
        #endregion


        public RepositorioAdquisicionEmpleado()
        {
            insertAdquisicion = new StringBuilder(String.Format("insert into {0} (idAdquisicionEmpleado,idEmpleado,codigoConcepto,monto,fecha,idSucursal,estatus,tipo,comentarios,periodos,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,consecutivo) values " +
                "(@idAdquisicionEmpleado,@idEmpleado,@codigoConcepto,@monto,@fecha,@idSucursal,@estatus,@tipo,@comentarios,@periodos,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@consecutivo)", Tablas.ADQUISICION_EMPLEADO));

            // One row gives a per-branch consecutive from obtenerSecuencia and an id made of
            // @CODIGO_MODELO followed by the first 16 characters of NOW(3), formatted as year
            // through seconds plus microseconds. That keeps the time to the second and two
            // fractional digits. long.Parse in entityAdd needs the prefix plus these 16 digits to
            // stay numeric and within long range.
            selectObtenerId = new StringBuilder("select obtenerSecuencia('28',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idAdquisicionEmpleado");

            selectAdquisicionPorId = new StringBuilder(String.Format("select idAdquisicionEmpleado,idEmpleado,codigoConcepto,monto,fecha,idSucursal,estatus,tipo,comentarios,periodos,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,consecutivo,comentariosEstatus from {0} where idAdquisicionEmpleado=@idAdquisicionEmpleado ", Tablas.ADQUISICION_EMPLEADO));

            updateAdquisicion = new StringBuilder(String.Format("update {0} set estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, comentariosEstatus=@comentariosEstatus where idAdquisicionEmpleado=@idAdquisicionEmpleado", Tablas.ADQUISICION_EMPLEADO));
        }

        /// <summary>
        /// Returns null when no header row matches. When the header exists but has no product rows,
        /// productosAdquisicion is left unset rather than set to an empty list.
        /// </summary>
        public AdquisicionEmpleado buscarAdquisicionPorId(long idAdquisicionEmpleado, TipoConexion tipoConexion)
        {
            AdquisicionEmpleado adquisicion = null;
            List<ProductoAdquisicion> productosAdquisicion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idAdquisicionEmpleado", idAdquisicionEmpleado));
            // The same id is added under two names so that the header select and the later product
            // query can both run from this one list without refilling it.
            parameters.Add(new MySqlParameter("@idAdquisicion", idAdquisicionEmpleado));
            

            DataTable rdr = ExecuteReaderParameters(selectAdquisicionPorId.ToString(), tipoConexion);
            if (rdr != null && rdr.Rows.Count > 0)
            {
                adquisicion = new AdquisicionEmpleado();
                DataRow r = rdr.Rows[0];

                adquisicion.idAdquisicionEmpleado = long.Parse(r["idAdquisicionEmpleado"].ToString());
                adquisicion.idEmpleado = long.Parse(r["idEmpleado"].ToString());
                adquisicion.codigoConcepto = r["codigoConcepto"].ToString();
                adquisicion.monto = double.Parse(r["monto"].ToString());
                adquisicion.fecha = Convert.ToDateTime(r["fecha"].ToString());
                // The branch is returned as a Sucursal holding only idSucursal; no other branch
                // fields are loaded.
                adquisicion.sucursal = new Common.Entities.Sucursal { idSucursal = long.Parse(r["idSucursal"].ToString()) }; 
                adquisicion.estatus = (EstatusAdquisicion)int.Parse(r["estatus"].ToString());
                adquisicion.tipo = (TipoMovimientoFinanciero)int.Parse(r["tipo"].ToString());
                adquisicion.comentarios = r["comentarios"].ToString();
                adquisicion.periodos = (PeriodoSemanas)int.Parse(r["periodos"].ToString());
                adquisicion.usuarioCreacion = r["usuarioCreacion"].ToString();
                adquisicion.fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString());
                adquisicion.fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString());
                adquisicion.usuarioModificacion = r["usuarioModificacion"].ToString();
                adquisicion.consecutivo = int.Parse(r["consecutivo"].ToString());
                adquisicion.comentariosEstatus = r["comentariosEstatus"].ToString();

                // The second query reuses the parameters set above and replaces rdr, so the header
                // row r must be fully read before this line.
                rdr = ExecuteReaderParameters(new ConsultaAdquisicion().productosAdquisicion().ToString(), tipoConexion);
                if (rdr != null && rdr.Rows.Count > 0) {
                    productosAdquisicion = new List<ProductoAdquisicion>();
                    foreach (DataRow rp in rdr.Rows) {
                        productosAdquisicion.Add(new ProductoAdquisicion{idProductoAdquisicion=int.Parse(rp["idProductoAdquisicion"].ToString()), idAdquisicion=long.Parse(rp["idAdquisicion"].ToString()), idProducto=long.Parse(rp["idProducto"].ToString()), cantidad=double.Parse(rp["cantidad"].ToString()), precio=double.Parse(rp["precio"].ToString()), importe=double.Parse(rp["importe"].ToString()), codigoInterno= rp["codigoInterno"].ToString(), descripcion = rp["descripcion"].ToString(), productoReferencia=long.Parse( rp["productoReferencia"].ToString()), cantidadVenta=double.Parse(rp["cantidadVenta"].ToString())  });
                    }
                    adquisicion.productosAdquisicion = productosAdquisicion;
                }

            } //if

            return adquisicion;
        }

        /// <summary>
        /// Returns 0 when id generation yields no row or the header insert changes nothing;
        /// otherwise it returns the record's id.
        /// </summary>
        public long entityAdd(AdquisicionEmpleado adquisicionEmpleado, TipoConexion tipoConexion)
        {
            long result = 0;
            // Rebuilt here so that tuples appended on an earlier call are not repeated.
            insertProductoAdquisicion = new StringBuilder(String.Format("insert into {0} (idAdquisicion,idProducto,cantidad,precio,importe) values ", Tablas.PRODUCTO_ADQUISICION));
            parameters = new List<MySqlParameter>();

            /*Obtiene el código único para a la adquisición si le añade el prefijo del modelo del carrier*/
            if (adquisicionEmpleado.idAdquisicionEmpleado == 0 && tipoConexion == TipoConexion.LOCAL)
            {
                // Only a record with id 0 on the local connection gets a generated id and
                // consecutivo. On the remote connection, or when an id is already set, the given
                // id and consecutivo are inserted as they are.
                parameters.Add(new MySqlParameter("@idSucursal", adquisicionEmpleado.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", adquisicionEmpleado.CODIGO_MODELO));

                DataTable rdr = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (rdr == null || rdr.Rows.Count == 0)
                {
                    // Returning here inserts nothing and leaves the caller's object unchanged.
                    return result;
                }
                DataRow r = rdr.Rows[0];

                // The generated id and consecutivo are written back into the caller's object, so
                // afterwards it holds the values the row was stored with.
                adquisicionEmpleado.idAdquisicionEmpleado = long.Parse(r["idAdquisicionEmpleado"].ToString());
                adquisicionEmpleado.consecutivo = int.Parse(r["consecutivo"].ToString());

            }

            // Clear drops the two id-generation parameters so that only the insert's fifteen
            // parameters are bound.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idAdquisicionEmpleado", adquisicionEmpleado.idAdquisicionEmpleado));
            parameters.Add(new MySqlParameter("@idEmpleado", adquisicionEmpleado.idEmpleado));
            parameters.Add(new MySqlParameter("@codigoConcepto", adquisicionEmpleado.codigoConcepto));
            parameters.Add(new MySqlParameter("@monto", adquisicionEmpleado.monto));
            parameters.Add(new MySqlParameter("@fecha", adquisicionEmpleado.fecha));
            parameters.Add(new MySqlParameter("@idSucursal", adquisicionEmpleado.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", adquisicionEmpleado.estatus));
            parameters.Add(new MySqlParameter("@tipo", adquisicionEmpleado.tipo));
            parameters.Add(new MySqlParameter("@comentarios", adquisicionEmpleado.comentarios));
            parameters.Add(new MySqlParameter("@periodos", adquisicionEmpleado.periodos));
            parameters.Add(new MySqlParameter("@usuarioCreacion", adquisicionEmpleado.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", adquisicionEmpleado.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", adquisicionEmpleado.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", adquisicionEmpleado.usuarioModificacion));
            parameters.Add(new MySqlParameter("@consecutivo", adquisicionEmpleado.consecutivo));

            int cambios = ExecuteNonQuery(insertAdquisicion.ToString(), tipoConexion);
            if (cambios > 0) {

                // Product lines are written only when codigoConcepto is exactly "16" and the list
                // has at least one item. A null codigoConcepto throws here.
                if (adquisicionEmpleado.codigoConcepto.Equals("16") && adquisicionEmpleado.productosAdquisicion != null && adquisicionEmpleado.productosAdquisicion.Count() > 0) {
                    List<string> values = new List<string>();
                    foreach (ProductoAdquisicion p in adquisicionEmpleado.productosAdquisicion)
                    {
                        // Values are written into the SQL text rather than bound, using
                        // InvariantCulture so decimals use a dot. For example, id 5, product 7,
                        // cantidad 2.5, precio 10 and importe 25 give "(5,7,2.5,10,25)". The
                        // tuples are joined with commas after "values " and closed with ";".
                        values.Add(String.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4})", adquisicionEmpleado.idAdquisicionEmpleado, p.idProducto, p.cantidad, p.precio, p.importe));
                    }
                    insertProductoAdquisicion.Append(String.Join(",", values));
                    insertProductoAdquisicion.Append(";");
                    result = ExecuteNonQuery(insertProductoAdquisicion.ToString(), tipoConexion);
                }

                // This overwrites the product insert's row count, so the id is returned whenever
                // the header insert changed rows, whatever the product insert reported.
                result = adquisicionEmpleado.idAdquisicionEmpleado;
            }

            return result;
        }

        /// <summary>
        /// Changes only the status, the modification date and user, and the status comments of the
        /// row with this id. Returns the id when a row changed, otherwise 0.
        /// </summary>
        public long entityUpdate(AdquisicionEmpleado adquisicionEmpleado, TipoConexion tipoConexion)
        {
            long result = 0;
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idAdquisicionEmpleado", adquisicionEmpleado.idAdquisicionEmpleado));
            parameters.Add(new MySqlParameter("@estatus", adquisicionEmpleado.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", adquisicionEmpleado.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", adquisicionEmpleado.usuarioModificacion));
            parameters.Add(new MySqlParameter("@comentariosEstatus", adquisicionEmpleado.comentariosEstatus));

            int cambios = ExecuteNonQuery(updateAdquisicion.ToString(), tipoConexion);
            if (cambios > 0)
            {
                result = adquisicionEmpleado.idAdquisicionEmpleado;
            }

            return result;
        }


        #region METODOS DIVERSOS
        /// <summary>
        /// Filters by employee and by status, which is sent as its integer value. Returns an empty
        /// list, never null, when no rows match. idSucursal fills both idSucursalAdquisicion and
        /// sucursal. Unlike buscarAdquisicionPorId, it reads the concepto text and leaves
        /// idEmpleado, codigoConcepto, tipo, the modification fields and the product lines unset.
        /// </summary>
        public IEnumerable<AdquisicionEmpleado> listadoAdquisicion(long idEmpleado, EstatusAdquisicion estatusAdquisicion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@estatus", (int)estatusAdquisicion));

            var result = new List<AdquisicionEmpleado>();
            DataTable rdr = ExecuteReaderParameters(new ConsultaAdquisiciones().selectAdquisicionesEmpleado().ToString(), tipoConexion);
            if(rdr!=null && rdr.Rows.Count > 0) {
                foreach (DataRow r in rdr.Rows) {
                    result.Add(new AdquisicionEmpleado { idAdquisicionEmpleado=long.Parse( r["idAdquisicionEmpleado"].ToString()), concepto=r["concepto"].ToString(), comentarios=r["comentarios"].ToString(), monto=double.Parse(r["monto"].ToString()), fecha=Convert.ToDateTime( r["fecha"].ToString()), estatus=(EstatusAdquisicion)int.Parse(r["estatus"].ToString()), fechaCreacion= Convert.ToDateTime(r["fechaCreacion"].ToString()), usuarioCreacion= r["usuarioCreacion"].ToString(), periodos=(PeriodoSemanas)int.Parse(r["periodos"].ToString()), consecutivo= int.Parse(r["consecutivo"].ToString()), idSucursalAdquisicion=long.Parse(r["idSucursal"].ToString()), sucursal=new Sucursal { idSucursal = long.Parse(r["idSucursal"].ToString()) }, comentariosEstatus=r["comentariosEstatus"].ToString() });
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Listing all records and removing by id are not supported and throw
        /// NotSupportedException.
        /// </summary>
        public IEnumerable<AdquisicionEmpleado> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
