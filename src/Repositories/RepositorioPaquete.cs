/*
 * Stores packages and their product lines in two tables, joining the product table to show each
 * line's internal code and description. Creating or updating a package writes the header row
 * first. Only when that affects a row does procesarProductos replace every product line of the
 * package in one command. On a Local connection, a new package without an id gets one built by the
 * database from a model code and the current time. Lookup by id or code returns the header with
 * its lines, whereas entityList returns headers only.
 */
using Common.Entities;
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
    public class RepositorioPaquete : RepositorioMaestro, IRepositorioPaquete
    {
        StringBuilder insert, insertProductosPaquete, selectPaquetes, selectPaquetePorIdCodigo, selectProductosPaquete, selectObtenerId;
        StringBuilder accionAgregarQuitarArea;
        StringBuilder updatePaquete;

        public RepositorioPaquete()
        {
            insert = new StringBuilder(string.Format(@"insert into {0} (idPaquete,codigo,descripcion,usuarioCreacion,fechaCreacion,
                                        usuarioModificacion,fechaModificacion) values (@idPaquete,@codigo,@descripcion,@usuarioCreacion,@fechaCreacion,
                                        @usuarioModificacion,@fechaModificacion)", Tablas.PAQUETE));
         
            selectPaquetes = new StringBuilder(string.Format(@"select idPaquete,codigo,descripcion,usuarioCreacion,fechaCreacion,
                                        usuarioModificacion,fechaModificacion from {0}", Tablas.PAQUETE));

            selectProductosPaquete = new StringBuilder(string.Format(@"select A.idProductoPaquete,A.idPaquete,A.idProducto,
                            A.cantidad,B.codigoInterno as codigo, B.descripcion from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idPaquete=@idPaquete",
                 Tablas.PRODUCTO_PAQUETE, Tablas.PRODUCTO));

            // The id is CODIGO_MODELO followed by the first 16 characters of the timestamp
            // formatted as year, month, day, hour, minute, second and microseconds. That keeps the
            // 14 date-time digits plus the two leading fractional digits.
            selectObtenerId = new StringBuilder(String.Format(@"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPaquete"));

            updatePaquete = new StringBuilder(String.Format(@"update {0} set codigo=@codigo, descripcion=@descripcion, usuarioModificacion=@usuarioModificacion,
            fechaModificacion=@fechaModificacion where idPaquete=@idPaquete", Tablas.PAQUETE));
        }

        /// <summary>
        /// Writes a generated id into paquete.idPaquete, so the caller's object carries it
        /// afterwards. Returns that id on success, and 0 when id generation yields no row or the
        /// insert affects nothing; in that case no product lines are written.
        /// </summary>
        public long entityAdd(Paquete paquete, TipoConexion tipoConexion)
        {
            long idPaquete = 0;


            //obtiene el id del paquete
            parameters = new List<MySqlParameter>();
            // Only a Local connection with id 0 generates an id; any other connection inserts
            // whatever idPaquete the entity already carries, including 0.
            if (paquete.idPaquete == 0 && tipoConexion == TipoConexion.Local)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", paquete.CODIGO_MODELO));
                var dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                if (dt == null || dt.Rows.Count == 0)
                {
                    return idPaquete;
                }

                var dr = dt.Rows[0];
                // The concatenated text must parse as a long, so a non-numeric model code, or one
                // long enough to push the value past the range of long, makes long.Parse throw.
                paquete.idPaquete = long.Parse(dr["idPaquete"].ToString());
            }

            // Clear drops @CODIGO_MODELO so that only the insert's own values are bound; on the
            // path that skipped id generation, the list is already empty.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idPaquete", paquete.idPaquete));
            parameters.Add(new MySqlParameter("@codigo", paquete.codigo));
            parameters.Add(new MySqlParameter("@descripcion", paquete.descripcion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", paquete.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", paquete.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", paquete.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", paquete.fechaModificacion));

            int res = ExecuteNonQuery(insert.ToString(), tipoConexion);

            if (res > 0)
            {
                //inserta los productos que lleva el paquete
                procesarProductos(paquete, tipoConexion);
                idPaquete = paquete.idPaquete;
            }

            return idPaquete;
        }

        private void procesarProductos(Paquete paquete, TipoConexion tipoConexion)
        {
            List<string> productos = new List<string>();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPaquete", paquete.idPaquete));

            // Recreated on every call so that text from an earlier package is never appended to.
            insertProductosPaquete = new StringBuilder(string.Format(@"delete from {0} where idPaquete=@idPaquete; ",
                Tablas.PRODUCTO_PAQUETE));
            int indice = 0;
            foreach (var productoPaquete in paquete.productosPaquete)
            {
                productos.Add(string.Format("(@idPaquete,@idProducto{0},@cantidad{0})", indice));
                parameters.Add(new MySqlParameter("@idProducto" + indice, productoPaquete.idProducto));
                parameters.Add(new MySqlParameter("@cantidad" + indice, productoPaquete.cantidad));
                indice++;
            }

            if (productos.Count > 0)
            {
                insertProductosPaquete.Append(string.Format("insert into {0} (idPaquete,idProducto,cantidad) values ", Tablas.PRODUCTO_PAQUETE));
                insertProductosPaquete.Append(String.Join(",", productos));
                insertProductosPaquete.Append(";");
            }
            ExecuteNonQuery(insertProductosPaquete.ToString(), tipoConexion);
        }

        /// <summary>
        /// Always reads from the Local connection and maps header fields only; productosPaquete is
        /// not filled here, so callers that need lines use buscarPaquetePorIdCodigo or
        /// productosPaquete.
        /// </summary>
        public IEnumerable<Paquete> entityList()
        {
            List<Paquete> listaPaquetes = new List<Paquete>();
            var dt = ExecuteReader(selectPaquetes.ToString(), TipoConexion.Local);

            if(dt.Rows.Count>0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    listaPaquetes.Add(new Paquete
                    {
                        idPaquete = long.Parse(dr["idPaquete"].ToString()),
                        codigo=dr["codigo"].ToString(),
                        descripcion=dr["descripcion"].ToString(),
                        usuarioCreacion=dr["usuarioCreacion"].ToString(),
                        fechaCreacion=Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        usuarioModificacion=dr["usuarioModificacion"].ToString(),
                        fechaModificacion=Convert.ToDateTime(dr["fechaModificacion"].ToString())
                    });
                }
            }


            return listaPaquetes;
        }

        /// <summary>
        /// codigo is the product's codigoInterno from the inner join, so a line whose product row
        /// is missing is not returned. Returns an empty list when nothing matches or the query
        /// fails.
        /// </summary>
        public List<ProductoPaquete> productosPaquete(long idPaquete, TipoConexion tipoConexion)
        {
            List<ProductoPaquete> productos = new List<ProductoPaquete>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPaquete", idPaquete));

            var dt = ExecuteReaderParameters(selectProductosPaquete.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    productos.Add(new ProductoPaquete
                    {
                        idProductoPaquete = int.Parse(dr["idProductoPaquete"].ToString()),
                        idPaquete =long.Parse(dr["idPaquete"].ToString()),
                        idProducto=long.Parse(dr["idProducto"].ToString()),
                        codigo=dr["codigo"].ToString(),
                        cantidad = double.Parse(dr["cantidad"].ToString()),
                        descripcion=dr["descripcion"].ToString()
                    });
                }
            }

            return productos;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Changes only code, description and modification fields, leaving creation data untouched,
        /// then replaces the lines as entityAdd does. When no header row matches idPaquete, it
        /// returns 0 and leaves the lines as they were.
        /// </summary>
        public long entityUpdate(Paquete paquete, TipoConexion tipoConexion)
        {
            long idPaquete = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idPaquete",paquete.idPaquete));
            parameters.Add(new MySqlParameter("@codigo", paquete.codigo));
            parameters.Add(new MySqlParameter("@descripcion", paquete.descripcion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", paquete.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", paquete.fechaModificacion));

            int res = ExecuteNonQuery(updatePaquete.ToString(), tipoConexion);

            if (res > 0)
            {
                //inserta los productos que lleva el paquete
                procesarProductos(paquete, tipoConexion);
                idPaquete = paquete.idPaquete;
            }

            return idPaquete;
        }

        /// <summary>
        /// esPorCodigo chooses whether the lookup filters on codigo or on idPaquete; both values
        /// are bound every time, but only the one named in the where clause is used. Only the first
        /// matching row is read, and its lines are then loaded over the same connection. Returns
        /// null when nothing is found.
        /// </summary>
        public Paquete buscarPaquetePorIdCodigo(long idPaquete, string codigo, bool esPorCodigo, TipoConexion tipoConexion)
        {
            Paquete paquete = null;
            selectPaquetePorIdCodigo = new StringBuilder(string.Format("select idPaquete,codigo,descripcion,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion from {0} where ", Tablas.PAQUETE));

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPaquete", idPaquete));
            parameters.Add(new MySqlParameter("@codigo", codigo));

            if (esPorCodigo)
            {
                selectPaquetePorIdCodigo.Append("codigo=@codigo ");
            }
            else
            {
                selectPaquetePorIdCodigo.Append("idPaquete=@idPaquete ");
            }

            var dt = ExecuteReaderParameters(selectPaquetePorIdCodigo.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];

                paquete = new Paquete
                {
                    idPaquete = long.Parse(dr["idPaquete"].ToString()),
                    codigo = dr["codigo"].ToString(),
                    descripcion = dr["descripcion"].ToString(),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString())
                    
                };
                paquete.productosPaquete = productosPaquete(paquete.idPaquete, tipoConexion);
            }
            
            return paquete;
        }
    }
}
