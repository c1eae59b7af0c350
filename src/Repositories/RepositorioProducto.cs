/*
 * Reads and writes product data in MySQL for a sales and inventory program: product master rows,
 * per-branch stock records, prices, weight, fiscal fields, comments and pending deliveries. Most
 * public methods fill the inherited parameters list with named MySqlParameter values, then run a
 * statement through the base class's ExecuteNonQuery or ExecuteReaderParameters helpers. The
 * statement is either one of the StringBuilder queries prepared in the constructor or one built by
 * a fresh ConsultaProducto. Those helpers take no parameter list, so they must read the shared
 * field; a method has to finish binding before it executes, and methods that run several
 * statements clear or rebuild the list between them. TipoConexion picks the target database, while
 * the current branch and user name come from UsuarioLoginCache rather than from the caller. Reads
 * turn DataTable rows into entities by parsing each column's text.
 */
using Common.Catalogs;
using Common.Cache;
using Common.Entities;
using Common.Querys;
using Common.Utils;
using Common.Views;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System;
using System.Text;
using Common.ValueObjects;
using Common.Objetos;
namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioProductos on top of RepositorioMaestro; apart from the inherited
    /// parameters list, its only fields are query texts built once per instance, so each call
    /// depends on its arguments, the login cache and that list.
    /// </summary>
    public class RepositorioProducto : RepositorioMaestro, IRepositorioProductos
    {
        private StringBuilder selectVenta;
        /// <summary>
        /// Joins a product to its PRODUCTO_SUCURSAL row to get that branch's stock; productoPorId
        /// uses it to load the product that another product points to through productoReferencia.
        /// </summary>
        private StringBuilder selectVentaPorId;
        private StringBuilder selectObtenerId;
        /// <summary>
        /// Counts the products already in one line and sublinea pair; entityAdd uses this count
        /// plus one as the sequence part of codigoCompuesto.
        /// </summary>
        private StringBuilder selectCodigoParaCompuesto;
        /// <summary>
        /// Touches only the unit and the fiscal code, leaving the other product columns as they
        /// are.
        /// </summary>
        private StringBuilder updateProductoContpaqi;
        /// <summary>
        /// The second format slot is filled with the literal text "{0}", so the stored query keeps
        /// a {0} placeholder for the IN list that validacionPrecios fills on every call.
        /// </summary>
        private StringBuilder selectValidacionPrecios;
        /// <summary>
        /// Lists the comments of one product; the query has no ORDER BY, so row order is whatever
        /// the database returns.
        /// </summary>
        private StringBuilder selectComentarioProducto;
        /// <summary>
        /// Formats the table names from Tablas into the query text once; the @ markers stay in the
        /// text and are bound later through the parameters list.
        /// </summary>
        public RepositorioProducto()
        {
            selectVenta = new StringBuilder(string.Format("select idProducto, codigoInterno, codigoBarra, descripcion, precioVenta, existencia, productoReferencia, cantidadVenta, precioCompra, peso from {0} where estatus=1 and (codigoInterno=@codigoInterno or codigoBarra=@codigoInterno) order by descripcion", Tablas.PRODUCTO));
            selectVentaPorId = new StringBuilder(string.Format("select A.idProducto, A.codigoInterno, A.codigoBarra, A.descripcion, A.precioVenta, B.existencia, A.productoReferencia from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idProducto=@idProducto and B.idSucursal=@idSucursal ", Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idProducto, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idComentarioProducto ");
            selectCodigoParaCompuesto = new StringBuilder(string.Format("select count(0) as cuantos from {0} where idLinea=@idLinea and idSublinea=@idSublinea", Tablas.PRODUCTO));
            updateProductoContpaqi = new StringBuilder(string.Format("update {0} set idUnidad=@idUnidad,codigoFiscal=@codigoFiscal where idProducto=@idProducto", Common.Objetos.Tablas.PRODUCTO));
            selectValidacionPrecios = new StringBuilder(string.Format("select idProducto, precioVenta from {0} where idProducto in ({1})", Tablas.PRODUCTO, "{0}"));
            selectComentarioProducto = new StringBuilder(string.Format("select idComentarioProducto,idProducto,comentario,fechaCreacion,usuarioCreacion from {0} where idProducto=@idProducto ", Tablas.COMENTARIO_PRODUCTO));
        }
        /// <summary>
        /// Sets sale and purchase price together; the modifying user always comes from the login
        /// cache and the timestamp from the caller. Nothing is returned, so the caller cannot tell
        /// whether a row with that idProducto existed.
        /// </summary>
        public void actualizarPrecioProducto(long idProducto, double precioVenta, double precioCompra, DateTime fechaModificacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@precioVenta", precioVenta));
            parameters.Add(new MySqlParameter("@precioCompra", precioCompra));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("@fechaModificacion", fechaModificacion));
            ExecuteNonQuery(new ConsultaProducto().actualizarPrecioProducto().ToString(), tipoConexion);
        }
        /// <summary>
        /// Like actualizarPrecioProducto but for the purchase price only, stamped with
        /// DateTime.Now, the local clock of this machine, instead of a caller-supplied time.
        /// </summary>
        public void actualizarPrecioCompraProducto(long idProducto, double precioCompra, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@precioCompra", precioCompra));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            ExecuteNonQuery(new ConsultaProducto().actualizarPrecioCompraProducto().ToString(), tipoConexion);
        }
        /// <summary>
        /// Updates a product's stock record for the branch in UsuarioLoginCache.sucursalActual, not
        /// for productoSucursal.idSucursal as guardarProductoSucursal does. Returns the product id
        /// when at least one row changed, otherwise 0, so 0 means no record matched.
        /// </summary>
        public long actualizarProductoSucursal(ProductoSucursal productoSucursal, TipoConexion tipoConexion)
        {
            long idProductoAgregado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", productoSucursal.idProducto));
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@reorden", productoSucursal.reorden));
            parameters.Add(new MySqlParameter("@existencia", productoSucursal.existencia));
            // ubicacion must be set on productoSucursal because its id is read directly.
            parameters.Add(new MySqlParameter("@idUbicacion", productoSucursal.ubicacion.idUbicacion));
            parameters.Add(new MySqlParameter("@estatus", productoSucursal.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", productoSucursal.fechaModificacion));
            parameters.Add(new MySqlParameter("@multiplo", productoSucursal.multiplo));
            parameters.Add(new MySqlParameter("@capacidadMaxima", productoSucursal.capacidadMaxima));
            int registrosAfectados = ExecuteNonQuery(new ConsultaProducto().actualizarProductoSucursal().ToString(), tipoConexion);
            if (registrosAfectados > 0)
            {
                idProductoAgregado = productoSucursal.idProducto;
            }
            return idProductoAgregado;
        }
        /// <summary>
        /// Builds the product list for the current branch, always from the CentroDistribucion
        /// database whatever the caller's context. With esCombo a first entry with idProducto -1
        /// and the text "SELECCIONE..." is added as a prompt, so code bound to that combo must
        /// treat -1 as no selection.
        /// </summary>
        public IEnumerable<CatalogoProducto> catalogo(bool esCombo) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            DataTable dt = ExecuteReaderParameters(new ConsultaProducto().obtenerCatalogoProducto().ToString(), TipoConexion.CentroDistribucion);
            List<CatalogoProducto> catalogo = new List<CatalogoProducto>();
            if (esCombo) {
                catalogo.Add(new CatalogoProducto() { idProducto = -1, descripcion = "SELECCIONE..." });
            }
            // A null or empty result still returns the list, which then holds only the prompt
            // entry when esCombo is true, or nothing otherwise.
            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow row in dt.Rows) {
                    // Products whose internal code appears in Listas.productosEnvio() are left out
                    // of the catalogue; that list is requested again for every row.
                    if (Listas.productosEnvio().Contains(row["codigoInterno"].ToString())) {continue;}
                    // Numeric columns are parsed from their text; a NULL column turns into an
                    // empty string, which long.Parse and double.Parse reject with a
                    // FormatException, so these columns must hold values.
                    catalogo.Add(new CatalogoProducto()
                    {
                        idProducto = long.Parse(row["idProducto"].ToString())
                        ,codigoInterno = row["codigoInterno"].ToString()
                        ,descripcion = row["descripcion"].ToString()
                        ,descripcion2 = row["descripcion2"].ToString()
                        ,precioVenta = double.Parse(row["precioVenta"].ToString())
                        ,precioCompra = double.Parse(row["precioCompra"].ToString())
                        ,existencia = double.Parse(row["existencia"].ToString())
                        ,zona = row["zona"].ToString()
                        ,tienePromo = row["tienePromo"].ToString()
                        ,esPaquete = row["esPaquete"].ToString()
                        ,tieneComentarios = row["tieneComentarios"].ToString()
                        ,fechaModificacion = row["fechaModificacion"].ToString()
                        ,peso = double.Parse(row["peso"].ToString())
                    });
                }
            }
            return catalogo;   }
        /// <summary>
        /// Inserts a product and returns its id, or 0 when id generation yields no row or the
        /// insert affects no rows. A new id and codigoCompuesto are generated only when idProducto
        /// is 0 and the target is CentroDistribucion; in every other case the caller's id and
        /// composite code are inserted unchanged, for example when writing an existing product into
        /// another database.
        /// </summary>
        public long entityAdd(Producto producto, TipoConexion tipoConexion)
        {
            long idProductoAgregado = 0;
            parameters = new List<MySqlParameter>();
            if (producto.idProducto == 0 && tipoConexion == TipoConexion.CentroDistribucion)
            {
                // The model code becomes the prefix of the generated id; the whole digit string
                // must fit in a long (at most 19 digits) for long.Parse to succeed.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", producto.CODIGO_MODELO));
                int cuantos = 0;
                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // With no row from the id query the method returns 0 before anything is inserted.
                if (dt == null || dt.Rows.Count == 0) { return idProductoAgregado; }
                DataRow row = dt.Rows[0];
                // The generated id is written back into the caller's producto, so the object
                // carries it even if the insert later affects no rows.
                producto.idProducto = long.Parse(row["idProducto"].ToString());

                // Clearing drops @CODIGO_MODELO so only the line and sublinea markers are bound
                // for the count query.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idLinea", producto.linea.idLinea));
                parameters.Add(new MySqlParameter("@idSublinea", producto.sublinea.idSublinea));
                dt = ExecuteReaderParameters(selectCodigoParaCompuesto.ToString(),tipoConexion);
                row = dt.Rows[0];
                cuantos = int.Parse(row["cuantos"].ToString());
                producto.codigoCompuesto = string.Format("{0}-{1}-{2}", producto.linea.idLinea.ToString("000"), producto.sublinea.idSublinea.ToString("000"), (cuantos+1).ToString("0000"));
            }
            // productoReferencia.idProducto is a string, so it is compared with "0"; a product
            // with no reference is made to point at itself, which productoPorId treats as having
            // no separate reference.
            if (producto.productoReferencia.idProducto.Equals("0")) { producto.productoReferencia.idProducto = producto.idProducto.ToString(); }
            // Removes the id-generation parameters before the full insert list is bound; when no
            // generation happened the list is already empty.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProducto", producto.idProducto));
            // Codes and descriptions are stored upper-case; these four strings must not be null,
            // since ToUpper is called on each.
            parameters.Add(new MySqlParameter("@codigoInterno", producto.codigoInterno.ToUpper()));
            parameters.Add(new MySqlParameter("@codigoBarra", producto.codigoBarra.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion", producto.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion2", producto.descripcion2.ToUpper()));
            parameters.Add(new MySqlParameter("@precioVenta", producto.precioVenta));
            parameters.Add(new MySqlParameter("@precioCompra", producto.precioCompra));
            parameters.Add(new MySqlParameter("@cantidadVenta", producto.cantidadVenta));
            parameters.Add(new MySqlParameter("@idLinea",producto.linea.idLinea));
            parameters.Add(new MySqlParameter("@idSublinea", producto.sublinea.idSublinea));
            parameters.Add(new MySqlParameter("@idMarca", producto.marca.idMarca));
            parameters.Add(new MySqlParameter("@idProveedor",producto.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@reorden", producto.reorden));
            parameters.Add(new MySqlParameter("@existencia", producto.existencia));
            parameters.Add(new MySqlParameter("@idUbicacion", producto.ubicacion.idUbicacion));
            parameters.Add(new MySqlParameter("@productoReferencia",producto.productoReferencia.idProducto));
            parameters.Add(new MySqlParameter("@codigoCompuesto", producto.codigoCompuesto));
            parameters.Add(new MySqlParameter("@diasEntregaProveedor", producto.diasEntregaProveedor));
            parameters.Add(new MySqlParameter("@diasSeguridad", producto.diasSeguridad));
            parameters.Add(new MySqlParameter("@cicloRevision", producto.cicloRevision));
            parameters.Add(new MySqlParameter("@minimo", producto.minimo));
            parameters.Add(new MySqlParameter("@maximo",producto.maximo));
            parameters.Add(new MySqlParameter("@clasificacion",producto.clasificacion));
            parameters.Add(new MySqlParameter("@promedioVentaDiario",producto.promedioVentaDiario));
            parameters.Add(new MySqlParameter("@restriccionCompra",producto.restriccionCompra));
            parameters.Add(new MySqlParameter("@idUnidadCompra",producto.idUnidadCompra));
            parameters.Add(new MySqlParameter("@idDisponibilidadProducto",producto.idDisponibilidadProducto));
            parameters.Add(new MySqlParameter("@idUnidadMedida", producto.idUnidadMedida));
            parameters.Add(new MySqlParameter("@porcentajePrecio",producto.porcentajePrecio));
            parameters.Add(new MySqlParameter("@disponibleEnSucursal", producto.disponibleEnSucursal));
            parameters.Add(new MySqlParameter("@esPropio",producto.esPropio));
            parameters.Add(new MySqlParameter("@esEstacionario",producto.esEstacionario));
            parameters.Add(new MySqlParameter("@aplicaIva",producto.aplicaIva));
            parameters.Add(new MySqlParameter("@estatus",producto.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion",producto.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion",producto.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion",producto.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion",producto.usuarioModificacion));
            parameters.Add(new MySqlParameter("@codigoFiscal", producto.codigoFiscal));
            parameters.Add(new MySqlParameter("@idUnidad", producto.unidad.idUnidad));
            // The fiscal objects unidad, objetoImpuesto, impuesto, tipoFactor and tasaCuota must
            // all be set, because one member of each is read directly.
            parameters.Add(new MySqlParameter("@objImpuesto", producto.objetoImpuesto.objetoImpuesto));
            parameters.Add(new MySqlParameter("@impuesto", producto.impuesto.claveImpuesto));
            parameters.Add(new MySqlParameter("@tipoFactor", producto.tipoFactor.tipoFactor));
            parameters.Add(new MySqlParameter("@tasaCuota", producto.tasaCuota.valor));
            parameters.Add(new MySqlParameter("@peso", producto.peso));
            // The insert text comes from ConsultaProducto and must use exactly the markers bound
            // above.
            int registrosAfectados = ExecuteNonQuery(new ConsultaProducto().guardarProducto().ToString(), tipoConexion);
            if (registrosAfectados>0) { idProductoAgregado = producto.idProducto; }
            return idProductoAgregado; }
        public IEnumerable<Producto> entityList()
        {
            throw new NotSupportedException();
        }
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Updates a product and returns its id when a row changed, otherwise 0. The
        /// vieneDeActualizacionInternet flag selects both which parameters are bound and which
        /// statement ConsultaProducto builds, so the two must stay in step: with the flag set, the
        /// stock, location and replenishment markers are not bound, and the statement requested
        /// with the flag must not refer to them.
        /// </summary>
        public long entityUpdate(Producto producto, TipoConexion tipoConexion)
        {
            long idProductoActualizado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", producto.idProducto));
            // Same upper-casing as entityAdd; unlike the insert, the update binds neither
            // usuarioCreacion nor fechaCreacion.
            parameters.Add(new MySqlParameter("@codigoInterno", producto.codigoInterno.ToUpper()));
            parameters.Add(new MySqlParameter("@codigoBarra", producto.codigoBarra.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion", producto.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@descripcion2", producto.descripcion2.ToUpper()));
            parameters.Add(new MySqlParameter("@precioVenta", producto.precioVenta));
            parameters.Add(new MySqlParameter("@precioCompra", producto.precioCompra));
            parameters.Add(new MySqlParameter("@cantidadVenta", producto.cantidadVenta));
            parameters.Add(new MySqlParameter("@idLinea", producto.linea.idLinea));
            parameters.Add(new MySqlParameter("@idSublinea", producto.sublinea.idSublinea));
            parameters.Add(new MySqlParameter("@idMarca", producto.marca.idMarca));
            parameters.Add(new MySqlParameter("@idProveedor", producto.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@reorden", producto.reorden));
            parameters.Add(new MySqlParameter("@productoReferencia", producto.productoReferencia.idProducto));
            parameters.Add(new MySqlParameter("@codigoCompuesto", producto.codigoCompuesto));
            parameters.Add(new MySqlParameter("@idUnidadCompra", producto.idUnidadCompra));
            parameters.Add(new MySqlParameter("@idUnidadMedida", producto.idUnidadMedida));
            parameters.Add(new MySqlParameter("@porcentajePrecio", producto.porcentajePrecio));
            parameters.Add(new MySqlParameter("@aplicaIva", producto.aplicaIva));
            parameters.Add(new MySqlParameter("@estatus", producto.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", producto.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", producto.usuarioModificacion));
            // Only updates not flagged with vieneDeActualizacionInternet send stock, location and
            // planning fields.
            if (!producto.vieneDeActualizacionInternet)
            {
                parameters.Add(new MySqlParameter("@existencia", producto.existencia));
                parameters.Add(new MySqlParameter("@idUbicacion", producto.ubicacion.idUbicacion));
                parameters.Add(new MySqlParameter("@diasEntregaProveedor", producto.diasEntregaProveedor));
                parameters.Add(new MySqlParameter("@diasSeguridad", producto.diasSeguridad));
                parameters.Add(new MySqlParameter("@cicloRevision", producto.cicloRevision));
                parameters.Add(new MySqlParameter("@minimo", producto.minimo));
                parameters.Add(new MySqlParameter("@maximo", producto.maximo));
                parameters.Add(new MySqlParameter("@clasificacion", producto.clasificacion));
                parameters.Add(new MySqlParameter("@promedioVentaDiario", producto.promedioVentaDiario));
                parameters.Add(new MySqlParameter("@restriccionCompra", producto.restriccionCompra));
                parameters.Add(new MySqlParameter("@idDisponibilidadProducto", producto.idDisponibilidadProducto));
                parameters.Add(new MySqlParameter("@disponibleEnSucursal", producto.disponibleEnSucursal));
                parameters.Add(new MySqlParameter("@esPropio", producto.esPropio));
                parameters.Add(new MySqlParameter("@esEstacionario", producto.esEstacionario));
            }
            parameters.Add(new MySqlParameter("@codigoFiscal", producto.codigoFiscal));
            parameters.Add(new MySqlParameter("@idUnidad", producto.unidad.idUnidad));
            parameters.Add(new MySqlParameter("@objImpuesto", producto.objetoImpuesto.objetoImpuesto));
            parameters.Add(new MySqlParameter("@impuesto", producto.impuesto.claveImpuesto));
            parameters.Add(new MySqlParameter("@tipoFactor", producto.tipoFactor.tipoFactor));
            parameters.Add(new MySqlParameter("@tasaCuota", producto.tasaCuota.valor));
            parameters.Add(new MySqlParameter("@peso", producto.peso));
            int registrosAfectados = ExecuteNonQuery(new ConsultaProducto().actualizarProducto(producto.vieneDeActualizacionInternet).ToString(), tipoConexion);
            if (registrosAfectados>0) { idProductoActualizado = producto.idProducto; }
            return idProductoActualizado;
        }
        /// <summary>
        /// Inserts a product's stock record for productoSucursal.idSucursal, so unlike
        /// actualizarProductoSucursal it can target any branch, and it also sends clasificacion and
        /// promedioVentaDiario. Returns the product id when a row was written, else 0.
        /// </summary>
        public long guardarProductoSucursal(ProductoSucursal productoSucursal, TipoConexion tipoConexion)
        {
            long idProductoAgregado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProducto", productoSucursal.idProducto));
            parameters.Add(new MySqlParameter("@idSucursal", productoSucursal.idSucursal));
            parameters.Add(new MySqlParameter("@reorden", productoSucursal.reorden));
            parameters.Add(new MySqlParameter("@existencia", productoSucursal.existencia));
            parameters.Add(new MySqlParameter("@idUbicacion", productoSucursal.ubicacion.idUbicacion));
            parameters.Add(new MySqlParameter("@clasificacion", productoSucursal.clasificacion));
            parameters.Add(new MySqlParameter("@estatus", productoSucursal.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", productoSucursal.fechaModificacion));
            parameters.Add(new MySqlParameter("@promedioVentaDiario", productoSucursal.promedioVentaDiario));
            parameters.Add(new MySqlParameter("@multiplo", productoSucursal.multiplo));
            parameters.Add(new MySqlParameter("@capacidadMaxima", productoSucursal.capacidadMaxima));

            int registrosAfectados = ExecuteNonQuery(new ConsultaProducto().guardarProductoSucursal().ToString(), tipoConexion);
            if (registrosAfectados>0) idProductoAgregado = productoSucursal.idProducto;
            return idProductoAgregado;
        }
        /// <summary>
        /// Loads a full product by id with stock for branch idSucursalOrigen, or returns null when
        /// no row is found. After the main row it resolves productoReferencia: if it names another
        /// product, that one is read with selectVentaPorId for the same branch; otherwise the
        /// product references itself. The returned existencia is then replaced by the reference's
        /// stock.
        /// </summary>
        public Producto productoPorId(long idProducto,TipoConexion tipoConexion,long idSucursalOrigen)
        {
            Producto producto = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@idSucursal",idSucursalOrigen));
            DataTable dt = ExecuteReaderParameters(new ConsultaProducto().obtenerProductoPorId().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0) {
                producto = new Producto();
                DataRow row = dt.Rows[0];
                producto.idProducto = long.Parse(row["idProducto"].ToString());
                // Kept as a local long to compare with idProducto; the entity stores the reference
                // as the ProductoVenta object built further down.
                long idProductoReferencia = long.Parse(row["productoReferencia"].ToString());
                producto.codigoInterno = row["codigoInterno"].ToString();
                producto.codigoBarra = row["codigoBarra"].ToString();
                producto.descripcion = row["descripcion"].ToString();
                producto.descripcion2 = row["descripcion2"].ToString();
                producto.precioVenta = double.Parse(row["precioVenta"].ToString());
                producto.precioCompra = double.Parse(row["precioCompra"].ToString());
                producto.cantidadVenta = double.Parse(row["cantidadVenta"].ToString());
                producto.linea = new Linea() { idLinea = int.Parse(row["idLinea"].ToString()) };
                producto.sublinea = new Sublinea() { idSublinea = int.Parse(row["idSublinea"].ToString()) };
                producto.marca = new Marca() { idMarca = int.Parse(row["idMarca"].ToString()) };
                producto.proveedor = new Proveedor() { idProveedor = long.Parse(row["idProveedor"].ToString())};
                producto.reorden = double.Parse(row["reorden"].ToString());
                producto.existencia = double.Parse(row["existencia"].ToString());
                producto.ubicacion = new Ubicacion() { idUbicacion = long.Parse(row["idUbicacion"].ToString())};
                producto.codigoCompuesto = row["codigoCompuesto"].ToString();
                producto.diasEntregaProveedor = double.Parse(row["diasEntregaProveedor"].ToString());
                producto.diasSeguridad = double.Parse(row["diasSeguridad"].ToString());
                producto.cicloRevision = double.Parse(row["cicloRevision"].ToString());
                producto.minimo = double.Parse(row["minimo"].ToString());
                producto.maximo = double.Parse(row["maximo"].ToString());
                producto.clasificacion = row["clasificacion"].ToString();
                producto.promedioVentaDiario = double.Parse(row["promedioVentaDiario"].ToString());
                producto.restriccionCompra = double.Parse(row["restriccionCompra"].ToString());
                producto.idUnidadCompra = int.Parse(row["idUnidadCompra"].ToString());
                producto.idDisponibilidadProducto = int.Parse(row["idDisponibilidadProducto"].ToString());
                producto.idUnidadMedida = int.Parse(row["idUnidadMedida"].ToString());
                producto.porcentajePrecio = double.Parse(row["porcentajePrecio"].ToString());
                producto.disponibleEnSucursal = int.Parse(row["disponibleEnSucursal"].ToString());
                producto.esPropio = int.Parse(row["esPropio"].ToString());
                producto.esEstacionario = int.Parse(row["esEstacionario"].ToString());
                producto.aplicaIva = int.Parse(row["aplicaIva"].ToString());
                // The integer is cast straight to EstatusEntidad, so a number with no matching
                // member still becomes an enum value without error.
                producto.estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString());
                producto.usuarioCreacion = row["usuarioCreacion"].ToString();
                // Dates pass through their string form and Convert.ToDateTime, so they are parsed
                // with the current culture's format.
                producto.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                producto.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                producto.usuarioModificacion = row["usuarioModificacion"].ToString();
                producto.multiplo = double.Parse(row["multiplo"].ToString());
                producto.capacidadMaxima = double.Parse(row["capacidadMaxima"].ToString());
                producto.codigoFiscal = row["codigoFiscal"].ToString();
                // Only the key of each fiscal catalog entry is filled; no descriptions are loaded
                // here.
                producto.unidad = new Common.FacturacionCommon.CfdiUnidad() { idUnidad = int.Parse(row["idUnidad"].ToString()) };
                producto.objetoImpuesto = new Common.FacturacionCommon.CfdiObjetoImpuesto() { objetoImpuesto = row["objImpuesto"].ToString() };
                producto.impuesto = new Common.FacturacionCommon.CfdiImpuesto() { claveImpuesto = row["impuesto"].ToString() };
                producto.tipoFactor = new Common.FacturacionCommon.CfdiTipoFactor() { tipoFactor = row["tipoFactor"].ToString() };
                producto.tasaCuota = new Common.FacturacionCommon.CfdiTasaCuota() { valor = row["tasaCuota"].ToString() };
                producto.peso = double.Parse(row["peso"].ToString());
                if (idProductoReferencia != producto.idProducto)
                {
                    // The shared list is cleared so that only the reference id and the same branch
                    // are bound for the second query.
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idProducto", idProductoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", idSucursalOrigen));
                    DataTable dtRef = ExecuteReaderParameters(selectVentaPorId.ToString(), tipoConexion);
                    if (dtRef.Rows.Count > 0) {
                        DataRow rowRef = dtRef.Rows[0];
                        producto.productoReferencia = new ProductoVenta()
                        {
                            idProducto = rowRef["idProducto"].ToString()
                            ,codigoInterno= rowRef["codigoInterno"].ToString()
                            ,descripcion = rowRef["descripcion"].ToString()
                            ,existencia = double.Parse(rowRef["existencia"].ToString())
                        };
                    }
                }
                else
                {
                    producto.productoReferencia = new ProductoVenta()
                    {
                        idProducto = producto.idProducto.ToString()
                        ,codigoInterno = producto.codigoInterno
                        ,descripcion = producto.descripcion
                        ,existencia = producto.existencia
                    };
                }
                // The product's own stock is overwritten by the reference's: product 20
                // referencing product 10 is returned with product 10's existencia at
                // idSucursalOrigen, while a self-referencing product keeps its own value.
                producto.existencia = producto.productoReferencia.existencia;
            }
            return producto;
        }
        /// <summary>
        /// Resolves a scanned or typed code to a sale line. The input may carry a quantity before
        /// an X of either case: "3x7501" gives cantidad 3 and code "7501", and without an X the
        /// quantity is 1. Returns null when no active product matches the code.
        /// </summary>
        public ProductoVenta productoVenta(string codigoBarra, TipoConexion tipoConexion)
        {
            ProductoVenta productoVenta = null;
            parameters = new List<MySqlParameter>();
            double cantidad = 1;
            codigoBarra = codigoBarra.Replace("x", "X");
            if (codigoBarra.Contains("X"))
            {
                // Only the first and last pieces are used, so "2X5X9" yields quantity 2 and code
                // "9"; if the quantity text is not a number, TryParse sets cantidad to 0.
                string cantidadCapturada = codigoBarra.Split('X').First();
                codigoBarra = codigoBarra.Split('X').Last();
                double.TryParse(cantidadCapturada, out cantidad);
            }
            // The same value is matched against both codigoInterno and codigoBarra by selectVenta.
            parameters.Add(new MySqlParameter("@codigoInterno",codigoBarra));
            DataTable dt = ExecuteReaderParameters(selectVenta.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0) {
                // When several products match, only the first row, the first by description, is
                // used.
                DataRow row = dt.Rows[0];
                productoVenta = new ProductoVenta()
                {
                    idProducto = row["idProducto"].ToString()
                    ,codigoInterno = row["codigoInterno"].ToString()
                    ,codigoBarra = row["codigoBarra"].ToString()
                    ,descripcion = row["descripcion"].ToString().ToUpper()
                    ,cantidad = cantidad
                    ,iva = 0
                    ,precioVenta = Convert.ToDouble(row["precioVenta"].ToString())
                    ,existencia = Convert.ToDouble(row["existencia"].ToString())
                    ,productoReferencia = long.Parse(row["productoReferencia"].ToString())
                    ,cantidadVenta = double.Parse(row["cantidadVenta"].ToString())
                    ,precioCompra = double.Parse(row["precioCompra"].ToString())
                    ,peso = double.Parse(row["peso"].ToString())
                };
                // Stock is then replaced by that of the referenced product in the current branch;
                // the new markers are appended to the list that still holds @codigoInterno. Any
                // error in this step is caught and ignored, leaving the existencia read from the
                // product row.
                try { 
                parameters.Add(new MySqlParameter("@idProducto",productoVenta.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal",UsuarioLoginCache.sucursalActual.idSucursal));
                dt = ExecuteReaderParameters(new ConsultaProducto().existenciaProductoVenta().ToString(), tipoConexion);
                if (dt != null && dt.Rows.Count > 0) {
                    row = dt.Rows[0];
                    productoVenta.existencia = Convert.ToDouble(row["existencia"].ToString());
                }
                }catch { }
            }
            return productoVenta;
        }
        /// <summary>
        /// Tells whether any row has the given code, checking codigoInterno when
        /// validarCodigoInterno is true and codigoBarra otherwise; the flag also picks the matching
        /// query text, so exactly one marker is bound. A null or empty result gives false.
        /// </summary>
        public bool buscarProductoCodigo(string codigoInternoBarra, bool validarCodigoInterno, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            if (validarCodigoInterno)
            {
                parameters.Add(new MySqlParameter("@codigoInterno", codigoInternoBarra));
            }
            else {
                parameters.Add(new MySqlParameter("@codigoBarra", codigoInternoBarra));
            }
           
            DataTable dt = ExecuteReaderParameters(new ConsultaProducto().buscarCodigoInternoBarra(validarCodigoInterno).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0) { return true; }
            return false;
        }
        /// <summary>
        /// Writes unit and fiscal code through updateProductoContpaqi and returns the affected-row
        /// count, 0 when idProducto does not exist.
        /// </summary>
        public int actualizarProductoContpaqi(long idProducto,int idUnidad,string codigoFiscal, TipoConexion tipoConexion)
        {
            int registrosAfectados = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto",idProducto));
            parameters.Add(new MySqlParameter("@codigoFiscal",codigoFiscal));
            parameters.Add(new MySqlParameter("@idUnidad", idUnidad));
            registrosAfectados = ExecuteNonQuery(updateProductoContpaqi.ToString(),tipoConexion);
            return registrosAfectados;
        }
        public List<CatalogoProducto> validacionPrecios(List<string> idProductos,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            List<string> marcadores = new List<string>();
            if (idProductos != null)
            {
                for (int i = 0; i < idProductos.Count; i++)
                {
                    marcadores.Add("@idProducto" + i);
                    parameters.Add(new MySqlParameter("@idProducto" + i, idProductos[i]));
                }
            }
            DataTable dt = ExecuteReaderParameters(string.Format(selectValidacionPrecios.ToString(),string.Join(",", marcadores)), tipoConexion);
            List<CatalogoProducto> catalogo = new List<CatalogoProducto>();
            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow row in dt.Rows) {
                    catalogo.Add(new CatalogoProducto()
                    {
                        idProducto = long.Parse(row["idProducto"].ToString())
                        ,precioVenta = double.Parse(row["precioVenta"].ToString())
                    });
                }
            }
            return catalogo;
        }
        /// <summary>
        /// Returns the comments of a product numbered 1, 2, 3 in consecutivo in the order the rows
        /// arrive; the result is an empty list, not null, when there are none.
        /// </summary>
        public List<ComentarioProducto> comentariosProducto(long idProducto, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            DataTable dt = ExecuteReaderParameters(selectComentarioProducto.ToString(), tipoConexion);
            List<ComentarioProducto> comentarios = new List<ComentarioProducto>();
            if (dt != null && dt.Rows.Count > 0)
            {
                int consecutivo = 0;
                foreach (DataRow row in dt.Rows) {
                    comentarios.Add(new ComentarioProducto()
                    {
                        idComentarioProducto = long.Parse(row["idComentarioProducto"].ToString())
                        ,consecutivo = ++consecutivo
                        ,comentario = row["comentario"].ToString()
                        ,idProducto = long.Parse(row["idProducto"].ToString())
                        ,usuarioCreacion = row["usuarioCreacion"].ToString()
                        ,fechaCreacion=Convert.ToDateTime(row["fechaCreacion"].ToString())
                    });
                }
            }
            return comentarios;
        }
        /// <summary>
        /// Saves a comment and returns its id, or 0 if id generation or the insert yields nothing.
        /// As in entityAdd, an id is generated only for a new comment (id 0) going to
        /// CentroDistribucion, here from the idComentarioProducto column of selectObtenerId with
        /// the comment's CODIGO_MODELO; other targets receive the id already set.
        /// </summary>
        public long guardarComentarioProducto(ComentarioProducto comentarioProducto,TipoConexion tipoConexion)
        {
            long idComentarioProducto = 0;
            if (comentarioProducto.idComentarioProducto == 0 && tipoConexion == TipoConexion.CentroDistribucion)
            {
                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", comentarioProducto.CODIGO_MODELO));
                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0) { return idComentarioProducto; }
                DataRow row = dt.Rows[0];
                // The generated id is stored on the caller's object before the insert runs.
                comentarioProducto.idComentarioProducto = long.Parse(row["idComentarioProducto"].ToString());
            }
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idComentarioProducto",comentarioProducto.idComentarioProducto));
            parameters.Add(new MySqlParameter("@idProducto",comentarioProducto.idProducto));
            parameters.Add(new MySqlParameter("@comentario",comentarioProducto.comentario));
            parameters.Add(new MySqlParameter("@fechaCreacion",comentarioProducto.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion",comentarioProducto.usuarioCreacion));
            int registrosAfectados = ExecuteNonQuery(new ConsultaProducto().guardarComentarioProducto().ToString(), tipoConexion);
            if (registrosAfectados>0) { idComentarioProducto = comentarioProducto.idComentarioProducto; }
            return idComentarioProducto;
        }
        /// <summary>
        /// Deletes one comment by id and returns the affected-row count, 0 when no comment had that
        /// id.
        /// </summary>
        public int eliminarComentarioProducto(long idComentarioProducto, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idComentarioProducto", idComentarioProducto));
            return ExecuteNonQuery(new ConsultaProducto().eliminarComentarioProducto().ToString(), tipoConexion);
        }
        /// <summary>
        /// Sets only the weight; like the price updates, it returns nothing.
        /// </summary>
        public void actualizarPesoProducto(long idProducto, double peso, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@peso", peso));
            ExecuteNonQuery(new ConsultaProducto().actualizarPesoProducto().ToString(), tipoConexion);
        }   
        /// <summary>
        /// Merges a product's pending deliveries from two sources: first the database chosen by
        /// tipoConexion, filtered by the current branch, then always the Frentes database. Frentes
        /// rows get "FR-" in front of consecutivo so both kinds can be told apart in one list.
        /// Returns null, not an empty list, when neither query returns rows.
        /// </summary>
        public List<EntregaPendiente> entregasPendientes(long idProducto, TipoConexion tipoConexion) {
            List<EntregaPendiente> entregasPendientes = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // idProducto is passed to the query builder as well as bound as a parameter.
            DataTable dt = ExecuteReaderParameters(new ConsultaProducto().entregasPendientes(idProducto).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0) {
                entregasPendientes = new List<EntregaPendiente>();
                foreach (DataRow row in dt.Rows) { 
                    entregasPendientes.Add(new EntregaPendiente() { 
                        idProducto = long.Parse(row["idProducto"].ToString())
                        , consecutivo = row["consecutivo"].ToString()
                        , numeroViaje = int.Parse(row["numeroViaje"].ToString())
                        , cantidad = double.Parse(row["cantidad"].ToString())
                         , estatus = (FlujoPedido)int.Parse(row["estatus"].ToString()) }); }
            }
            // The parameters list still holds @idProducto and @idSucursal from the first query and
            // is reused unchanged for the Frentes query.
            dt = ExecuteReaderParameters(new ConsultaProducto().entregasPendientesFrentes(idProducto).ToString(), TipoConexion.Frentes);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Created here when the first query found nothing, so Frentes rows alone still
                // produce a list.
                if (entregasPendientes == null) { entregasPendientes = new List<EntregaPendiente>(); }
                foreach (DataRow row in dt.Rows)
                {
                    // Same mapping as above except for the prefix: consecutivo 154 becomes
                    // "FR-154".
                    entregasPendientes.Add(new EntregaPendiente()
                    {
                        idProducto = long.Parse(row["idProducto"].ToString())
                        , consecutivo = "FR-" + row["consecutivo"].ToString()
                        , numeroViaje = int.Parse(row["numeroViaje"].ToString())
                        , cantidad = double.Parse(row["cantidad"].ToString())
                        , estatus = (FlujoPedido)int.Parse(row["estatus"].ToString())
                    });
                }
            }
            return entregasPendientes;
        }
    }
}
