/*
 * Builds SQL for the product catalog and for each branch's stock. It inserts and updates products
 * and their branch rows, and reads the catalog or a single product with the branch's stock. It
 * also finds products by code, handles product comments, and lists pending shipments and negative
 * stock. Global data sits in Tablas.PRODUCTO; branch data sits in Tablas.PRODUCTO_SUCURSAL, keyed
 * by idProducto and idSucursal. Reads left join the branch row, so a product with no row there
 * shows 0 stock. Callers bind the @ parameters.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaProducto
    {
        public StringBuilder actualizarPrecioProducto()
        {
            // The sale and purchase prices change together with the audit fields.
            return new StringBuilder(string.Format("update {0} set precioVenta=@precioVenta, precioCompra=@precioCompra, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion where idProducto=@idProducto", Tablas.PRODUCTO));
        }

        public StringBuilder actualizarPrecioCompraProducto()
        {
            return new StringBuilder(string.Format("update {0} set precioCompra=@precioCompra, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion where idProducto=@idProducto", Tablas.PRODUCTO));
        }

        public StringBuilder actualizarPesoProducto()
        {
            // Only the weight changes; no audit field is touched.
            return new StringBuilder(string.Format("update {0} set peso=@peso where idProducto=@idProducto", Tablas.PRODUCTO));
        }

        public StringBuilder guardarProducto()
        {
            // Every product column is inserted, including existencia and idUbicacion, which this
            // table also keeps.
            return new StringBuilder(string.Format("insert into {0} (idProducto, codigoInterno, codigoBarra, descripcion, descripcion2, precioVenta, precioCompra, cantidadVenta, idLinea, idSublinea, idMarca, idProveedor, " +
                "reorden, existencia, idUbicacion, productoReferencia, codigoCompuesto, diasEntregaProveedor, diasSeguridad, cicloRevision, minimo, maximo, clasificacion, promedioVentaDiario, restriccionCompra, " +
                "idUnidadCompra, idDisponibilidadProducto, idUnidadMedida, porcentajePrecio, disponibleEnSucursal, esPropio, esEstacionario, aplicaIva, estatus, usuarioCreacion, fechaCreacion, fechaModificacion, " +
                "usuarioModificacion, codigoFiscal, idUnidad, objImpuesto, impuesto, tipoFactor, tasaCuota, peso) values (@idProducto, @codigoInterno, @codigoBarra, @descripcion, @descripcion2, @precioVenta, " +
                "@precioCompra, @cantidadVenta, @idLinea, @idSublinea, @idMarca, @idProveedor, @reorden, @existencia, @idUbicacion, @productoReferencia, @codigoCompuesto, @diasEntregaProveedor, @diasSeguridad, " +
                "@cicloRevision, @minimo, @maximo, @clasificacion, @promedioVentaDiario, @restriccionCompra, @idUnidadCompra, @idDisponibilidadProducto, @idUnidadMedida, @porcentajePrecio, @disponibleEnSucursal, " +
                "@esPropio, @esEstacionario, @aplicaIva, @estatus, @usuarioCreacion, @fechaCreacion, @fechaModificacion, @usuarioModificacion, @codigoFiscal, @idUnidad, @objImpuesto, @impuesto, @tipoFactor, " +
                "@tasaCuota, @peso)", Tablas.PRODUCTO));
        }

        /// <summary>
        /// Actualiza el producto; lo que llega de la actualización por internet no toca los datos propios de la sucursal (existencia, ubicación, abasto)
        /// </summary>
        public StringBuilder actualizarProducto(bool vieneDeActualizacionInternet)
        {
            // {1} goes after peso and before the where clause. From an internet update it is
            // empty, so stock, location, replenishment settings and availability flags keep their
            // values.
            return new StringBuilder(string.Format("update {0} set codigoInterno=@codigoInterno, codigoBarra=@codigoBarra, descripcion=@descripcion, descripcion2=@descripcion2, precioVenta=@precioVenta, " +
                "precioCompra=@precioCompra, cantidadVenta=@cantidadVenta, idLinea=@idLinea, idSublinea=@idSublinea, idMarca=@idMarca, idProveedor=@idProveedor, reorden=@reorden, " +
                "productoReferencia=@productoReferencia, codigoCompuesto=@codigoCompuesto, idUnidadCompra=@idUnidadCompra, idUnidadMedida=@idUnidadMedida, porcentajePrecio=@porcentajePrecio, " +
                "aplicaIva=@aplicaIva, estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, codigoFiscal=@codigoFiscal, idUnidad=@idUnidad, " +
                "objImpuesto=@objImpuesto, impuesto=@impuesto, tipoFactor=@tipoFactor, tasaCuota=@tasaCuota, peso=@peso{1} where idProducto=@idProducto", Tablas.PRODUCTO,
                vieneDeActualizacionInternet ? "" : ", existencia=@existencia, idUbicacion=@idUbicacion, diasEntregaProveedor=@diasEntregaProveedor, diasSeguridad=@diasSeguridad, cicloRevision=@cicloRevision, " +
                "minimo=@minimo, maximo=@maximo, clasificacion=@clasificacion, promedioVentaDiario=@promedioVentaDiario, restriccionCompra=@restriccionCompra, " +
                "idDisponibilidadProducto=@idDisponibilidadProducto, disponibleEnSucursal=@disponibleEnSucursal, esPropio=@esPropio, esEstacionario=@esEstacionario"));
        }

        public StringBuilder guardarProductoSucursal()
        {
            return new StringBuilder(string.Format("insert into {0} (idProducto, idSucursal, reorden, existencia, idUbicacion, clasificacion, estatus, fechaModificacion, promedioVentaDiario, multiplo, capacidadMaxima) " +
                "values (@idProducto, @idSucursal, @reorden, @existencia, @idUbicacion, @clasificacion, @estatus, @fechaModificacion, @promedioVentaDiario, @multiplo, @capacidadMaxima)", Tablas.PRODUCTO_SUCURSAL));
        }

        public StringBuilder actualizarProductoSucursal()
        {
            // clasificacion and promedioVentaDiario are set on insert but not changed here.
            return new StringBuilder(string.Format("update {0} set reorden=@reorden, existencia=@existencia, idUbicacion=@idUbicacion, estatus=@estatus, fechaModificacion=@fechaModificacion, " +
                "multiplo=@multiplo, capacidadMaxima=@capacidadMaxima where idProducto=@idProducto and idSucursal=@idSucursal", Tablas.PRODUCTO_SUCURSAL));
        }

        /// <summary>
        /// Productos activos con la existencia y la zona (clave de ubicación) en la sucursal @idSucursal, y si tienen promoción vigente, paquete (por código) o comentarios
        /// </summary>
        public StringBuilder obtenerCatalogoProducto()
        {
            // The branch condition sits inside the left join, so a product with no row in
            // @idSucursal still appears, with existencia 0 and zona ''. tienePromo is 'SI' only
            // for a promotion on this base product with estatus 1 whose validity includes today,
            // counting both ends. esPaquete compares the package code with codigoInterno.
            return new StringBuilder(string.Format("select A.idProducto, A.codigoInterno, A.descripcion, A.descripcion2, A.precioVenta, A.precioCompra, ifnull(B.existencia, 0) as existencia, " +
                "ifnull(C.claveUbicacion, '') as zona, if(exists(select 1 from {3} D where D.productoBase=A.idProducto and D.estatus=1 and curdate() between D.inicioVigencia and D.finVigencia), 'SI', 'NO') as tienePromo, " +
                "if(exists(select 1 from {4} E where E.codigo=A.codigoInterno), 'SI', 'NO') as esPaquete, if(exists(select 1 from {5} F where F.idProducto=A.idProducto), 'SI', 'NO') as tieneComentarios, " +
                "A.fechaModificacion, A.peso from {0} A left join {1} B on (A.idProducto=B.idProducto and B.idSucursal=@idSucursal) left join {2} C on (B.idUbicacion=C.idUbicacion) " +
                "where A.estatus=1 order by A.descripcion", Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL, Tablas.UBICACION, Tablas.PROMOCION, Tablas.PAQUETE, Tablas.COMENTARIO_PRODUCTO));
        }

        /// <summary>
        /// Producto @idProducto con la existencia, el múltiplo y la capacidad máxima de la sucursal @idSucursal
        /// </summary>
        public StringBuilder obtenerProductoPorId()
        {
            // Without a branch row, multiplo and capacidadMaxima come back as 0. idUbicacion comes
            // from the product table, not from the branch row.
            return new StringBuilder(string.Format("select A.idProducto, A.productoReferencia, A.codigoInterno, A.codigoBarra, A.descripcion, A.descripcion2, A.precioVenta, A.precioCompra, A.cantidadVenta, " +
                "A.idLinea, A.idSublinea, A.idMarca, A.idProveedor, A.reorden, ifnull(B.existencia, 0) as existencia, A.idUbicacion, A.codigoCompuesto, A.diasEntregaProveedor, A.diasSeguridad, A.cicloRevision, " +
                "A.minimo, A.maximo, A.clasificacion, A.promedioVentaDiario, A.restriccionCompra, A.idUnidadCompra, A.idDisponibilidadProducto, A.idUnidadMedida, A.porcentajePrecio, A.disponibleEnSucursal, " +
                "A.esPropio, A.esEstacionario, A.aplicaIva, A.estatus, A.usuarioCreacion, A.fechaCreacion, A.fechaModificacion, A.usuarioModificacion, ifnull(B.multiplo, 0) as multiplo, " +
                "ifnull(B.capacidadMaxima, 0) as capacidadMaxima, A.codigoFiscal, A.idUnidad, A.objImpuesto, A.impuesto, A.tipoFactor, A.tasaCuota, A.peso from {0} A " +
                "left join {1} B on (A.idProducto=B.idProducto and B.idSucursal=@idSucursal) where A.idProducto=@idProducto", Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
        }

        public StringBuilder existenciaProductoVenta()
        {
            // No row comes back when the product has no record in the branch.
            return new StringBuilder(string.Format("select existencia from {0} where idProducto=@idProducto and idSucursal=@idSucursal", Tablas.PRODUCTO_SUCURSAL));
        }

        public StringBuilder buscarCodigoInternoBarra(bool validarCodigoInterno)
        {
            // One code is checked per call; any row means the code is already in use.
            return new StringBuilder(string.Format("select idProducto from {0} where {1}", Tablas.PRODUCTO, validarCodigoInterno ? "codigoInterno=@codigoInterno" : "codigoBarra=@codigoBarra"));
        }

        public StringBuilder guardarComentarioProducto()
        {
            return new StringBuilder(string.Format("insert into {0} (idComentarioProducto, idProducto, comentario, fechaCreacion, usuarioCreacion) values (@idComentarioProducto, @idProducto, @comentario, @fechaCreacion, @usuarioCreacion)", Tablas.COMENTARIO_PRODUCTO));
        }

        public StringBuilder eliminarComentarioProducto()
        {
            return new StringBuilder(string.Format("delete from {0} where idComentarioProducto=@idComentarioProducto", Tablas.COMENTARIO_PRODUCTO));
        }

        /// <summary>
        /// Envíos de la sucursal @idSucursal con el producto que no se han entregado ni cancelado
        /// </summary>
        public StringBuilder entregasPendientes(long idProducto)
        {
            // idProducto and both status values are written into the text. Only shipments whose
            // origin branch is @idSucursal are listed.
            return new StringBuilder(string.Format("select A.idProducto, B.consecutivo, B.numeroViaje, A.cantidadEnviar as cantidad, B.estatus from {0} A inner join {1} B on (A.idEnvio=B.idEnvio) " +
                "where A.idProducto={2} and B.idSucursalOrigen=@idSucursal and B.estatus not in ({3},{4}) order by B.consecutivo, B.numeroViaje", Tablas.PRODUCTO_ENVIO, Tablas.ENVIO, idProducto, (int)FlujoPedido.ENTREGADO, (int)FlujoPedido.CANCELADO));
        }

        /// <summary>
        /// Lo mismo en la base de los frentes (conexión Frentes), de todas sus sucursales
        /// </summary>
        public StringBuilder entregasPendientesFrentes(long idProducto)
        {
            // Same query with no branch filter.
            return new StringBuilder(string.Format("select A.idProducto, B.consecutivo, B.numeroViaje, A.cantidadEnviar as cantidad, B.estatus from {0} A inner join {1} B on (A.idEnvio=B.idEnvio) " +
                "where A.idProducto={2} and B.estatus not in ({3},{4}) order by B.consecutivo, B.numeroViaje", Tablas.PRODUCTO_ENVIO, Tablas.ENVIO, idProducto, (int)FlujoPedido.ENTREGADO, (int)FlujoPedido.CANCELADO));
        }

        /// <summary>
        /// Productos de la sucursal @idSucursal con existencia negativa
        /// </summary>
        public StringBuilder inventarioNegativo()
        {
            // Only branch rows whose stock is below zero are listed, and the inner join requires a
            // matching product.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, S.existencia from {0} S inner join {1} P on (P.idProducto=S.idProducto) where S.idSucursal=@idSucursal and S.existencia<0 order by P.descripcion",
                Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO));
        }
    }
}
