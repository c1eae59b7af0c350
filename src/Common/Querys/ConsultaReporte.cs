/*
 * Builds the SQL text behind the report screens as StringBuilder values, which the repository runs
 * after binding @-named parameters such as @idSucursal, @fechaInicio and @fechaFin. Private
 * helpers build shared pieces: name expressions, quoted literals, optional and-clauses, and select
 * or union subqueries over sales, product lines, driver trips, pending deliveries and red folios.
 * The public methods wrap those pieces with joins, grouping and order. C# flags and ids decide
 * which fragments are inserted, so one method can serve several variants of a report. Positive ids
 * are often written in as numbers, while text values are either bound or quoted through the
 * quoting helper.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de RepositorioReporte. Cancelados: estatus 4 de ticket, remisión y traspaso; flujo de pedidos: 5 entregado, 6 cancelado.
    /// </summary>
    public class ConsultaReporte
    {
        /// <summary>
        /// Flow states kept as text so they can be concatenated straight into the SQL of the
        /// tablero, logistics and pending queries.
        /// </summary>
        private const string ENTREGADO = "5", CANCELADO = "6";

        private static string nombre(string alias)
        {
            // ifnull on each part stops one null part from making the whole concat null, and trim
            // removes only the outer spaces. Example: nombre 'A', apellidoPaterno null and
            // apellidoMaterno 'B' gives 'A  B', with two inner spaces left.
            return string.Format("trim(concat(ifnull({0}.nombre,''),' ',ifnull({0}.apellidoPaterno,''),' ',ifnull({0}.apellidoMaterno,'')))", alias);
        }

        private static string texto(object valor)
        {
            // Puts the value's ToString inside single quotes. Backslashes are doubled first, then
            // single quotes are doubled, so a'b becomes 'a''b'. A DBNull cell gives '', and a null
            // reference throws on ToString.
            return "'" + valor.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        private static string filtroUsuarios(string columna, IEnumerable<string> usuarios)
        {
            // A null or empty list adds nothing, so every user is included. Otherwise each name is
            // quoted by texto and the names are joined into an in list. Example: u1 and u2 on
            // V.usuarioCreacion give " and V.usuarioCreacion in ('u1','u2')".
            return usuarios == null || !usuarios.Any() ? "" : string.Format(" and {0} in ({1})", columna, string.Join(",", usuarios.Select(texto)));
        }

        private static string filtroProducto(long idProducto, int idLinea)
        {
            // Each clause is added only for a positive id, and both can apply together. The outer
            // query must alias the product table as P.
            return (idProducto > 0 ? string.Format(" and P.idProducto={0}", idProducto) : "") + (idLinea > 0 ? string.Format(" and P.idLinea={0}", idLinea) : "");
        }

        /// <summary>
        /// Ventas no canceladas de tickets (elemento 2) y remisiones (elemento 1) creadas entre inicio y fin: usuarioCreacion, elemento, fecha, idSucursal, total
        /// </summary>
        private static string ventas(string inicio, string fin)
        {
            // inicio and fin are inserted as raw SQL, so callers pass either an @-parameter name
            // or a date literal already quoted by texto. The ticket's monto column is mapped to
            // total so both halves line up. union all keeps duplicate rows, so the counts stay
            // exact. No branch filter is applied here.
            return string.Format("select usuarioCreacion, 2 as elemento, fechaCreacion as fecha, idSucursal, monto as total from {0} where estatus<>4 and date(fechaCreacion) between {2} and {3} " +
                "union all select usuarioCreacion, 1, fechaCreacion, idSucursal, total from {1} where estatus<>4 and date(fechaCreacion) between {2} and {3}", Tablas.TICKET, Tablas.REMISION, inicio, fin);
        }

        /// <summary>
        /// Productos vendidos en tickets y remisiones no cancelados de @idSucursal entre inicio y fin: elemento, fecha, idProducto, cantidad, total
        /// </summary>
        private static string ventasProducto(string inicio, string fin)
        {
            // Unlike ventas, both halves are fixed to @idSucursal, so every caller must bind it.
            // Each row is one product line, so a ticket with three lines gives three rows.
            return string.Format("select 2 as elemento, A.fechaCreacion as fecha, B.idProducto, B.cantidad, B.total from {0} A inner join {1} B on (B.idTicket=A.idTicket) " +
                "where A.idSucursal=@idSucursal and A.estatus<>4 and date(A.fechaCreacion) between {4} and {5} " +
                "union all select 1, A.fechaCreacion, B.idProducto, B.cantidad, B.total from {2} A inner join {3} B on (B.idRemision=A.idRemision) " +
                "where A.idSucursal=@idSucursal and A.estatus<>4 and date(A.fechaCreacion) between {4} and {5}", Tablas.TICKET, Tablas.PRODUCTO_TICKET, Tablas.REMISION, Tablas.PRODUCTO_REMISION, inicio, fin);
        }

        #region Inventario

        public StringBuilder reporteCalendarioConteo(TipoReporte tipoReporte, bool muestraExistencia, bool mostrarProductosReferenciados, string claveUbicacion)
        {
            // Maps the report type to the stored class letter: Semanal to A, Mensual to B and
            // Anual to C. Any other type leaves the letter empty, and then no class filter is
            // added.
            string clasificacion = tipoReporte == TipoReporte.Semanal ? "A" : tipoReporte == TipoReporte.Mensual ? "B" : tipoReporte == TipoReporte.Anual ? "C" : "";
            // {0} adds the stock column only when asked. conteo is always an empty column for the
            // manual count. Referenced products are dropped unless they are requested. The
            // location filter is added only for a non-blank key; because U is left-joined,
            // products with no location fail that filter.
            return new StringBuilder(string.Format("select ifnull(U.claveUbicacion,'') as ubicacion, P.codigoInterno, P.descripcion, ifnull(S.clasificacion,'') as clasificacion, {0}'' as conteo " +
                "from {1} S inner join {2} P on (P.idProducto=S.idProducto) left join {3} U on (U.idUbicacion=S.idUbicacion) where S.idSucursal=@idSucursal and S.estatus=1{4}{5}{6} order by ubicacion, P.descripcion",
                muestraExistencia ? "S.existencia, " : "", Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO, Tablas.UBICACION,
                mostrarProductosReferenciados ? "" : " and P.productoReferencia=0",
                clasificacion.Length == 0 ? "" : string.Format(" and S.clasificacion='{0}'", clasificacion),
                string.IsNullOrWhiteSpace(claveUbicacion) ? "" : " and U.claveUbicacion=@claveUbicacion"));
        }

        /// <summary>
        /// Productos cuyo punto de reorden difiere del calculado: promedio de venta diario por (días de entrega del proveedor + días de seguridad)
        /// </summary>
        public StringBuilder reporteRecalculo()
        {
            // Worked example: promedioVentaDiario 2.5, diasEntregaProveedor 6 and diasSeguridad 4
            // give round(2.5*10,2) = 25.00. A stored reorden of 25 is left out, and one of 20 is
            // listed.
            string calculado = "round(S.promedioVentaDiario*(P.diasEntregaProveedor+P.diasSeguridad),2)";
            // The same expression is inserted twice, as a column and in the <> filter, so the
            // formula is changed in one place only.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, S.promedioVentaDiario, P.diasEntregaProveedor, P.diasSeguridad, S.reorden, {0} as reordenCalculado " +
                "from {1} S inner join {2} P on (P.idProducto=S.idProducto) where S.idSucursal=@idSucursal and S.estatus=1 and S.reorden<>{0} order by P.descripcion", calculado, Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO));
        }

        /// <summary>
        /// Productos con existencia en o bajo su punto de reorden, con la cantidad para llegar al máximo
        /// </summary>
        public StringBuilder reporteReorden()
        {
            // greatest keeps sugerido at 0 or above. Example: maximo 50 and existencia 12 give 38,
            // while existencia 60 gives 0. Products with reorden 0 are skipped even when their
            // stock is 0.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, S.existencia, S.reorden, P.maximo, greatest(P.maximo-S.existencia,0) as sugerido " +
                "from {0} S inner join {1} P on (P.idProducto=S.idProducto) where S.idSucursal=@idSucursal and S.estatus=1 and S.reorden>0 and S.existencia<=S.reorden order by P.descripcion", Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO));
        }

        public StringBuilder reporteProductos(long idUbicacion)
        {
            // A positive idUbicacion is written in as a number, and 0 lists every location. Line
            // and location names come back as '' when they are missing.
            return new StringBuilder(string.Format("select P.codigoInterno, P.codigoBarra, P.descripcion, ifnull(L.descripcion,'') as linea, ifnull(U.claveUbicacion,'') as ubicacion, P.precioVenta, S.existencia " +
                "from {0} S inner join {1} P on (P.idProducto=S.idProducto) left join {2} L on (L.idLinea=P.idLinea) left join {3} U on (U.idUbicacion=S.idUbicacion) where S.idSucursal=@idSucursal and S.estatus=1{4} order by P.descripcion",
                Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO, Tablas.LINEA, Tablas.UBICACION, idUbicacion > 0 ? string.Format(" and S.idUbicacion={0}", idUbicacion) : ""));
        }

        public StringBuilder reporteProductoAyB()
        {
            // Reads the stored classification of one calendar run and branch, keeping only classes
            // A and B, ordered by the accumulated percentage column. Stock is 0 when the product
            // has no row in the branch.
            return new StringBuilder(string.Format("select C.clasificacion, P.codigoInterno, P.descripcion, C.venta, C.porcentaje, C.sumaPorcentaje, ifnull(S.existencia,0) as existencia " +
                "from {0} C inner join {1} P on (P.idProducto=C.idProducto) left join {2} S on (S.idProducto=C.idProducto and S.idSucursal=C.idSucursal) " +
                "where C.idCalendarioClasificacion=@idCalendarioClasificacion and C.idSucursal=@idSucursal and C.clasificacion in ('A','B') order by C.sumaPorcentaje", Tablas.PRODUCTO_CLASIFICACION, Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
        }

        public StringBuilder reporteMaximosMinimos()
        {
            // situacion compares stock, taken as 0 when there is no branch row, with the product's
            // minimum and maximum. Example: minimo 10 and maximo 40 give BAJO MINIMO for 5 and
            // SOBRE MAXIMO for 45. Both 10 and 40 give EN RANGO, because the bounds themselves
            // count as in range.
            return new StringBuilder(string.Format("select C.clasificacion, P.codigoInterno, P.descripcion, P.minimo, P.maximo, ifnull(S.existencia,0) as existencia, " +
                "case when ifnull(S.existencia,0)<P.minimo then 'BAJO MINIMO' when ifnull(S.existencia,0)>P.maximo then 'SOBRE MAXIMO' else 'EN RANGO' end as situacion " +
                "from {0} C inner join {1} P on (P.idProducto=C.idProducto) left join {2} S on (S.idProducto=C.idProducto and S.idSucursal=C.idSucursal) " +
                "where C.idCalendarioClasificacion=@idCalendarioClasificacion and C.idSucursal=@idSucursal order by C.clasificacion, P.descripcion", Tablas.PRODUCTO_CLASIFICACION, Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
        }

        /// <summary>
        /// Productos referenciados (que descuentan la existencia de otro) con su producto de referencia
        /// </summary>
        public StringBuilder reporteReferenciados()
        {
            // The product table is joined to itself: P is the referenced product and R is its
            // reference. The inner join drops references to products that do not exist. The stock
            // shown is the reference's stock in @idSucursal, 0 when it has no branch row.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, R.codigoInterno as codigoReferencia, R.descripcion as descripcionReferencia, ifnull(S.existencia,0) as existenciaReferencia " +
                "from {0} P inner join {0} R on (R.idProducto=P.productoReferencia) left join {1} S on (S.idProducto=R.idProducto and S.idSucursal=@idSucursal) " +
                "where P.productoReferencia>0 and P.estatus=1 order by R.descripcion, P.descripcion", Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
        }

        /// <summary>
        /// Referencias mal hechas: a un producto que no existe, a sí mismo, a otro referenciado o a uno inactivo
        /// </summary>
        public StringBuilder reporteReferenciadosMal()
        {
            // The where keeps only references that have some problem, and the case labels the
            // first one that matches, in order. A missing row beats a self-reference, which beats
            // a chained reference. Only rows that pass those three checks but have R.estatus other
            // than 1 reach the last label.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, P.productoReferencia, ifnull(R.codigoInterno,'') as codigoReferencia, " +
                "case when R.idProducto is null then 'NO EXISTE' when R.idProducto=P.idProducto then 'SE REFERENCIA A SI MISMO' when R.productoReferencia>0 then 'REFERENCIA A UN REFERENCIADO' else 'REFERENCIA INACTIVA' end as problema " +
                "from {0} P left join {0} R on (R.idProducto=P.productoReferencia) where P.productoReferencia>0 and P.estatus=1 and (R.idProducto is null or R.idProducto=P.idProducto or R.productoReferencia>0 or R.estatus<>1) " +
                "order by P.descripcion", Tablas.PRODUCTO));
        }

        public StringBuilder reporteValorInventario(long idUbicacion)
        {
            // Only positive stock is valued. Example: existencia 4, precioCompra 12.5 and
            // precioVenta 20 give valorCompra 50.00 and valorVenta 80.00. A positive idUbicacion
            // narrows the result to that location.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, S.existencia, P.precioCompra, P.precioVenta, round(S.existencia*P.precioCompra,2) as valorCompra, round(S.existencia*P.precioVenta,2) as valorVenta " +
                "from {0} S inner join {1} P on (P.idProducto=S.idProducto) where S.idSucursal=@idSucursal and S.existencia>0{2} order by P.descripcion",
                Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO, idUbicacion > 0 ? string.Format(" and S.idUbicacion={0}", idUbicacion) : ""));
        }

        /// <summary>
        /// Productos que necesitan precio nuevo: el precio de venta no es el de compra más su porcentaje
        /// </summary>
        public StringBuilder reporteProductosActualizarPrecios()
        {
            // MySQL's / returns a decimal, so a percentage of 30 gives a factor of 1.3. Example:
            // precioCompra 100 gives round(130,2) = 130.00; a precioVenta of 130 is skipped and
            // 125 is listed.
            string calculado = "round(P.precioCompra*(1+P.porcentajePrecio/100),2)";
            // Products with no percentage, and inactive products, are never compared. The
            // calculated expression is inserted both as a column and in the filter.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, P.precioCompra, P.porcentajePrecio, P.precioVenta, {0} as precioCalculado from {1} P " +
                "where P.estatus=1 and P.porcentajePrecio>0 and P.precioVenta<>{0} order by P.descripcion", calculado, Tablas.PRODUCTO));
        }

        /// <summary>
        /// Colonias cuyo flete no es el del parámetro de su rango de kilómetros
        /// </summary>
        public StringBuilder reporteColoniaActualizarPrecios()
        {
            // Each active colony is joined to the parameter row whose kilometer range holds its
            // distance, with both ends inclusive. A colony that falls in two overlapping ranges
            // can appear once per range. A colony in no range is not listed.
            return new StringBuilder(string.Format("select C.idColonia, C.descripcion, C.kilometros, C.flete, C.fleteDomingo, A.envio as fleteParametro, A.envioDomingoFestivo as fleteDomingoParametro " +
                "from {0} C inner join parametro_colonia A on (C.kilometros between A.kmInicial and A.kmFinal) where C.estatus=1 and (C.flete<>A.envio or C.fleteDomingo<>A.envioDomingoFestivo) order by C.descripcion", Tablas.COLONIA));
        }

        public StringBuilder reporteCatalogoContpaq()
        {
            // Lists active products with their fiscal code, unit key, sale price and VAT flag,
            // ordered by internal code. The unit key is '' when the product has no unit.
            return new StringBuilder(string.Format("select P.codigoInterno as codigoProducto, P.descripcion as nombreProducto, P.codigoFiscal as claveSat, ifnull(U.claveUnidadMedida,'') as unidad, P.precioVenta, P.aplicaIva " +
                "from {0} P left join {1} U on (U.idUnidadMedida=P.idUnidadMedida) where P.estatus=1 order by P.codigoInterno", Tablas.PRODUCTO, Tablas.UNIDAD_MEDIDA));
        }

        /// <summary>
        /// Existencia de cada producto al cierre de @fechaFin: la posterior de su último movimiento de almacén hasta ese día
        /// </summary>
        public StringBuilder reporteHistorialInventario()
        {
            // For each product, the correlated subquery finds its latest adjustment on or before
            // @fechaFin, and the outer filter keeps the row with that exact timestamp. Two
            // adjustments that share the latest timestamp both appear. Products with no adjustment
            // by then are left out, and no branch filter is applied.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, A.cantidadPosterior as existencia, A.fecha from {0} A inner join {1} P on (P.idProducto=A.idProducto) " +
                "where A.fecha=(select max(B.fecha) from {0} B where B.idProducto=A.idProducto and date(B.fecha)<=@fechaFin) order by P.descripcion", Tablas.AJUSTES_ALMACEN, Tablas.PRODUCTO));
        }

        #endregion

        #region Ventas

        public StringBuilder reporteVentas(ReporteDTO reporteDTO)
        {
            // Here the dates are formatted as yyyy-MM-dd and quoted with texto instead of bound,
            // so only @idSucursal is bound. sum over a comparison counts rows. Example: a day with
            // 3 tickets totalling 150 and one remision of 400 gives tickets 3, montoTickets 150,
            // remisiones 1, montoRemisiones 400 and total 550.
            return new StringBuilder(string.Format("select date(V.fecha) as fecha, sum(V.elemento=2) as tickets, sum(if(V.elemento=2,V.total,0)) as montoTickets, sum(V.elemento=1) as remisiones, " +
                "sum(if(V.elemento=1,V.total,0)) as montoRemisiones, sum(V.total) as total from ({0}) V where V.idSucursal=@idSucursal group by date(V.fecha) order by fecha",
                ventas(texto(reporteDTO.fechaInicio.ToString("yyyy-MM-dd")), texto(reporteDTO.fechaFin.ToString("yyyy-MM-dd")))));
        }

        public StringBuilder reporteImpresionVentaDiaria()
        {
            // Covers every branch, one row per day and branch. The branch name comes from a left
            // join, so a branch with no row still produces a line, with a null name.
            return new StringBuilder(string.Format("select date(V.fecha) as fecha, S.descripcion as sucursal, sum(V.elemento=2) as tickets, sum(V.elemento=1) as remisiones, sum(V.total) as total " +
                "from ({0}) V left join {1} S on (S.idSucursal=V.idSucursal) group by date(V.fecha), V.idSucursal, S.descripcion order by fecha, sucursal", ventas("@fechaInicio", "@fechaFin"), Tablas.SUCURSAL));
        }

        public StringBuilder reporteDesempenio(List<string> usuariosPermisos)
        {
            // The ventas range takes @fechaCreacion as its start, so the caller binds that name
            // and not @fechaInicio. where 1=1 lets the optional user clause start with and. Sales
            // of every branch are counted.
            return new StringBuilder(string.Format("select V.usuarioCreacion, sum(V.elemento=2) as tickets, sum(V.elemento=1) as remisiones, sum(V.total) as total from ({0}) V where 1=1{1} " +
                "group by V.usuarioCreacion order by total desc", ventas("@fechaCreacion", "@fechaFin"), filtroUsuarios("V.usuarioCreacion", usuariosPermisos)));
        }

        public StringBuilder obtenerUsuariosDesempenio()
        {
            // Uses the same subquery and parameter names as reporteDesempenio, so this list holds
            // exactly the users that report can show, before the permission filter.
            return new StringBuilder(string.Format("select distinct V.usuarioCreacion from ({0}) V order by V.usuarioCreacion", ventas("@fechaCreacion", "@fechaFin")));
        }

        public StringBuilder reporteTicketsCancelados()
        {
            // Filters on cancellation date, not creation date, so a ticket created before the
            // period but cancelled inside it is listed.
            return new StringBuilder(string.Format("select consecutivo, monto, atiende, fechaCreacion, usuarioCancelacion, fechaCancelacion, motivoCancelacion from {0} " +
                "where idSucursal=@idSucursal and estatus=4 and date(fechaCancelacion) between @fechaInicio and @fechaFin order by fechaCancelacion", Tablas.TICKET));
        }

        public StringBuilder reporteRemisionesCanceladas()
        {
            // Like the ticket version, it filters on cancellation date. The client name is built
            // with nombre, so a remision without a client or person row still appears, with an
            // empty name.
            return new StringBuilder(string.Format("select R.consecutivo, {0} as cliente, R.total, R.atiende, R.fechaCreacion, R.usuarioCancelacion, R.fechaCancelacion, R.motivoCancelacion " +
                "from {1} R left join {2} C on (C.idCliente=R.idCliente) left join {3} P on (P.idPersona=C.idPersona) " +
                "where R.idSucursal=@idSucursal and R.estatus=4 and date(R.fechaCancelacion) between @fechaInicio and @fechaFin order by R.fechaCancelacion", nombre("P"), Tablas.REMISION, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Cancelaciones de tickets y remisiones: detallado una fila por elemento, si no los totales por usuario que canceló
        /// </summary>
        public StringBuilder reporteTicketsRemisionesCancelaciones(bool detallado)
        {
            // Both halves filter on branch and cancellation date and produce matching columns; the
            // ticket's monto is renamed total.
            string detalle = string.Format("select 'TICKET' as elemento, consecutivo, monto as total, usuarioCancelacion, fechaCancelacion, motivoCancelacion from {0} " +
                "where idSucursal=@idSucursal and estatus=4 and date(fechaCancelacion) between @fechaInicio and @fechaFin " +
                "union all select 'REMISION', consecutivo, total, usuarioCancelacion, fechaCancelacion, motivoCancelacion from {1} " +
                "where idSucursal=@idSucursal and estatus=4 and date(fechaCancelacion) between @fechaInicio and @fechaFin", Tablas.TICKET, Tablas.REMISION);
            // In the summary form the detail union becomes a subquery, and sums over the elemento
            // comparisons count each kind. Example: a user who cancelled two tickets of 50 and one
            // remision of 300 gets tickets 2, remisiones 1 and total 400.
            return new StringBuilder(detallado ? detalle + " order by fechaCancelacion" :
                "select usuarioCancelacion, sum(elemento='TICKET') as tickets, sum(elemento='REMISION') as remisiones, sum(total) as total from (" + detalle + ") C group by usuarioCancelacion order by usuarioCancelacion");
        }

        public StringBuilder reporteDevoluciones()
        {
            // Lists every devolution of the branch created in the period, whatever its estatus, in
            // consecutive order.
            return new StringBuilder(string.Format("select consecutivo, folio, elemento, consecutivoElemento, monto, atiende, motivo, estatus, usuarioCreacion, fechaCreacion from {0} " +
                "where idSucursal=@idSucursal and date(fechaCreacion) between @fechaInicio and @fechaFin order by consecutivo", Tablas.DEVOLUCION));
        }

        /// <summary>
        /// Remisiones de @idSucursal del cliente, segmento y domicilio (0 = todos), creadas en el periodo o desde el inicio hasta @fechaFin
        /// </summary>
        private static string remisionesCliente(string columnas, string producto, long idCliente, long idSegmentoCliente, long idDomicilio, bool desdeInicio)
        {
            // {1} appends the caller's extra columns, {8} the caller's extra joins, and {9} either
            // an upper bound only or a between range. {10} to {12} add id filters written in as
            // numbers, each only when positive. C is an inner join, so remisiones without a client
            // row are omitted. Cancelled remisiones are not filtered out.
            return string.Format("select R.idRemision, R.atiende, R.numeroCotizacion, R.consecutivo, R.fechaCreacion, R.fechaEntrega, {0} as cliente, ifnull(C.telefono,'') as telefono, R.total, R.tipo, R.estatus, " +
                "ifnull(G.descripcion,'') as segmento, trim(concat(ifnull(D.calle,''),' ',ifnull(D.numero,''),' ',ifnull(K.descripcion,''))) as direccion{1} " +
                "from {2} R inner join {3} C on (C.idCliente=R.idCliente) left join {4} P on (P.idPersona=C.idPersona) left join {5} G on (G.idSegmentoCliente=C.idSegmentoCliente) " +
                "left join {6} D on (D.idDomicilio=R.idDomicilio) left join {7} K on (K.idColonia=D.idColonia){8} where R.idSucursal=@idSucursal and date(R.fechaCreacion) {9}{10}{11}{12} order by R.fechaCreacion desc",
                nombre("P"), columnas, Tablas.REMISION, Tablas.CLIENTE, Tablas.PERSONA, Tablas.SEGMENTO_CLIENTE, Tablas.DOMICILIO, Tablas.COLONIA, producto,
                desdeInicio ? "<=@fechaFin" : "between @fechaInicio and @fechaFin",
                idCliente > 0 ? string.Format(" and R.idCliente={0}", idCliente) : "",
                idSegmentoCliente > 0 ? string.Format(" and C.idSegmentoCliente={0}", idSegmentoCliente) : "",
                idDomicilio > 0 ? string.Format(" and R.idDomicilio={0}", idDomicilio) : "");
        }

        public StringBuilder reporteRemisionesPorCliente(long idCliente, long idSegmentoCliente, long idDomicilio, bool desdeInicio)
        {
            // Adds zone, express flag and channel. zona_colonia is left-joined on both the colony
            // and the remision's branch, so zona is '' when no zone row matches.
            return new StringBuilder(remisionesCliente(", ifnull(Z.zona,'') as zona, if(R.envioExpress,'SI','NO') as esExpress, R.canal",
                " left join zona_colonia Z on (Z.idColonia=D.idColonia and Z.idSucursal=R.idSucursal)", idCliente, idSegmentoCliente, idDomicilio, desdeInicio));
        }

        public StringBuilder reporteRemisionesPorClienteProducto(long idCliente, long idSegmentoCliente, long idDomicilio, bool desdeInicio)
        {
            // The inner joins to the product lines give one row per line, so a remision appears
            // once for each product it holds, and a remision with no lines is left out.
            return new StringBuilder(remisionesCliente(", X.cantidad, X.total as monto, Y.codigoInterno, Y.descripcion as producto",
                string.Format(" inner join {0} X on (X.idRemision=R.idRemision) inner join {1} Y on (Y.idProducto=X.idProducto)", Tablas.PRODUCTO_REMISION, Tablas.PRODUCTO),
                idCliente, idSegmentoCliente, idDomicilio, desdeInicio));
        }

        public StringBuilder reportePorProductoRemisiones(long idProducto, int idLinea)
        {
            // Keeps only the remision rows (elemento 1) of ventasProducto and sums them per
            // product. filtroProducto works because the product table is aliased P.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, sum(V.cantidad) as cantidad, sum(V.total) as total from ({0}) V inner join {1} P on (P.idProducto=V.idProducto) " +
                "where V.elemento=1{2} group by P.idProducto, P.codigoInterno, P.descripcion order by P.descripcion", ventasProducto("@fechaInicio", "@fechaFin"), Tablas.PRODUCTO, filtroProducto(idProducto, idLinea)));
        }

        public StringBuilder reportePorProductoTickets(long idProducto, int idLinea)
        {
            // Same as the remision version, but it keeps the ticket rows (elemento 2).
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, sum(V.cantidad) as cantidad, sum(V.total) as total from ({0}) V inner join {1} P on (P.idProducto=V.idProducto) " +
                "where V.elemento=2{2} group by P.idProducto, P.codigoInterno, P.descripcion order by P.descripcion", ventasProducto("@fechaInicio", "@fechaFin"), Tablas.PRODUCTO, filtroProducto(idProducto, idLinea)));
        }

        public StringBuilder reportePorProductoAmbas(long idProducto, int idLinea)
        {
            // if splits the quantity by source. Example: a product sold 5 in tickets and 3 in
            // remisiones gives cantidadTickets 5, cantidadRemisiones 3 and cantidad 8.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, sum(if(V.elemento=2,V.cantidad,0)) as cantidadTickets, sum(if(V.elemento=1,V.cantidad,0)) as cantidadRemisiones, " +
                "sum(V.cantidad) as cantidad, sum(V.total) as total from ({0}) V inner join {1} P on (P.idProducto=V.idProducto) where 1=1{2} group by P.idProducto, P.codigoInterno, P.descripcion order by P.descripcion",
                ventasProducto("@fechaInicio", "@fechaFin"), Tablas.PRODUCTO, filtroProducto(idProducto, idLinea)));
        }

        /// <summary>
        /// Tickets y remisiones por producto; contabilizando referenciados, lo vendido de un referenciado se suma a su producto de referencia
        /// </summary>
        public StringBuilder reportePorProductoContabilizar(long idProducto, int idLinea, bool contabilizarReferenciados)
        {
            // A is the product actually sold and P is the product the row is credited to. When
            // referenced products are counted, a sale of a product whose productoReferencia is 17
            // is grouped under 17. filtroProducto then applies to P, so filtering by 17 also picks
            // up its referenced products.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, sum(V.cantidad) as cantidad, sum(V.total) as total from ({0}) V inner join {1} A on (A.idProducto=V.idProducto) " +
                "inner join {1} P on (P.idProducto={2}) where 1=1{3} group by P.idProducto, P.codigoInterno, P.descripcion order by P.descripcion", ventasProducto("@fechaInicio", "@fechaFin"), Tablas.PRODUCTO,
                contabilizarReferenciados ? "if(A.productoReferencia>0,A.productoReferencia,A.idProducto)" : "A.idProducto", filtroProducto(idProducto, idLinea)));
        }

        /// <summary>
        /// Productos de las remisiones de frentes que recibió @idSucursal
        /// </summary>
        public StringBuilder reporteProductoFrente(ReporteDTO reporteDTO)
        {
            // exists checks the flow rows without joining them, so a remision with several trips
            // to the branch does not multiply its lines. Only the DTO's product filter is used;
            // the line filter is passed as 0.
            return new StringBuilder(string.Format("select P.codigoInterno, P.descripcion, sum(X.cantidad) as cantidad, sum(X.total) as total from {0} R inner join {1} X on (X.idRemision=R.idRemision) " +
                "inner join {2} P on (P.idProducto=X.idProducto) where R.esFrente=1 and R.estatus<>4 and date(R.fechaCreacion) between @fechaInicio and @fechaFin " +
                "and exists (select 1 from {3} F where F.idRemision=R.idRemision and F.idSucursalFrente=@idSucursal){4} group by P.idProducto, P.codigoInterno, P.descripcion order by P.descripcion",
                Tablas.REMISION, Tablas.PRODUCTO_REMISION, Tablas.PRODUCTO, Tablas.FLUJO_REMISION, filtroProducto(reporteDTO.idProducto, 0)));
        }

        /// <summary>
        /// Partidas marcadas como atípicas de las ventas atípicas del elemento (ticket o remisión)
        /// </summary>
        public StringBuilder reporteVentaAtipica(Elemento elementoAtipico)
        {
            bool ticket = elementoAtipico == Elemento.Ticket;
            // The line table and its key follow the element: ticket lines join on idTicket and
            // remision lines on idRemision. Only lines flagged atipica are returned. V.elemento is
            // compared with the enum's int value.
            return new StringBuilder(string.Format("select V.consecutivo, V.consecutivoElemento, V.fechaElemento, V.comentarios, V.usuarioCreacion, V.fechaCreacion, P.codigoInterno, P.descripcion, X.cantidad, X.total " +
                "from {0} V inner join {1} X on (X.{2}=V.idElemento and X.atipica=1) inner join {3} P on (P.idProducto=X.idProducto) where V.elemento={4} and date(V.fechaCreacion) between @fechaInicio and @fechaFin " +
                "order by V.consecutivo", Tablas.VENTA_ATIPICA, ticket ? Tablas.PRODUCTO_TICKET : Tablas.PRODUCTO_REMISION, ticket ? "idTicket" : "idRemision", Tablas.PRODUCTO, (int)elementoAtipico));
        }

        public StringBuilder graficaCanales(string usuario)
        {
            return new StringBuilder(string.Format("select canal, count(*) as pedidos, sum(total) as total from {0} where estatus<>4 and date(fechaCreacion) between @fechaInicio and @fechaFin{1} group by canal order by canal",
                Tablas.REMISION, string.IsNullOrEmpty(usuario) || usuario == "TODOS" ? "" : " and usuarioCreacion=" + texto(usuario)));
        }

        /// <summary>
        /// Pedidos por día: locales de @idSucursal, o frentes que envió (o recibió) la sucursal
        /// </summary>
        public StringBuilder graficaPedidosLocalesFrentes(bool frentes, List<string> usuariosPermisos, bool frentesRecibidos, bool graficaLocal)
        {
            // There are three cases. With frentes false, the result is the branch's local orders.
            // With frentes but not frentesRecibidos, it is fronts created by the branch. With
            // both, it is fronts whose flow names the branch as the front branch, checked with
            // exists so that several trips do not duplicate the remision.
            string condicion = !frentes ? "R.esFrente=0 and R.idSucursal=@idSucursal" : !frentesRecibidos ? "R.esFrente=1 and R.idSucursal=@idSucursal" :
                string.Format("R.esFrente=1 and exists (select 1 from {0} F where F.idRemision=R.idRemision and F.idSucursalFrente=@idSucursal)", Tablas.FLUJO_REMISION);
            // Cancelled remisiones are excluded, and the days are counted by creation date. The
            // optional user list is added through filtroUsuarios.
            return new StringBuilder(string.Format("select date(R.fechaCreacion) as fecha, count(*) as pedidos, sum(R.total) as total from {0} R where R.estatus<>4 and date(R.fechaCreacion) between @fechaInicio and @fechaFin and {1}{2} " +
                "group by date(R.fechaCreacion) order by fecha", Tablas.REMISION, condicion, filtroUsuarios("R.usuarioCreacion", usuariosPermisos)));
        }

        #endregion

        #region Pedidos, traspasos y logística

        /// <summary>
        /// Pedidos con chofer: locales de @idSucursal o frentes que atendió, con la condición dada sobre el flujo F
        /// </summary>
        private static string pedidosChofer(bool frentes, string condicion)
        {
            // origen is a fixed label cast to char(6), so both FRENTE and LOCAL fit. P is the
            // driver's person and Q is the client's, both built with nombre. There is one row per
            // flow trip, so a remision with two trips can show twice. The condicion argument is
            // inserted as raw SQL.
            return string.Format("select cast('{0}' as char(6)) as origen, R.consecutivo, F.numeroViaje, F.chofer as idChofer, {1} as chofer, {2} as cliente, R.total, F.fechaRuta, F.fechaEntregado, F.estatus " +
                "from {3} R inner join {4} F on (F.idRemision=R.idRemision) left join {5} E on (E.idEmpleado=F.chofer) left join {6} P on (P.idPersona=E.idPersona) " +
                "left join {7} C on (C.idCliente=R.idCliente) left join {6} Q on (Q.idPersona=C.idPersona) where R.estatus<>4 and {8} and {9} order by chofer, F.fechaRuta",
                frentes ? "FRENTE" : "LOCAL", nombre("P"), nombre("Q"), Tablas.REMISION, Tablas.FLUJO_REMISION, Tablas.EMPLEADO, Tablas.PERSONA, Tablas.CLIENTE,
                frentes ? "R.esFrente=1 and F.idSucursalFrente=@idSucursal" : "R.esFrente=0 and R.idSucursal=@idSucursal", condicion);
        }

        public StringBuilder reportePedidosChofer()
        {
            // Any local trip that got a driver and left on route during the period.
            return new StringBuilder(pedidosChofer(false, "F.chofer>0 and date(F.fechaRuta) between @fechaInicio and @fechaFin"));
        }

        public StringBuilder reporteFrentesChofer()
        {
            // Same condition, but for fronts whose flow names @idSucursal as the front branch.
            return new StringBuilder(pedidosChofer(true, "F.chofer>0 and date(F.fechaRuta) between @fechaInicio and @fechaFin"));
        }

        /// <summary>
        /// Pedidos del chofer @idChofer que salieron a ruta el día @fecha
        /// </summary>
        public StringBuilder reporteElementos(bool frentes)
        {
            // The caller binds @idChofer and @fecha instead of a date range; frentes chooses
            // between local orders and fronts.
            return new StringBuilder(pedidosChofer(frentes, "F.chofer=@idChofer and date(F.fechaRuta)=@fecha"));
        }

        public StringBuilder reporteFrentes()
        {
            // One row per trip of fronts received by the branch, selected by the remision's
            // creation date. sucursalOrigen is the branch that created the remision.
            return new StringBuilder(string.Format("select R.consecutivo, F.numeroViaje, S.descripcion as sucursalOrigen, {0} as cliente, R.total, R.fechaEntrega, F.estatus, F.fechaFrente, F.usuarioFrente " +
                "from {1} R inner join {2} F on (F.idRemision=R.idRemision) left join {3} S on (S.idSucursal=R.idSucursal) left join {4} C on (C.idCliente=R.idCliente) left join {5} P on (P.idPersona=C.idPersona) " +
                "where R.esFrente=1 and F.idSucursalFrente=@idSucursal and date(R.fechaCreacion) between @fechaInicio and @fechaFin order by R.consecutivo, F.numeroViaje",
                nombre("P"), Tablas.REMISION, Tablas.FLUJO_REMISION, Tablas.SUCURSAL, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Pedidos sin entregar ni cancelar con entrega en el periodo (tablero)
        /// </summary>
        public StringBuilder reportePedidosTablero()
        {
            // Leaves out trips whose flow is delivered or cancelled, using the shared constants. A
            // remision that is itself cancelled (estatus 4) is also dropped.
            return new StringBuilder(string.Format("select 'REMISION' as elemento, R.consecutivo, F.numeroViaje, {0} as destino, R.fechaEntrega, F.estatus, if(R.envioExpress,'SI','NO') as esExpress " +
                "from {1} R inner join {2} F on (F.idRemision=R.idRemision) left join {3} C on (C.idCliente=R.idCliente) left join {4} P on (P.idPersona=C.idPersona) " +
                "where R.estatus<>4 and F.estatus not in ({5},{6}) and date(R.fechaEntrega) between @fechaInicio and @fechaFin order by R.fechaEntrega",
                nombre("P"), Tablas.REMISION, Tablas.FLUJO_REMISION, Tablas.CLIENTE, Tablas.PERSONA, ENTREGADO, CANCELADO));
        }

        public StringBuilder reporteTraspasosTablero()
        {
            // The columns line up with reportePedidosTablero, with esExpress fixed to NO. destino
            // is the destination branch instead of a client.
            return new StringBuilder(string.Format("select 'TRASPASO' as elemento, T.consecutivo, F.numeroViaje, S.descripcion as destino, T.fechaEntrega, F.estatus, 'NO' as esExpress " +
                "from {0} T inner join {1} F on (F.idTraspaso=T.idTraspaso) left join {2} S on (S.idSucursal=T.idSucursalDestino) " +
                "where T.estatus<>4 and F.estatus not in ({3},{4}) and date(T.fechaEntrega) between @fechaInicio and @fechaFin order by T.fechaEntrega",
                Tablas.TRASPASO, Tablas.FLUJO_TRASPASO, Tablas.SUCURSAL, ENTREGADO, CANCELADO));
        }

        /// <summary>
        /// Rentas de andamio activas que terminan en el periodo
        /// </summary>
        public StringBuilder reporteAndamiosTablero()
        {
            // Lists rentas that are not cancelled and whose end date falls in the period, with the
            // client name built by nombre.
            return new StringBuilder(string.Format("select A.consecutivo, {0} as cliente, A.fechaInicio, A.fechaFin, A.dias, A.total, A.estatus from {1} A left join {2} C on (C.idCliente=A.idCliente) " +
                "left join {3} P on (P.idPersona=C.idPersona) where A.estatus<>4 and date(A.fechaFin) between @fechaInicio and @fechaFin order by A.fechaFin", nombre("P"), Tablas.RENTA, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Remisiones pendientes de pago con entrega en el periodo, con lo pagado y lo que resta
        /// </summary>
        public StringBuilder reportePedidosTableroPagos()
        {
            // Payments are left-joined, with G.estatus=0 inside the join so that remisiones with
            // no payment stay, and then summed per remision. Example: total 500 with payments of
            // 200 and 100 gives pagado 300 and restante 200. With no payments, ifnull gives pagado
            // 0.
            return new StringBuilder(string.Format("select R.consecutivo, {0} as cliente, R.total, ifnull(sum(G.monto),0) as pagado, R.total-ifnull(sum(G.monto),0) as restante, R.fechaEntrega " +
                "from {1} R left join {2} G on (G.idElemento=R.idRemision and G.elemento={3} and G.estatus=0) left join {4} C on (C.idCliente=R.idCliente) left join {5} P on (P.idPersona=C.idPersona) " +
                "where R.estatus<>4 and R.pagado=0 and date(R.fechaEntrega) between @fechaInicio and @fechaFin group by R.idRemision, R.consecutivo, cliente, R.total, R.fechaEntrega order by R.fechaEntrega",
                nombre("P"), Tablas.REMISION, Tablas.PAGO, (int)Elemento.Remision, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Remisiones que aún no salen a ruta (flujo antes de ruta) y cuya entrega ya llegó
        /// </summary>
        public StringBuilder reportePedidosQuemados()
        {
            // It uses curdate, so the result depends on the server's current day and needs no
            // parameters. envioExpress comes back as the strings True or False.
            return new StringBuilder(string.Format("select R.idRemision, R.consecutivo, F.numeroViaje, R.fechaCreacion, R.fechaEntrega, R.usuarioCreacion, R.atiende, if(R.envioExpress,'True','False') as envioExpress, " +
                "R.tipo, ifnull(R.comentarios,'') as comentarios, F.estatus from {0} R inner join {1} F on (F.idRemision=R.idRemision) where R.estatus<>4 and F.estatus<4 and date(R.fechaEntrega)<=curdate() order by R.fechaEntrega",
                Tablas.REMISION, Tablas.FLUJO_REMISION));
        }

        public StringBuilder reporteTraspasos()
        {
            // The branch table is joined twice, once for origin and once for destination.
            // Traspasos of every status are listed.
            return new StringBuilder(string.Format("select T.consecutivo, O.descripcion as origen, D.descripcion as destino, T.total, T.estatus, T.atendio, T.usuarioCreacion, T.fechaCreacion, T.fechaEntrega " +
                "from {0} T left join {1} O on (O.idSucursal=T.idSucursalOrigen) left join {1} D on (D.idSucursal=T.idSucursalDestino) where date(T.fechaCreacion) between @fechaInicio and @fechaFin order by T.consecutivo",
                Tablas.TRASPASO, Tablas.SUCURSAL));
        }

        /// <summary>
        /// Traspasos no cancelados que salieron de @idSucursal: por producto, o por traspaso
        /// </summary>
        public StringBuilder reportePorProductoTraspasos(long idProducto, int idLinea, bool verProductos)
        {
            // verProductos chooses both the select columns and the matching group by and order
            // list, so the two stay in step. In traspaso mode, the destino alias from the select
            // is reused in group by.
            return new StringBuilder(string.Format("select {0}, sum(X.cantidad) as cantidad, sum(X.total) as total from {1} T inner join {2} X on (X.idTraspaso=T.idTraspaso) inner join {3} P on (P.idProducto=X.idProducto) " +
                "left join {4} S on (S.idSucursal=T.idSucursalDestino) where T.idSucursalOrigen=@idSucursal and T.estatus<>4 and date(T.fechaCreacion) between @fechaInicio and @fechaFin{5} group by {6} order by {6}",
                verProductos ? "P.codigoInterno, P.descripcion" : "T.consecutivo, S.descripcion as destino, T.fechaCreacion", Tablas.TRASPASO, Tablas.PRODUCTO_TRASPASO, Tablas.PRODUCTO, Tablas.SUCURSAL,
                filtroProducto(idProducto, idLinea), verProductos ? "P.codigoInterno, P.descripcion" : "T.consecutivo, destino, T.fechaCreacion"));
        }

        public StringBuilder reporteSeguimientoEnvio()
        {
            // One row per envio trip created in the period, with origin and destination branch
            // names and the paid and remaining amounts.
            return new StringBuilder(string.Format("select E.consecutivo, E.numeroViaje, O.descripcion as origen, D.descripcion as destino, E.fechaEntrega, E.estatus, E.total, E.abono, E.restante, E.fechaEntregado, E.usuarioEntregado " +
                "from {0} E left join {1} O on (O.idSucursal=E.idSucursalOrigen) left join {1} D on (D.idSucursal=E.idSucursalDestino) where date(E.fechaCreacion) between @fechaInicio and @fechaFin order by E.consecutivo, E.numeroViaje",
                Tablas.ENVIO, Tablas.SUCURSAL));
        }

        /// <summary>
        /// Entregas por día y usuario que entregó: de frentes que recibe @idSucursalDestino, si no de sus pedidos locales
        /// </summary>
        public StringBuilder graficaLogistica(string usuario, InformacionGrafica informacionGrafica)
        {
            return new StringBuilder(string.Format("select date(F.fechaEntregado) as fecha, F.usuarioEntregado as usuario, count(*) as entregas from {0} F inner join {1} R on (R.idRemision=F.idRemision) " +
                "where F.estatus={2} and date(F.fechaEntregado) between @fechaInicio and @fechaFin and {3}{4} group by date(F.fechaEntregado), F.usuarioEntregado order by fecha, usuario",
                Tablas.FLUJO_REMISION, Tablas.REMISION, ENTREGADO,
                informacionGrafica == InformacionGrafica.Frentes ? "R.esFrente=1 and F.idSucursalFrente=@idSucursalDestino" : "R.esFrente=0 and R.idSucursal=@idSucursalDestino",
                string.IsNullOrEmpty(usuario) || usuario == "TODOS" ? "" : " and F.usuarioEntregado=" + texto(usuario)));
        }

        public StringBuilder obtenerUsuariosLogistica()
        {
            // Excludes null or empty users. No branch filter is applied, so delivering users of
            // every branch are listed.
            return new StringBuilder(string.Format("select distinct usuarioEntregado as usuario from {0} where estatus={1} and date(fechaEntregado) between @fechaInicio and @fechaFin and ifnull(usuarioEntregado,'')<>'' order by usuario",
                Tablas.FLUJO_REMISION, ENTREGADO));
        }

        /// <summary>
        /// Pedidos entregados, cancelados o pendientes (por fecha de entrega, cancelación o entrega programada): remisiones locales de @idSucursal,
        /// frentes que recibe (de @idSucursalOrigen si se filtra el origen) o traspasos que envía; impresoProceso = horas de impreso a proceso
        /// </summary>
        private static string pendientesEntregados(ReporteDTO reporteDTO, bool filtrarOrigen)
        {
            // The DTO flags are checked in order, entregados first: delivered by delivery date,
            // cancelled by cancellation date, otherwise pending by scheduled delivery. Only the
            // pending text contains {0}, which string.Format fills below with T or R; the other
            // two have no braces and pass through unchanged.
            string estado = reporteDTO.esEntregados ? "F.estatus=" + ENTREGADO + " and date(F.fechaEntregado) between @fechaInicio and @fechaFin" :
                reporteDTO.esCancelados ? "F.estatus=" + CANCELADO + " and date(F.fechaCancelado) between @fechaInicio and @fechaFin" :
                "F.estatus not in (" + ENTREGADO + "," + CANCELADO + ") and date({0}.fechaEntrega) between @fechaInicio and @fechaFin";
            // Hours from print to process are the minutes divided by 60. Example: printed at 09:00
            // and in process at 10:30 gives 90/60 = 1.50. The value is 0 when process is not after
            // print, or when the print date is not after the fixed date in the text.
            string horas = "cast(if(F.fechaProceso>F.fechaImpreso and F.fechaImpreso>'2000-01-01',timestampdiff(minute,F.fechaImpreso,F.fechaProceso)/60,0) as decimal(10,2)) as impresoProceso";
            if (reporteDTO.esTraspaso)
            {
                // The traspaso branch returns early, filtering on the origin branch and ignoring
                // the frentes flags.
                return string.Format("select 'TRASPASO' as elemento, T.consecutivo, F.numeroViaje, S.descripcion as destino, T.fechaEntrega, F.estatus, F.fechaEntregado, {0} " +
                    "from {1} T inner join {2} F on (F.idTraspaso=T.idTraspaso) left join {3} S on (S.idSucursal=T.idSucursalDestino) where T.idSucursalOrigen=@idSucursal and {4} order by T.fechaEntrega",
                    horas, Tablas.TRASPASO, Tablas.FLUJO_TRASPASO, Tablas.SUCURSAL, string.Format(estado, "T"));
            }
            // For fronts, the origin filter is added only when filtrarOrigen is true and
            // idSucursalOrigen is positive, and then @idSucursalOrigen must be bound.
            string sucursal = !reporteDTO.esFrentes ? "R.esFrente=0 and R.idSucursal=@idSucursal" :
                "R.esFrente=1 and F.idSucursalFrente=@idSucursal" + (filtrarOrigen && reporteDTO.idSucursalOrigen > 0 ? " and R.idSucursal=@idSucursalOrigen" : "");
            // elemento is labelled FRENTE or REMISION, and destino is the client name built by
            // nombre.
            return string.Format("select '{0}' as elemento, R.consecutivo, F.numeroViaje, {1} as destino, R.fechaEntrega, F.estatus, F.fechaEntregado, {2} " +
                "from {3} R inner join {4} F on (F.idRemision=R.idRemision) left join {5} C on (C.idCliente=R.idCliente) left join {6} P on (P.idPersona=C.idPersona) where {7} and {8} order by R.fechaEntrega",
                reporteDTO.esFrentes ? "FRENTE" : "REMISION", nombre("P"), horas, Tablas.REMISION, Tablas.FLUJO_REMISION, Tablas.CLIENTE, Tablas.PERSONA, sucursal, string.Format(estado, "R"));
        }

        public StringBuilder informacionPendientesEntregados(ReporteDTO reporteDTO)
        {
            // Passes filtrarOrigen as true, so front reports can be narrowed to a single origin
            // branch.
            return new StringBuilder(pendientesEntregados(reporteDTO, true));
        }

        public StringBuilder informacionPendientesEntregadosTodos(ReporteDTO reporteDTO)
        {
            // Same query, but origin is never filtered, so fronts from every origin branch are
            // listed.
            return new StringBuilder(pendientesEntregados(reporteDTO, false));
        }

        /// <summary>
        /// Folios rojos sin capturar de remisiones o de traspasos (columnas de NotificacionDTO)
        /// </summary>
        private static string foliosRojosPendientes(bool traspaso)
        {
            // Both branches return the same columns in the same order, so they can be joined with
            // union all. The traspaso side fixes esExpress and esTransferencia to NO. The where
            // ends open, so callers can append more and-conditions.
            return traspaso ?
                string.Format("select F.consecutivoElemento as consecutivo, concat('FOLIO ROJO PENDIENTE DEL TRASPASO ',T.consecutivo) as mensaje, T.idSucursalOrigen, ifnull(T.atendio,'') as atiende, F.usuarioCreacion, " +
                    "T.fechaEntrega, F.fechaCreacion, 'NO' as esExpress, 'NO' as esTransferencia, F.elemento, T.tipo from {0} F inner join {1} T on (T.idTraspaso=F.idElemento) where F.folioRojo=0", Tablas.FOLIO_ROJO, Tablas.TRASPASO) :
                string.Format("select F.consecutivoElemento as consecutivo, concat('FOLIO ROJO PENDIENTE DE LA REMISION ',R.consecutivo) as mensaje, R.idSucursal as idSucursalOrigen, ifnull(R.atiende,'') as atiende, F.usuarioCreacion, " +
                    "R.fechaEntrega, F.fechaCreacion, if(R.envioExpress,'SI','NO') as esExpress, if(R.esTransferencia,'SI','NO') as esTransferencia, F.elemento, R.tipo from {0} F inner join {1} R on (R.idRemision=F.idElemento) where F.folioRojo=0",
                    Tablas.FOLIO_ROJO, Tablas.REMISION);
        }

        /// <summary>
        /// Notificaciones de folios rojos por capturar: de remisiones y/o de traspasos, según lo que el usuario ve
        /// </summary>
        public StringBuilder reporteNotificaciones(bool folioRojoRemision, bool folioRojoTraspaso)
        {
            var partes = new List<string>();
            // The remision part is added whenever traspasos are not wanted, even if remisiones are
            // not wanted either; in that case and 1=0 empties it, so the union is never empty.
            // Example: both flags false give one select that returns no rows, and both true give
            // remisiones union all traspasos.
            if (folioRojoRemision || !folioRojoTraspaso)
            {
                partes.Add(foliosRojosPendientes(false) + (folioRojoRemision ? "" : " and 1=0"));
            }
            if (folioRojoTraspaso)
            {
                partes.Add(foliosRojosPendientes(true));
            }
            // The order by after the union sorts the combined rows by the shared fechaCreacion
            // column.
            return new StringBuilder(string.Join(" union all ", partes) + " order by fechaCreacion");
        }

        /// <summary>
        /// Folios rojos por capturar de remisiones que generó @usuarioCreacion desde @fechaCreacion
        /// </summary>
        public StringBuilder reporteNotificacionesFoliosRojos()
        {
            // Relies on the helper's open where to append the user and start-date filters; only
            // remision folios are included.
            return new StringBuilder(foliosRojosPendientes(false) + " and F.usuarioCreacion=@usuarioCreacion and date(F.fechaCreacion)>=@fechaCreacion order by F.fechaCreacion");
        }

        public StringBuilder reporteFolioRojo(int consecutivo)
        {
            // A positive consecutivo filters the element's consecutive number, not the folio's
            // own.
            return new StringBuilder(string.Format("select abreviaturaSucursal, elemento, consecutivoElemento, consecutivo, folioRojo, comentarios, usuarioCaptura, fechaCaptura, usuarioCreacion, fechaCreacion from {0} " +
                "where date(fechaCreacion) between @fechaInicio and @fechaFin{1} order by fechaCreacion", Tablas.FOLIO_ROJO, consecutivo > 0 ? string.Format(" and consecutivoElemento={0}", consecutivo) : ""));
        }

        #endregion

        #region Almacén, compras y caja

        public StringBuilder reporteOrdenes(ReporteDTO reporteDTO)
        {
            // verProductos adds line columns and inner joins, which gives one row per order line
            // and drops orders with no lines. The supplier name is built with nombre.
            return new StringBuilder(string.Format("select O.consecutivo, {0} as proveedor, O.fechaCreacion, O.fechaEntrega, O.estatus, O.comentarios{1} from {2} O left join {3} V on (V.idProveedor=O.idProveedor) " +
                "left join {4} Q on (Q.idPersona=V.idPersona){5} where O.idSucursal=@idSucursal and date(O.fechaCreacion) between @fechaInicio and @fechaFin order by O.consecutivo",
                nombre("Q"), reporteDTO.verProductos ? ", P.codigoInterno, P.descripcion, X.cantidadSolicitada, X.cantidadSurtida" : "", Tablas.ORDEN, Tablas.PROVEEDOR, Tablas.PERSONA,
                reporteDTO.verProductos ? string.Format(" inner join {0} X on (X.idOrden=O.idOrden) inner join {1} P on (P.idProducto=X.idProducto)", Tablas.PRODUCTO_ORDEN, Tablas.PRODUCTO) : ""));
        }

        public StringBuilder reporteMaterialDaniado(bool verProductos)
        {
            // Same pattern as the orders report: with verProductos there is one row per damaged
            // line, and records without lines drop out.
            return new StringBuilder(string.Format("select M.consecutivo, M.origen, M.consecutivoOrigen, M.fechaOrigen, M.cliente, M.comentarios, M.estatus, M.usuarioCreacion, M.fechaCreacion{0} from {1} M{2} " +
                "where date(M.fechaCreacion) between @fechaInicio and @fechaFin order by M.consecutivo",
                verProductos ? ", P.codigoInterno, P.descripcion, X.cantidadOrigen, X.cantidadDaniada, X.precio" : "", Tablas.MATERIAL_DANIADO,
                verProductos ? string.Format(" inner join {0} X on (X.idMaterialDaniado=M.idMaterialDaniado) inner join {1} P on (P.idProducto=X.idProducto)", Tablas.PRODUCTO_MATERIAL_DANIADO, Tablas.PRODUCTO) : ""));
        }

        /// <summary>
        /// Usos internos no cancelados (estatus 2) del periodo, de los usuarios dados (todos si no hay)
        /// </summary>
        public StringBuilder reporteUsoInterno(bool verProductos, List<string> usuariosPermisos)
        {
            // With verProductos, an internal use with no lines drops out because of the inner
            // joins. The user list is added through filtroUsuarios.
            return new StringBuilder(string.Format("select U.consecutivo, U.tipo, U.solicita, U.autoriza, U.entrega, U.comentarios, U.usuarioCreacion, U.fechaCreacion{0} from {1} U{2} " +
                "where U.estatus<>2 and date(U.fechaCreacion) between @fechaInicio and @fechaFin{3} order by U.consecutivo",
                verProductos ? ", P.codigoInterno, P.descripcion, X.cantidad, X.precio, X.importe" : "", Tablas.USO_INTERNO,
                verProductos ? string.Format(" inner join {0} X on (X.idUsoInterno=U.idUsoInterno) inner join {1} P on (P.idProducto=X.idProducto)", Tablas.PRODUCTO_USO_INTERNO, Tablas.PRODUCTO) : "",
                filtroUsuarios("U.usuarioCreacion", usuariosPermisos)));
        }

        /// <summary>
        /// Pagos activos (estatus 0) del periodo por forma de pago
        /// </summary>
        public StringBuilder reporteFormasPago()
        {
            // Counts and sums the period's payments per payment form, across every branch; forms
            // with no payments do not appear.
            return new StringBuilder(string.Format("select F.descripcion as formaPago, count(*) as pagos, sum(A.monto) as monto, sum(A.comision) as comision from {0} A inner join {1} F on (F.idFormaPago=A.idFormaPago) " +
                "where A.estatus=0 and date(A.fecha) between @fechaInicio and @fechaFin group by F.idFormaPago, F.descripcion order by F.descripcion", Tablas.PAGO, Tablas.FORMA_PAGO));
        }

        public StringBuilder reporteDespagos()
        {
            // Covers every branch; sucursal is '' when the branch row is missing.
            return new StringBuilder(string.Format("select D.consecutivo, D.elemento, D.consecutivoElemento, D.monto, D.motivo, D.maquina, ifnull(S.descripcion,'') as sucursal, D.usuarioCreacion, D.fechaCreacion " +
                "from {0} D left join {1} S on (S.idSucursal=D.idSucursal) where date(D.fechaCreacion) between @fechaInicio and @fechaFin order by D.fechaCreacion", Tablas.DESPAGO, Tablas.SUCURSAL));
        }

        /// <summary>
        /// Retiros de caja por identificador (yyMMdd) entre @fechaInicio y @fechaFin
        /// </summary>
        public StringBuilder reporteRetiros()
        {
            // identificador is compared directly with @fechaInicio and @fechaFin, so the caller
            // must bind them in the same yyMMdd form for the range to hold.
            return new StringBuilder(string.Format("select R.identificador, R.consecutivo, ifnull(S.descripcion,'') as sucursal, R.montoRetirado, R.montoDisponible, R.usuarioReportar, R.usuarioAutoriza, R.usuarioCreacion, R.fechaCreacion " +
                "from {0} R left join {1} S on (S.idSucursal=R.idSucursal) where R.identificador between @fechaInicio and @fechaFin order by R.identificador, R.consecutivo", Tablas.RETIRO, Tablas.SUCURSAL));
        }

        /// <summary>
        /// Vales del periodo, del origen @idElemento y del folio dados (0 = todos)
        /// </summary>
        public StringBuilder reporteVales(long idElemento, int folio)
        {
            // The origin is bound as @idElemento, while a positive folio is written in as a
            // number.
            return new StringBuilder(string.Format("select consecutivo, origen, consecutivoOrigen, montoVale, concepto, autoriza, estatus, usuarioCreacion, fechaCreacion from {0} where date(fechaCreacion) between @fechaInicio and @fechaFin{1}{2} order by consecutivo",
                Tablas.VALE, idElemento > 0 ? " and origen=@idElemento" : "", folio > 0 ? string.Format(" and consecutivo={0}", folio) : ""));
        }

        /// <summary>
        /// Monto de los vales del periodo por origen y estatus (solo del origen reporteDTO.idElemento si se da)
        /// </summary>
        public StringBuilder reporteMontoVales(ReporteDTO reporteDTO)
        {
            // Here the origin id is written in as a number instead of bound. One row per origin
            // and estatus pair.
            return new StringBuilder(string.Format("select origen, estatus, count(*) as vales, sum(montoVale) as monto from {0} where date(fechaCreacion) between @fechaInicio and @fechaFin{1} group by origen, estatus order by origen, estatus",
                Tablas.VALE, reporteDTO.idElemento > 0 ? string.Format(" and origen={0}", reporteDTO.idElemento) : ""));
        }

        public StringBuilder reporteAdquisiciones()
        {
            // The employee name comes from nombre, and the concept is left-joined from
            // concepto_nomina, so it is '' when no concept row matches.
            return new StringBuilder(string.Format("select A.consecutivo, {0} as empleado, A.codigoConcepto, ifnull(C.descripcion,'') as concepto, A.monto, A.periodos, A.fecha, A.estatus, A.comentarios, A.usuarioCreacion, A.fechaCreacion " +
                "from {1} A left join {2} E on (E.idEmpleado=A.idEmpleado) left join {3} P on (P.idPersona=E.idPersona) left join concepto_nomina C on (C.codigoConcepto=A.codigoConcepto) " +
                "where date(A.fecha) between @fechaInicio and @fechaFin order by A.fecha", nombre("P"), Tablas.ADQUISICION_EMPLEADO, Tablas.EMPLEADO, Tablas.PERSONA));
        }

        public StringBuilder reporteAuditoria()
        {
            // Lists audit events created in the period, across every user and machine, in time
            // order.
            return new StringBuilder(string.Format("select idAuditoria, evento, usuarioCreacion, fechaCreacion, usuarioAutorizacion, impresora, maquina from {0} where date(fechaCreacion) between @fechaInicio and @fechaFin order by fechaCreacion", Tablas.AUDITORIA));
        }

        #endregion

        #region Clientes, promociones y nómina

        public StringBuilder reportePromociones(int estatus)
        {
            // estatus is written in as a number. Missing base or promotion products give '' codes
            // and descriptions instead of dropping the promotion.
            return new StringBuilder(string.Format("select A.codigo, A.consecutivo, A.descripcion, A.inicioVigencia, A.finVigencia, A.tipoPromocion, ifnull(B.codigoInterno,'') as codigoBase, ifnull(B.descripcion,'') as productoBase, A.cantidadProductoBase, " +
                "ifnull(C.codigoInterno,'') as codigoPromocion, ifnull(C.descripcion,'') as productoPromocion, A.cantidadProductoPromocion, A.procentajePromocion from {0} A left join {1} B on (B.idProducto=A.productoBase) " +
                "left join {1} C on (C.idProducto=A.productoPromocion) where A.estatus={2} order by A.consecutivo", Tablas.PROMOCION, Tablas.PRODUCTO, estatus));
        }

        /// <summary>
        /// Incidencias del cliente @idCliente; solo las generadas (pendientes) si se pide
        /// </summary>
        public StringBuilder reporteIncidenciasCliente(bool soloGeneradas)
        {
            // soloGeneradas writes the PENDIENTE enum's int value into the filter.
            return new StringBuilder(string.Format("select idIncidenciaCliente, tipo, consecutivoRemision, monto, descripcion, estatus, comentarioEstatus, usuarioCreacion, fechaCreacion from {0} where idCliente=@idCliente{1} order by fechaCreacion desc",
                Tablas.INCIDENCIA_CLIENTE, soloGeneradas ? string.Format(" and estatus={0}", (int)EstatusIncidenciaCliente.PENDIENTE) : ""));
        }

        /// <summary>
        /// Incidencias con estatus @estatus: las pendientes por fecha de creación, las resueltas por fecha de resolución (modificación)
        /// </summary>
        public StringBuilder reporteIncidenciasGeneral(int estatus)
        {
            // estatus is bound as @estatus for the filter and is also read here to pick the date
            // column: RESUELTA filters and orders by fechaModificacion, and any other status by
            // fechaCreacion.
            return new StringBuilder(string.Format("select A.idIncidenciaCliente, {0} as cliente, A.tipo, A.consecutivoRemision, A.monto, A.descripcion, A.estatus, A.comentarioEstatus, A.usuarioCreacion, A.fechaCreacion, A.usuarioModificacion, A.fechaModificacion " +
                "from {1} A left join {2} C on (C.idCliente=A.idCliente) left join {3} P on (P.idPersona=C.idPersona) where A.estatus=@estatus and date(A.{4}) between @fechaInicio and @fechaFin order by A.{4}",
                nombre("P"), Tablas.INCIDENCIA_CLIENTE, Tablas.CLIENTE, Tablas.PERSONA, estatus == (int)EstatusIncidenciaCliente.RESUELTA ? "fechaModificacion" : "fechaCreacion"));
        }

        public StringBuilder reporteSaldoFavor()
        {
            // Only clients with a positive balance are listed, ordered by the name built with
            // nombre.
            return new StringBuilder(string.Format("select S.idCliente, {0} as cliente, C.telefono, S.saldoActual, S.fechaModificacion from {1} S inner join {2} C on (C.idCliente=S.idCliente) left join {3} P on (P.idPersona=C.idPersona) " +
                "where S.saldoActual>0 order by cliente", nombre("P"), Tablas.SALDO_FAVOR, Tablas.CLIENTE, Tablas.PERSONA));
        }

        public StringBuilder reporteCreditos()
        {
            // Only clients flagged aplicaCredito are listed, together with their maximum and
            // current credit.
            return new StringBuilder(string.Format("select A.idCredito, {0} as cliente, C.telefono, C.creditoMaximo, A.creditoActual, A.fechaModificacion from {1} A inner join {2} C on (C.idCliente=A.idCliente) left join {3} P on (P.idPersona=C.idPersona) " +
                "where C.aplicaCredito=1 order by cliente", nombre("P"), Tablas.CREDITO, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Movimientos de nómina del periodo (por fecha de creación o del movimiento), del concepto y empleado dados; sin percepciones solo los cargos
        /// </summary>
        public StringBuilder reporteMovimientosNomina(string codigoConcepto, long idEntidad, bool verPercepciones, bool filtroFechaCreacion)
        {
            // filtroFechaCreacion picks the date column that is filtered. The concept and employee
            // are bound only when given. Without percepciones, only concepts whose modo equals the
            // int value of Cargo are kept.
            return new StringBuilder(string.Format("select M.idEmpleado, E.codigo, {0} as empleado, M.codigoConcepto, C.descripcion as concepto, C.modo, M.monto, M.fechaMovimiento, M.referencia, M.comentarios, M.usuarioCreacion, M.fechaCreacion " +
                "from {1} M inner join concepto_nomina C on (C.codigoConcepto=M.codigoConcepto) inner join {2} E on (E.idEmpleado=M.idEmpleado) left join {3} P on (P.idPersona=E.idPersona) " +
                "where date(M.{4}) between @fechaInicio and @fechaFin{5}{6}{7} order by empleado, M.fechaMovimiento",
                nombre("P"), Tablas.NOMINA_MOVIMIENTO, Tablas.EMPLEADO, Tablas.PERSONA, filtroFechaCreacion ? "fechaCreacion" : "fechaMovimiento",
                string.IsNullOrWhiteSpace(codigoConcepto) ? "" : " and M.codigoConcepto=@codigoConcepto", idEntidad > 0 ? " and M.idEmpleado=@idEmpleado" : "",
                verPercepciones ? "" : string.Format(" and C.modo={0}", (int)TipoMovimientoFinanciero.Cargo)));
        }

        #endregion

        #region Metas y encuestas

        /// <summary>
        /// Usuarios con meta en el área @idArea (metas de envío express o normales), con total, meta y cuantos por llenar
        /// </summary>
        public StringBuilder reporteUsuariosMetas(bool esExpress)
        {
            // Returns zeroed total and cuantos so the rows have the same columns as reporteMetas.
            // esExpress is written in as 1 or 0.
            return new StringBuilder(string.Format("select usuario as usuarioCreacion, 0.0 as total, meta, 0 as cuantos from meta_area where idArea=@idArea and esExpress={0} and meta>0 order by usuario", esExpress ? 1 : 0));
        }

        /// <summary>
        /// Lo vendido en remisiones (solo express si la meta es express) por los usuarios con meta en @idArea
        /// </summary>
        public StringBuilder reporteMetas(bool esExpress)
        {
            // The inner join to meta_area keeps only sales by users with a meta row in that area
            // and kind. Express metas also count only express remisiones. Users with no sales in
            // the period do not appear.
            return new StringBuilder(string.Format("select R.usuarioCreacion, sum(R.total) as total, M.meta, count(*) as cuantos from {0} R inner join meta_area M on (M.usuario=R.usuarioCreacion and M.idArea=@idArea and M.esExpress={1}) " +
                "where R.estatus<>4 and date(R.fechaCreacion) between @fechaInicio and @fechaFin{2} group by R.usuarioCreacion, M.meta", Tablas.REMISION, esExpress ? 1 : 0, esExpress ? " and R.envioExpress=1" : ""));
        }

        /// <summary>
        /// Áreas con las que el usuario @usuario tiene la relación @tipoRelacion (todas las relacionadas si no hay usuario)
        /// </summary>
        public StringBuilder reporteAreasMetas(string usuario, TipoRelacion tipoRelacion)
        {
            // distinct removes the duplicates that arise when several users share an area. The
            // user filter is added only for a non-empty name.
            return new StringBuilder(string.Format("select distinct A.idArea, A.descripcion from {0} A inner join meta_area M on (M.idArea=A.idArea) where M.tipoRelacion=@tipoRelacion{1} order by A.descripcion",
                Tablas.AREA, string.IsNullOrEmpty(usuario) ? "" : " and M.usuario=@usuario"));
        }

        /// <summary>
        /// Encuestas de la sucursal (número sin prefijo) del periodo por usuario: usuarios = las registradas, si no las que tienen respuestas
        /// </summary>
        public StringBuilder reporteGraficaEncuesta(int sucursal, bool usuarios)
        {
            // sucursal is written in as a number. The answered form counts distinct encuestas that
            // have at least one matching response, so an encuesta with 5 responses counts once;
            // that form returns only usuario and respondidas.
            return new StringBuilder(usuarios ?
                string.Format("select usuarioCreacion as usuario, count(*) as encuestas, 0 as respondidas from {0} where sucursal={1} and date(fechaCreacion) between @fechaInicio and @fechaFin group by usuarioCreacion order by usuario",
                    Tablas.ENCUESTA_ELEMENTO, sucursal) :
                string.Format("select E.usuarioCreacion as usuario, count(distinct E.idEncuestaElemento) as respondidas from {0} E inner join {1} R on (R.idElemento=E.idElemento and R.tipo=E.tipoEncuesta) " +
                    "where E.sucursal={2} and date(E.fechaCreacion) between @fechaInicio and @fechaFin group by E.usuarioCreacion", Tablas.ENCUESTA_ELEMENTO, Tablas.RESPUESTA_ENCUESTA, sucursal));
        }

        #endregion

        #region Berel

        /// <summary>
        /// Existencias que manda la sucursal @idSucursal (filas con codigoInterno, descripcion, existencia)
        /// </summary>
        public StringBuilder insertarReporteBerel(DataTable reporte)
        {
            // Builds one insert with many rows. Each DataTable row becomes a value tuple whose
            // fields are quoted by texto, with now() as the time and the shared @idSucursal. The
            // table's columns must be named codigoInterno, descripcion and existencia.
            return new StringBuilder("insert into reporte_berel (idSucursal,fecha,codigoInterno,descripcion,existencia) values " + string.Join(",", reporte.Rows.Cast<DataRow>().Select(dr =>
                string.Format("(@idSucursal,now(),{0},{1},{2})", texto(dr["codigoInterno"]), texto(dr["descripcion"]), texto(dr["existencia"])))));
        }

        /// <summary>
        /// Ventas de productos de marca BEREL de @idSucursal entre @fechaInicial y @fechaFinal, por día y producto
        /// </summary>
        public StringBuilder reporteBerelVentasEnviar()
        {
            // Reuses ventasProducto with @fechaInicial and @fechaFinal, so those names must be
            // bound. @idSucursal both filters and is echoed as a column. Only products whose brand
            // description matches the literal in the where clause are kept.
            return new StringBuilder(string.Format("select @idSucursal as idSucursal, date(V.fecha) as fecha, P.codigoInterno, P.descripcion, sum(V.cantidad) as cantidad, sum(V.total) as total from ({0}) V " +
                "inner join {1} P on (P.idProducto=V.idProducto) inner join {2} M on (M.idMarca=P.idMarca) where M.descripcion='BEREL' group by date(V.fecha), P.idProducto, P.codigoInterno, P.descripcion order by fecha, P.codigoInterno",
                ventasProducto("@fechaInicial", "@fechaFinal"), Tablas.PRODUCTO, Tablas.MARCA));
        }

        public StringBuilder reporteBerelVentasEnviarInsertar(DataTable reporte)
        {
            // Every field, including idSucursal, cantidad and total, is inserted as a quoted
            // literal. fecha must hold a DateTime, which is cast and reduced to its date part.
            return new StringBuilder("insert into venta_berel (idSucursal,fecha,codigoInterno,descripcion,cantidad,total) values " + string.Join(",", reporte.Rows.Cast<DataRow>().Select(dr =>
                string.Format("({0},{1},{2},{3},{4},{5})", texto(dr["idSucursal"]), texto(((System.DateTime)dr["fecha"]).ToString("yyyy-MM-dd")), texto(dr["codigoInterno"]), texto(dr["descripcion"]), texto(dr["cantidad"]), texto(dr["total"])))));
        }

        public StringBuilder reporteBerelVentas(long idSucursal)
        {
            // An idSucursal of 0 lists every branch. The date range is applied to the stored fecha
            // without date().
            return new StringBuilder(string.Format("select V.idSucursal, ifnull(S.descripcion,'') as sucursal, V.fecha, V.codigoInterno, V.descripcion, V.cantidad, V.total from venta_berel V left join {0} S on (S.idSucursal=V.idSucursal) " +
                "where V.fecha between @fechaInicial and @fechaFinal{1} order by V.fecha, V.codigoInterno", Tablas.SUCURSAL, idSucursal > 0 ? " and V.idSucursal=@idSucursal" : ""));
        }

        public StringBuilder reporteBerelVentasEnviarExcel()
        {
            // Totals per branch and product over the range, summed from the rows saved by the
            // insert above.
            return new StringBuilder(string.Format("select ifnull(S.descripcion,'') as sucursal, V.codigoInterno, V.descripcion, sum(V.cantidad) as cantidad, sum(V.total) as total from venta_berel V left join {0} S on (S.idSucursal=V.idSucursal) " +
                "where V.fecha between @fechaInicial and @fechaFinal group by V.idSucursal, sucursal, V.codigoInterno, V.descripcion order by sucursal, V.codigoInterno", Tablas.SUCURSAL));
        }

        /// <summary>
        /// Registro de los días (@fecha) ya enviados del reporte Berel: lo inserta, o lo busca
        /// </summary>
        public StringBuilder registroReporteBerel(bool insertar)
        {
            // insertar chooses between recording @fecha and looking it up. The select returns no
            // row when that day has not been registered yet.
            return new StringBuilder(insertar ? "insert into registro_reporte_berel (fecha,fechaCreacion) values (@fecha,now())" : "select fecha from registro_reporte_berel where fecha=@fecha");
        }

        #endregion
    }
}
