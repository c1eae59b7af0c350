/*
 * Holds two repositories over MySQL. RepositorioUsoInterno stores an internal-use record with its
 * product lines, and can look one up or cancel it. RepositorioVentaAtipica records an atypical
 * sale against a ticket or a remision and flags the affected product lines. Creation works in two
 * steps. A query first returns the next number from obtenerSecuencia together with a time-based
 * id; both values are written back onto the caller's entity and then used by the inserts. Each
 * step refills the inherited parameters list before its Execute call. In both classes, listing,
 * updating and removing throw NotSupportedException.
 */
using System;
using System.Text;
using System.Collections.Generic;
using DataAccess.Contracts;
using Common.Entities;
using MySql.Data.MySqlClient;
using Common.ValueObjects;
using System.Data;
using Common.Querys;
using Common.Cache;
using Common.Objetos;

namespace DataAccess.Repositories
{
    public class RepositorioUsoInterno : RepositorioMaestro, IRepositorioUsoInterno
    {
        #region campos
        StringBuilder insert;
        StringBuilder selectSecuenciaIdentificador;
        StringBuilder selectUsoInterno;
        StringBuilder selectProductosUsoInterno;
        StringBuilder insertProductoUsoInterno;
        StringBuilder updateCancelarUsoInterno;
        #endregion

