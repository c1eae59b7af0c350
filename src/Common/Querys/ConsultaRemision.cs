/*
 * Builds the SQL text, as StringBuilder values, that reads and changes remisiones, their product
 * lines, their per-trip rows in the flow table and their comments. Most methods pick text
 * fragments from C# arguments or from enum values cast to int, and leave @-named parameters for
 * the caller to bind. Some return two statements separated by semicolons, so the connection that
 * runs them must accept several statements in one command. The flow update, replicate and
 * rehabilitate methods all work on the flow rows keyed by idRemision and numeroViaje.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaRemision
    {
        public StringBuilder buscarRemision(RemisionDTO remisionDTO)
        {
            // The id filter wins whenever idRemision is non-zero.
            string filtro = "A.idRemision=@idRemision";
            if (remisionDTO.idRemision == 0)
            {
                // With id 0, a positive consecutivo is searched within the branch, and otherwise
                // the quote number is used. For example, idRemision 0 with consecutivo 0 filters
                // on numeroCotizacion and idSucursal, so those two parameters must be bound.
                filtro = remisionDTO.consecutivo > 0 ? "A.consecutivo=@consecutivo and A.idSucursal=@idSucursal" : "A.numeroCotizacion=@numeroCotizacion and A.idSucursal=@idSucursal";
            }
            // A.* returns every remision column. The left join keeps a remision whose branch row
            // is missing, and its abreviatura comes back as ''.
            return new StringBuilder(string.Format("select A.*, ifnull(B.abreviatura,'') as abreviatura from {0} A left join {1} B on (A.idSucursal=B.idSucursal) where {2}",
                Tablas.REMISION, Tablas.SUCURSAL, filtro));
        }

        public StringBuilder buscarProductosRemision(bool soloLectura)
        {
            // nullif turns an empty line description into null, so ifnull falls back to the
            // catalog description; the line's own text wins only when it has content.
            // tmpPrecioVenta carries the current catalog price next to the price that was sold.
            return new StringBuilder(string.Format("select A.idProductoRemision,A.idRemision,A.idProducto,A.cantidad,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,A.atipica,A.consecutivoPromocion," +
                "A.idIncidenciaCliente,A.precioCompra,A.idProductoPromocion,ifnull(nullif(A.descripcion,''),B.descripcion) as descripcion,B.codigoInterno,B.productoReferencia,B.cantidadVenta,B.peso,B.precioVenta as tmpPrecioVenta " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idRemision=@idRemision order by A.idProductoRemision", Tablas.PRODUCTO_REMISION, Tablas.PRODUCTO));
        }

        public StringBuilder buscarNumeroFlujosRemisionEnvioNew(string tabla)
        {
            // Counts the remision's trips in the given table, and how many of them are in the
            // Entregado state. sum over a comparison counts the matches, and ifnull turns the null
            // sum of zero rows into 0. Example: 3 rows with 2 delivered gives numeroDeViajes 3 and
            // cuantosEntregados 2. For the envio table only rows with tipo 0 are counted.
            return new StringBuilder(string.Format("select count(*) as numeroDeViajes, ifnull(sum(estatus={1}),0) as cuantosEntregados from {0} where idRemision=@idRemision{2}",
                tabla, (int)FlujoPedido.Entregado, tabla == Tablas.ENVIO ? " and tipo=0" : ""));
        }

        /// <summary>
        /// Pasa el flujo del pedido @idRemision al estatus dado con los datos de ese paso; numeroViaje 0: todos sus viajes.
        /// Lo usan la remisión y la renta: los datos que solo uno de los dos manda quedan como estaban (ifnull) si el otro no los manda;
        /// Frente es para la remisión el cliente que se lleva el pedido y para la renta la entrega en el frente.
        /// </summary>
        public StringBuilder updateFlujoPedido(FlujoPedido estatus, int numeroViaje = 0)
        {
            // These are the extra SET columns for each state. A state not listed in the switch
            // leaves datos empty, so only estatus changes.
            string datos = "";
            switch (estatus)
            {
                case FlujoPedido.Impreso: datos = ",fechaImpreso=@fechaImpreso,impresora=@impresora"; break;
                case FlujoPedido.Proceso: datos = ",fechaProceso=@fechaProceso,areaAsignada=ifnull(@areaAsignada,areaAsignada)"; break;
                case FlujoPedido.Cargando: datos = ",fechaCargando=@fechaCargando"; break;
                case FlujoPedido.Ruta: datos = ",fechaRuta=@fechaRuta,chofer=@chofer,checador=@checador,idCamion=@idCamion,observacionSalida=@observacionSalida,costoViaje=@costoViaje"; break;
                case FlujoPedido.Entregado: datos = ",fechaEntregado=@fechaEntregado,observacionEntrega=@observacionEntrega,kmInicial=ifnull(@kmInicial,kmInicial),kmFinal=ifnull(@kmFinal,kmFinal)," +
                    "llegadaCliente=ifnull(@llegadaCliente,llegadaCliente),salidaCliente=ifnull(@salidaCliente,salidaCliente)"; break;
                case FlujoPedido.Cancelado: datos = ",fechaCancelado=@fechaCancelado,motivoCancelacion=@motivoCancelacion,usuarioCancelado=@usuarioCancelado"; break;
                case FlujoPedido.ClienteLleva: datos = ",fechaClienteLleva=@fechaClienteLleva"; break;
                // Unlike Oficina below, every Frente column is wrapped in ifnull, so a parameter
                // bound as null keeps the stored value, while Oficina always overwrites
                // fechaFrente and idSucursalFrente.
                case FlujoPedido.Frente: datos = ",fechaClienteLleva=ifnull(@fechaClienteLleva,fechaClienteLleva),fechaFrente=ifnull(@fechaFrente,fechaFrente),idSucursalFrente=ifnull(@idSucursalFrente,idSucursalFrente)"; break;
                case FlujoPedido.Oficina: datos = ",fechaFrente=@fechaFrente,idSucursalFrente=@idSucursalFrente"; break;
                case FlujoPedido.NoEntregado: datos = ",fechaNoEntregado=@fechaNoEntregado,usuarioNoEntregado=@usuarioNoEntregado,observacionNoEntregado=@observacionNoEntregado"; break;
            }
            // The enum's int value is written inline as the new estatus. A numeroViaje of 0 or
            // less updates every trip row of the remision; a positive value also needs
            // @numeroViaje bound.
            return new StringBuilder(string.Format("update {0} set estatus={1}{2} where idRemision=@idRemision{3}", Tablas.FLUJO_REMISION, (int)estatus, datos,
                numeroViaje > 0 ? " and numeroViaje=@numeroViaje" : ""));
        }

        public StringBuilder generarRemision()
        {
            // Sets the consecutivo, the status, the comments and the dates of an existing remision
            // row, found by @idRemision.
            return new StringBuilder(string.Format("update {0} set consecutivo=@consecutivo,estatus=@estatus,comentarios=@comentarios,fechaCreacion=@fechaCreacion,fechaEntrega=@fechaEntrega where idRemision=@idRemision", Tablas.REMISION));
        }

        public StringBuilder rehabilitar(bool pagado, bool impreso)
        {
            // Two statements in one text. The remision goes back to Pagada or Generada depending
            // on pagado, and all of its flow rows go back to Impreso or Generado depending on
            // impreso. Both statements clear the cancellation reason, user and date. The user
            // column is named differently in each table, so each statement names its own.
            return new StringBuilder(string.Format("update {0} set estatus={2},motivoCancelacion=null,usuarioCancelacion=null,fechaCancelacion='0001-01-01',tipoCancelacion=0 where idRemision=@idRemision; " +
                "update {1} set estatus={3},motivoCancelacion=null,usuarioCancelado=null,fechaCancelado='0001-01-01' where idRemision=@idRemision",
                Tablas.REMISION, Tablas.FLUJO_REMISION, (int)(pagado ? EstatusVentas.Pagada : EstatusVentas.Generada), (int)(impreso ? FlujoPedido.Impreso : FlujoPedido.Generado)));
        }

        public StringBuilder listaPresupuestosRemisiones(RemisionDTO remisionDTO)
        {
            // date() on both sides compares only calendar days, so the whole last day is included.
            // A null tipoRemision lists every type; otherwise its idTipo is written into the text
            // as a number.
            return new StringBuilder(string.Format("select A.idRemision,A.numeroCotizacion,A.consecutivo,concat_ws(' ',C.nombre,C.apellidoPaterno,C.apellidoMaterno) as cliente,A.total as monto,A.atiende,A.fechaCreacion as fecha,A.estatus " +
                "from {0} A left join {1} B on (A.idCliente=B.idCliente) left join {2} C on (B.idPersona=C.idPersona) where date(A.fechaCreacion) between date(@fechaInicio) and date(@fechaFin){3} order by A.fechaCreacion",
                Tablas.REMISION, Tablas.CLIENTE, Tablas.PERSONA, remisionDTO.tipoRemision != null ? " and A.tipo=" + remisionDTO.tipoRemision.idTipo : ""));
        }

        public StringBuilder obtenerConceptosRemision()
        {
            // Returns rows shaped as invoice concepts, with unit key and name taken from
            // cfdi_unidad. Lines with a total of 0 or less, and products with an empty or null
            // fiscal code, are left out. A missing unit comes back as ''.
            return new StringBuilder(string.Format("select A.idRemision,A.idProducto,B.codigoFiscal as ClaveProdServ,B.codigoInterno as NoIdentificacion,A.cantidad as Cantidad," +
                "ifnull(nullif(A.descripcion,''),B.descripcion) as Descripcion,ifnull(U.clave,'') as ClaveUnidad,ifnull(U.unidad,'') as Unidad,A.precio as ValorUnitario,A.importe as Importe,A.descuento as Descuento," +
                "A.iva as montoImpuesto,B.objImpuesto as ObjetoImp,B.impuesto as Impuesto,B.tipoFactor as TipoFactor,B.tasaCuota as TasaOCuota " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) left join cfdi_unidad U on (B.idUnidad=U.idUnidad) where A.idRemision=@idRemision and A.total>0 and ifnull(B.codigoFiscal,'')<>''",
                Tablas.PRODUCTO_REMISION, Tablas.PRODUCTO));
        }

        public StringBuilder replicarFlujo(int numeroViaje)
        {
            // Copies trip 1's flow row as a new row numbered numeroViaje. It keeps the state and
            // the saved and print data, sets driver, checker, truck and front branch to -1, and
            // takes esFaltante and pagado from parameters. If trip 1 does not exist, nothing is
            // inserted.
            return new StringBuilder(string.Format("insert into {0} (idRemision,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,chofer,checador,idCamion,idSucursalFrente,numeroViaje,esFaltante,pagado) " +
                "select idRemision,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,-1,-1,-1,-1,{1},@esFaltante,@pagado from {0} where idRemision=@idRemision and numeroViaje=1",
                Tablas.FLUJO_REMISION, numeroViaje));
        }

        public StringBuilder cambiarDatos(bool cambiarEnvioExpress, bool cambiarMontos, bool vieneDeEnvio)
        {
            StringBuilder consulta = new StringBuilder(string.Format("update {0} set fechaEntrega=@fechaEntrega,entrega=@entrega,comentarios=@comentarios,esTransferencia=@esTransferencia," +
                "equipoDeSeguridad=@equipoDeSeguridad,canal=@canal,tipo=@tipo,mejoravit=@mejoravit,recibe=@recibe,idCliente=@idCliente,idDomicilio=@idDomicilio", Tablas.REMISION));
            // Delivery charge fields are written only when the caller says they changed.
            if (cambiarEnvioExpress)
            {
                consulta.Append(",envioExpress=@envioExpress,envio=@envio,envioDomingo=@envioDomingo");
            }
            // Amounts are written only when asked, so an edit that leaves the totals alone does
            // not need @iva, @monto or @total.
            if (cambiarMontos)
            {
                consulta.Append(",iva=@iva,monto=@monto,total=@total");
            }
            // The where also requires a matching consecutivo, so a wrong @consecutivo updates no
            // row. The closing semicolon lets a second statement follow.
            consulta.Append(" where idRemision=@idRemision and consecutivo=@consecutivo;");
            if (vieneDeEnvio)
            {
                // Copies the new delivery date and comments to the envio rows of the same
                // remision, in the same command.
                consulta.Append(string.Format("update {0} set fechaEntrega=@fechaEntrega,comentarios=@comentarios where idRemision=@idRemision;", Tablas.ENVIO));
            }
            return consulta;
        }

        public StringBuilder guardarComentarios(int idComentarioRemision)
        {
            // A positive id updates only that comment's text. Zero or less inserts a new comment,
            // which needs the remision, user, date and elemento parameters.
            if (idComentarioRemision > 0)
            {
                return new StringBuilder(string.Format("update {0} set comentarios=@comentarios where idComentarioRemision=@idComentarioRemision", Tablas.COMENTARIO_REMISION));
            }
            return new StringBuilder(string.Format("insert into {0} (idRemision,comentarios,usuarioCreacion,fechaCreacion,elemento) values (@idRemision,@comentarios,@usuarioCreacion,@fechaCreacion,@elemento)", Tablas.COMENTARIO_REMISION));
        }

        public StringBuilder listaComentarios(Elemento elemento)
        {
            // The elemento enum is written inline as its int value. Comments with the same
            // creation time are ordered by id, so the order does not change between calls.
            return new StringBuilder(string.Format("select idComentarioRemision,idRemision,comentarios,usuarioCreacion,fechaCreacion,elemento from {0} where idRemision=@idRemision and elemento={1} order by fechaCreacion,idComentarioRemision",
                Tablas.COMENTARIO_REMISION, (int)elemento));
        }

        public StringBuilder obtenerInformacionPago(long idSucursal)
        {
            // The branch filter is added only for a positive idSucursal. sucursalPago is '' when
            // no payment branch matches.
            return new StringBuilder(string.Format("select A.estatus,ifnull(B.descripcion,'') as sucursalPago from {0} A left join {1} B on (A.sucursalPago=B.idSucursal) where A.idRemision=@idRemision{2}",
                Tablas.REMISION, Tablas.SUCURSAL, idSucursal > 0 ? " and A.idSucursal=@idSucursal" : ""));
        }

        public StringBuilder buscarCotizacionesVigentes()
        {
            // Lists the client's quotes that are still Cotizada and never got a consecutivo,
            // newest first. dias is the day difference from creation to now; a quote made three
            // days ago gives 3.
            return new StringBuilder(string.Format("select numeroCotizacion,fechaCreacion,atiende,datediff(now(),fechaCreacion) as dias from {0} where idCliente=@idCliente and estatus={1} and consecutivo=0 order by fechaCreacion desc",
                Tablas.REMISION, (int)EstatusVentas.Cotizada));
        }

        public StringBuilder asignacionesUsuario(bool todos)
        {
            return new StringBuilder(string.Format("select B.consecutivo as Consecutivo,A.estatus as Estatus,A.chofer as Chofer,A.fechaGuardado as Fecha from {0} A inner join {1} B on (A.idRemision=B.idRemision) " +
                "where A.usuarioAsignado=@usuario{2} order by A.fechaGuardado,A.numeroViaje", Tablas.FLUJO_REMISION, Tablas.REMISION, todos ? "" : " and A.estatus not in (5,6,7,8,9,10,11,12,13,14)"));
        }
    }
}