        public RepositorioUsoInterno()
        {
            // The id is @CODIGO_MODELO followed by the first 16 characters of yyyyMMddHHmmss plus
            // fraction: 14 date-time digits and 2 digits of the fraction of a second. long.Parse
            // later requires the result to be all digits and to fit in a long (at most 19 digits).
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia('22',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idUsoInterno");
            insert = new StringBuilder($"insert into {Tablas.USO_INTERNO} (idUsoInterno,consecutivo,idSucursal,estatus,solicita,autoriza,entrega,comentarios,usuarioCreacion,fechaCreacion,tipo,idArea) values (@idUsoInterno,@consecutivo,@idSucursal,@estatus,@solicita,@autoriza,@entrega,@comentarios,@usuarioCreacion,@fechaCreacion,@tipo,@idArea)");
            // Finds a record by consecutivo within one branch and one tipo; buscar uses only the
            // first row returned.
            selectUsoInterno = new StringBuilder($"select idUsoInterno,consecutivo,idSucursal,estatus,solicita,autoriza,entrega,comentarios,usuarioCreacion,fechaCreacion,tipo,idArea from {Tablas.USO_INTERNO} where consecutivo=@consecutivo and idSucursal=@idSucursal and tipo=@tipo");
            selectProductosUsoInterno = new StringBuilder($"select A.idProductoUsoInterno,A.idUsoInterno,A.idProducto,B.codigoInterno,B.descripcion,A.cantidad,B.productoReferencia, b.cantidadVenta,A.precio,A.importe from {Tablas.PRODUCTO_USO_INTERNO} A inner join {Tablas.PRODUCTO} B on (A.idProducto=B.idProducto) where A.idUsoInterno=@idUsoInterno");
            // Cancelling sets estatus to 2 and records who cancelled, when and why. The row is
            // matched by id and tipo only.
            updateCancelarUsoInterno = new StringBuilder($"update {Tablas.USO_INTERNO} set estatus=2,comentariosEstatus=@comentariosEstatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idUsoInterno=@idUsoInterno and tipo=@tipo");
        }

        #region metodos

        /// <summary>
        /// Creates a record only for a new entity (idUsoInterno 0) on a Local connection; otherwise
        /// nothing is written and 0 is returned. The steps are: fetch the id and consecutivo,
        /// insert the header, then insert every product line in one multi-row statement. On success
        /// it returns the consecutivo; otherwise it returns 0 or the row count from the failing
        /// step.
        /// </summary>
        public long entityAdd(UsoInterno usoInterno, TipoConexion tipoConexion)
        {
            int resultado = 0;
            // Rebuilt on each call because value tuples are appended to it below; reusing one
            // builder would carry over the tuples of an earlier call.
            insertProductoUsoInterno = new StringBuilder($"insert into {Tablas.PRODUCTO_USO_INTERNO} (idUsoInterno,idProducto,cantidad,precio,importe) values ");
            parameters = new List<MySqlParameter>();
            DataTable dt = new DataTable();
            if(usoInterno.idUsoInterno==0 && tipoConexion == TipoConexion.Local)
            {
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", usoInterno.CODIGO_MODELO));
                // Binds a folio code chosen by type ("22" for Interno, "42" otherwise) for the
                // query text produced by ConsultaUsoInterno.
                parameters.Add(new MySqlParameter("@idFolio", usoInterno.tipo==TipoUsoInterno.Interno?"22":"42"));
                dt = this.ExecuteReaderParameters(new ConsultaUsoInterno().selectSecuenciaIdentificador().ToString(), tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // The caller's entity receives the new id and consecutivo here, before either
                    // insert runs, and keeps them even if a later insert affects no rows.
                    usoInterno.idUsoInterno = long.Parse(row["idUsoInterno"].ToString());
                    usoInterno.consecutivo = int.Parse(row["consecutivo"].ToString());

                    // Drops the sequence-query parameters. The header parameters added next are
                    // kept for the line insert, whose every tuple reuses @idUsoInterno.
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idUsoInterno", usoInterno.idUsoInterno));
                    parameters.Add(new MySqlParameter("@consecutivo", usoInterno.consecutivo));
                    // The header takes its branch from usoInterno.sucursal, while the sequence
                    // query used the branch in the login cache.
                    parameters.Add(new MySqlParameter("@idSucursal", usoInterno.sucursal.idSucursal));
                    parameters.Add(new MySqlParameter("@estatus", usoInterno.estatus));
                    parameters.Add(new MySqlParameter("@solicita", usoInterno.solicita));
                    parameters.Add(new MySqlParameter("@autoriza", usoInterno.autoriza));
                    parameters.Add(new MySqlParameter("@entrega", usoInterno.entrega));
                    parameters.Add(new MySqlParameter("@comentarios", usoInterno.comentarios));
                    parameters.Add(new MySqlParameter("@usuarioCreacion", usoInterno.usuarioCreacion));
                    parameters.Add(new MySqlParameter("@fechaCreacion", usoInterno.fechaCreacion));
                    parameters.Add(new MySqlParameter("@tipo", usoInterno.tipo));
                    parameters.Add(new MySqlParameter("@idArea", usoInterno.area.idArea));
                    resultado = this.ExecuteNonQuery(insert.ToString(),tipoConexion);

                    if (resultado > 0)
                    {
                        List<string> lstProductosUsoInterno = new List<string>();
                        int indice = 0;

                        foreach (ProductoUsoInterno item in usoInterno.productosUsoInterno)
                        {
                            // Each product gets its own numbered parameters. For example, two
                            // items produce
                            // "(@idUsoInterno,@idProducto0,@cantidad0,@precio0,@importe0),(@idUsoInterno,@idProducto1,@cantidad1,@precio1,@importe1)".
                            lstProductosUsoInterno.Add($"(@idUsoInterno,@idProducto{indice},@cantidad{indice},@precio{indice},@importe{indice})");
                            parameters.Add(new MySqlParameter($"@idProducto{indice}", item.idProducto));
                            parameters.Add(new MySqlParameter($"@cantidad{indice}", item.cantidad));
                            parameters.Add(new MySqlParameter($"@precio{indice}", item.precio));
                            parameters.Add(new MySqlParameter($"@importe{indice}", item.importe));
                            indice++;
                        }
                        insertProductoUsoInterno.Append(string.Join(",", lstProductosUsoInterno));
                        insertProductoUsoInterno.Append(";");

                        // Runs through the ExecuteNonQuery overload that takes no tipoConexion.
                        resultado = this.ExecuteNonQuery(insertProductoUsoInterno.ToString());
                        if (resultado > 0)
                        {
                            // On success the row count is replaced by the folio number. For
                            // example, three lines inserted under consecutivo 57 return 57, not 3.
                            resultado = usoInterno.consecutivo;
                        }
                    }
                }
            }
            return resultado;
        }

        public IEnumerable<UsoInterno> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(UsoInterno usoInterno, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When nothing matches, it returns a new UsoInterno whose idUsoInterno is 0, not null.
        /// Product lines are loaded only when a header is found and has lines.
        /// </summary>
        public UsoInterno buscar(int consecutivo,TipoUsoInterno tipo,TipoConexion tipoConexion)
        {
            UsoInterno usoInterno = new UsoInterno();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // The enum is cast to int so the filter compares against the stored numeric tipo.
            parameters.Add(new MySqlParameter("@tipo", (int)tipo));

            DataTable dt = this.ExecuteReaderParameters(selectUsoInterno.ToString(),tipoConexion);

            if(dt!=null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                usoInterno.idUsoInterno = long.Parse(row["idUsoInterno"].ToString());
                usoInterno.consecutivo = int.Parse(row["consecutivo"].ToString());
                usoInterno.sucursal = new Sucursal {
                    idSucursal = long.Parse(row["idSucursal"].ToString())
                };
                usoInterno.estatus = (EstatusUsoInterno)int.Parse(row["estatus"].ToString());
                usoInterno.solicita = row["solicita"].ToString();
                usoInterno.autoriza = row["autoriza"].ToString();
                usoInterno.entrega = row["entrega"].ToString();
                usoInterno.comentarios = row["comentarios"].ToString();
                usoInterno.usuarioCreacion = row["usuarioCreacion"].ToString();
                usoInterno.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                usoInterno.tipo = (TipoUsoInterno)int.Parse(row["tipo"].ToString());
                usoInterno.area = new Area {
                    idArea = long.Parse(row["idArea"].ToString())
                };

                // The second query needs only the found id. Its SQL text depends on the record's
                // tipo and comes from ConsultaUsoInterno.seleccionarProductos.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idUsoInterno", usoInterno.idUsoInterno));
                dt = this.ExecuteReaderParameters(new ConsultaUsoInterno().seleccionarProductos(usoInterno.tipo).ToString(), tipoConexion);
                if(dt!=null && dt.Rows.Count > 0)
                {
                    List<ProductoUsoInterno> productosUsoInterno = new List<ProductoUsoInterno>();
                    foreach (DataRow item in dt.Rows)
                    {
                        productosUsoInterno.Add(new ProductoUsoInterno {
                            idProductoUsoInterno = int.Parse(item["idProductoUsoInterno"].ToString()),
                            idUsoInterno = long.Parse(item["idUsoInterno"].ToString()),
                            idProducto = long.Parse(item["idProducto"].ToString()),
                            cantidad = double.Parse(item["cantidad"].ToString()),
                            codigoInterno = item["codigoInterno"].ToString(),
                            descripcion = item["descripcion"].ToString(),
                            productoReferencia = long.Parse(item["productoReferencia"].ToString()),
                            cantidadVenta = double.Parse(item["cantidadVenta"].ToString()),
                            precio = double.Parse(item["precio"].ToString()),
                            importe = double.Parse(item["importe"].ToString())
                        });
                    }
                    usoInterno.productosUsoInterno = productosUsoInterno;
                }
            }
            return usoInterno;
        }

        /// <summary>
        /// Returns the rows affected by the cancel update; 0 means no record matched that id and
        /// tipo.
        /// </summary>
        public int cancelarUsoInterno(UsoInterno usoInterno, TipoConexion tipoConexion)
        {
            int resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUsoInterno", usoInterno.idUsoInterno));
            parameters.Add(new MySqlParameter("@usuarioModificacion", usoInterno.usuarioModificacion));
            parameters.Add(new MySqlParameter("@comentariosEstatus", usoInterno.comentariosEstatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", usoInterno.fechaModificacion));
            parameters.Add(new MySqlParameter("@tipo", usoInterno.tipo));

            resultado = this.ExecuteNonQuery(updateCancelarUsoInterno.ToString(),tipoConexion);

            return resultado;
        }
        #endregion
    }

    //ATIPICA
    public class RepositorioVentaAtipica : RepositorioMaestro, IRepositorioVentaAtipica
    {
        #region campos
        StringBuilder insert;
        StringBuilder selectSecuenciaIdentificador;
        StringBuilder actualizarProductosAtipicos;
        StringBuilder validarAtipicaExistente;
        #endregion
        public RepositorioVentaAtipica()
        {
            // Returns three values: identificador as yymmdd, the next value of sequence "21" for
            // the branch, and the same model-code-plus-timestamp id used for internal-use records.
            selectSecuenciaIdentificador = new StringBuilder("select date_format(NOW(),'%y%m%d') as identificador, obtenerSecuencia('21',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idVentaAtipica");
            insert = new StringBuilder($"insert into {Tablas.VENTA_ATIPICA} (idVentaAtipica,identificador,consecutivo,elemento,idElemento,consecutivoElemento,fechaElemento,idSucursal,comentarios,usuarioCreacion,fechaCreacion) values (@idVentaAtipica,@identificador,@consecutivo,@elemento,@idElemento,@consecutivoElemento,@fechaElemento,@idSucursal,@comentarios,@usuarioCreacion,@fechaCreacion)");
            // A format-string template; entityAdd replaces it with a complete statement for either
            // ticket lines or remision lines.
            actualizarProductosAtipicos = new StringBuilder("update {0} set atipica=1 where {1}=@idElemento and idProducto in ({2})");
            validarAtipicaExistente = new StringBuilder($"select idVentaAtipica,comentarios from {Tablas.VENTA_ATIPICA} where idElemento=@idElemento");
        }

        #region metodos
        public VentaAtipica buscar(VentaAtipica ventaAtipica, TipoConexion tipoConexion)
        {
            VentaAtipica result = null;
            return result;
        }

        /// <summary>
        /// A new entity (id 0) on a Local connection gets an id, a header row and then its product
        /// lines flagged. An entity with an id above 0 on either connection only has its lines
        /// flagged. A new entity on any other connection gets nothing and 0 is returned. On success
        /// it returns the row count of the flag update.
        /// </summary>
        public long entityAdd(VentaAtipica ventaAtipica, TipoConexion tipoConexion)
        {
            long resultado = 0;
            parameters = new List<MySqlParameter>();
            DataTable dt = new DataTable();
            bool genero = false;
            if (ventaAtipica.idVentaAtipica == 0 && tipoConexion==TipoConexion.Local)
            {
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", ventaAtipica.CODIGO_MODELO));
                dt = this.ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(),tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    ventaAtipica.idVentaAtipica = long.Parse(row["idVentaAtipica"].ToString());
                    ventaAtipica.consecutivo = int.Parse(row["consecutivo"].ToString());
                    // identificador is the yymmdd text parsed as an int, so any leading zero in
                    // the year is lost.
                    ventaAtipica.identificador = int.Parse(row["identificador"].ToString());

                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idVentaAtipica", ventaAtipica.idVentaAtipica));
                    parameters.Add(new MySqlParameter("@identificador", ventaAtipica.identificador));
                    parameters.Add(new MySqlParameter("@consecutivo", ventaAtipica.consecutivo));
                    parameters.Add(new MySqlParameter("@elemento", ventaAtipica.elemento));
                    parameters.Add(new MySqlParameter("@idElemento", ventaAtipica.idElemento));
                    parameters.Add(new MySqlParameter("@consecutivoElemento", ventaAtipica.consecutivoElemento));
                    parameters.Add(new MySqlParameter("@fechaElemento", ventaAtipica.fechaElemento));
                    parameters.Add(new MySqlParameter("@idSucursal", ventaAtipica.sucursal.idSucursal));
                    parameters.Add(new MySqlParameter("@comentarios", ventaAtipica.comentarios));
                    parameters.Add(new MySqlParameter("@usuarioCreacion", ventaAtipica.usuarioCreacion));
                    parameters.Add(new MySqlParameter("@fechaCreacion", ventaAtipica.fechaCreacion));

                    resultado = this.ExecuteNonQuery(insert.ToString(),tipoConexion);
                    if (resultado > 0)
                    {
                        genero = true;
                    }
                    else
                    {
                        // If the header insert affects no rows, the method stops here and no
                        // product line is flagged.
                        return resultado;
                    }
                }
            }
            else
            {
                // On the creation path @idElemento is already among the header parameters. Only
                // this path needs to bind it for the flag update.
                parameters.Add(new MySqlParameter("@idElemento", ventaAtipica.idElemento));
            }
            if (ventaAtipica.idVentaAtipica > 0 || genero)
            {
                List<string> lstIdsProductosAtipicos = new List<string>();
                int indice = 0;
                // A Ticket flags rows of PRODUCTO_TICKET matched by idTicket; every other elemento
                // flags PRODUCTO_REMISION matched by idRemision. For example, three products give
                // "idProducto in (@idProducto0,@idProducto1,@idProducto2)".
                if (ventaAtipica.elemento == Elemento.Ticket)
                {
                    foreach (ProductoTicket item in ventaAtipica.productosTicket)
                    {
                        lstIdsProductosAtipicos.Add($"@idProducto{indice}");
                        parameters.Add(new MySqlParameter($"@idProducto{indice}", item.idProducto));
                        indice++;
                    }
                    actualizarProductosAtipicos = new StringBuilder($"update {Tablas.PRODUCTO_TICKET} set atipica=1 where idTicket=@idElemento and idProducto in ({string.Join(",", lstIdsProductosAtipicos)})");
                }
                else
                {
                    foreach (ProductoRemision item in ventaAtipica.productosRemision)
                    {
                        lstIdsProductosAtipicos.Add($"@idProducto{indice}");
                        parameters.Add(new MySqlParameter($"@idProducto{indice}", item.idProducto));
                        indice++;
                    }
                    actualizarProductosAtipicos = new StringBuilder($"update {Tablas.PRODUCTO_REMISION} set atipica=1 where idRemision=@idElemento and idProducto in ({string.Join(",", lstIdsProductosAtipicos)})");
                }
                resultado = this.ExecuteNonQuery(actualizarProductosAtipicos.ToString(), tipoConexion);
                return resultado;
            }
            else
                return resultado;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(VentaAtipica entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<VentaAtipica> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Looks up an atypical sale by the ticket or remision id. If none exists it returns a new
        /// VentaAtipica with idVentaAtipica 0; otherwise it returns the id and comments of the
        /// first row only.
        /// </summary>
        public VentaAtipica validarVentaAtipicaExistente(long idElemento, TipoConexion tipoConexion)
        {
            VentaAtipica ventaAtipica = new VentaAtipica();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            DataTable dt = this.ExecuteReaderParameters(validarAtipicaExistente.ToString(),tipoConexion);

            if(dt!=null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                ventaAtipica.idVentaAtipica = long.Parse(row["idVentaAtipica"].ToString());
                ventaAtipica.comentarios = row["comentarios"].ToString();
            }
            return ventaAtipica;
        }
        #endregion
    }
}
