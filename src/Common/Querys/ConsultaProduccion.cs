/*
 * Builds the SQL text for productions, where one base product yields other products, as
 * StringBuilder objects whose @ parameters the caller binds. A production is a header row in
 * produccion plus one row per produced product in producto_produccion, and both are joined to the
 * product table for codes and descriptions. Saving runs entityAdd for the header and then
 * insertarProductos with the same @idProduccion. Reading runs buscarProduccion(false) by
 * @consecutivo and then buscarProduccion(true) with that header's idProduccion.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de las producciones: un producto base del que se producen otros productos
    /// </summary>
    public class ConsultaProduccion
    {
        private const string PRODUCCION = "produccion";
        private const string PRODUCTO_PRODUCCION = "producto_produccion";

        /// <summary>
        /// La producción por su @consecutivo con su producto base, o sus productos (@idProduccion)
        /// </summary>
        public StringBuilder buscarProduccion(bool productos)
        {
            if (productos)
            {
                // Ordering by idProductoProduccion returns the lines in the order they were
                // inserted, so list positions match between saving and reading.
                return new StringBuilder(string.Format("select A.idProductoProduccion,A.idProduccion,A.idProducto,B.codigoInterno,B.productoReferencia,B.descripcion,B.cantidadVenta,A.cantidadSolicitada,A.cantidadProducida,A.comentarios " +
                    "from {0} A inner join {1} B on (B.idProducto=A.idProducto) where A.idProduccion=@idProduccion order by A.idProductoProduccion", PRODUCTO_PRODUCCION, Tablas.PRODUCTO));
            }
            // The base product's description comes back as descripcionProductoBase, and an unknown
            // @consecutivo yields no rows.
            return new StringBuilder(string.Format("select A.idProduccion,A.solicita,A.entrega,A.consecutivo,A.estatus,A.comentarios,A.revisa,A.usuarioCancelacion,A.fechaCancelacion,A.fechaCreacion,A.usuarioCreacion,A.fechaModificacion,A.usuarioModificacion," +
                "A.productoBase,B.codigoInterno,B.descripcion as descripcionProductoBase,A.cantidadProductoBase,B.cantidadVenta,B.productoReferencia from {0} A inner join {1} B on (B.idProducto=A.productoBase) where A.consecutivo=@consecutivo", PRODUCCION, Tablas.PRODUCTO));
        }

        public StringBuilder entityAdd()
        {
            return new StringBuilder(string.Format("insert into {0} (idProduccion,solicita,entrega,consecutivo,estatus,comentarios,usuarioCancelacion,fechaCancelacion,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,revisa,productoBase,cantidadProductoBase) " +
                "values (@idProduccion,@solicita,@entrega,@consecutivo,@estatus,@comentarios,@usuarioCancelacion,@fechaCancelacion,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@revisa,@productoBase,@cantidadProductoBase)", PRODUCCION));
        }

        /// <summary>
        /// Borra la producción @idProduccion cuyos productos no se guardaron
        /// </summary>
        public StringBuilder eliminar()
        {
            return new StringBuilder(string.Format("delete from {0} where idProduccion=@idProduccion", PRODUCCION));
        }

        /// <summary>
        /// Los productos de la producción @idProduccion
        /// </summary>
        public StringBuilder insertarProductos(List<ProductoProduccion> productos)
        {
            // Only @idProduccion is a parameter; the other values are written into the text.
            // idProducto is parsed to long, so non-numeric text throws FormatException.
            // InvariantCulture keeps 5.5 as 5.5 even in cultures with a decimal comma. In
            // comments, backslashes and quotes are doubled, so de 'medio' becomes 'de ''medio''',
            // tubo 1\2 becomes 'tubo 1\\2', and null becomes ''. With an empty list nothing
            // follows values, so the statement forms only with at least one product.
            return new StringBuilder(string.Format("insert into {0} (idProduccion,idProducto,cantidadSolicitada,cantidadProducida,comentarios) values {1}", PRODUCTO_PRODUCCION,
                string.Join(",", productos.Select(x => string.Format(CultureInfo.InvariantCulture, "(@idProduccion,{0},{1},{2},'{3}')", long.Parse(x.producto.idProducto), x.cantidadSolicitada, x.cantidadProducida, (x.comentarios ?? "").Replace("\\", "\\\\").Replace("'", "''"))))));
        }

        /// <summary>
        /// Pone la producción en el estatus dado; al surtirla guarda lo producido de cada producto, al cancelarla quién y cuándo
        /// </summary>
        public StringBuilder surtirCancelarProduccion(EstatusOrden estatus, List<ProductoProduccion> productos)
        {
            // Every statement goes into one text separated by semicolons, and now() takes the time
            // from the database.
            var consulta = new StringBuilder(string.Format("update {0} set estatus=@estatus,revisa=@revisa,usuarioModificacion=@usuarioModificacion,fechaModificacion=now()", PRODUCCION));
            if (estatus == EstatusOrden.Cancelada)
            {
                // Cancellation reuses @usuarioModificacion as the cancelling user, so one
                // parameter fills both columns.
                consulta.Append(",usuarioCancelacion=@usuarioModificacion,fechaCancelacion=now()");
            }
            consulta.Append(" where idProduccion=@idProduccion;");
            // Produced quantities are written only for a non-cancelled status and a non-null list.
            // For example, supplying two products yields one header update plus two line updates,
            // while a cancellation yields the header update alone. The idProduccion condition
            // stops a line id from touching another production.
            if (estatus != EstatusOrden.Cancelada && productos != null)
            {
                foreach (var producto in productos)
                {
                    consulta.Append(string.Format(CultureInfo.InvariantCulture, "update {0} set cantidadProducida={1} where idProductoProduccion={2} and idProduccion=@idProduccion;", PRODUCTO_PRODUCCION, producto.cantidadProducida, producto.idProductoProduccion));
                }
            }
            return consulta;
        }

        /// <summary>
        /// Productos de las producciones creadas entre @fechaInicio y @fechaFin
        /// </summary>
        public StringBuilder reporte()
        {
            // date() drops the time part, so both bounds are whole days and inclusive. The query
            // gives one row per product line, ordered by production and then line, and the inner
            // join leaves out productions that have no lines.
            return new StringBuilder(string.Format("select A.idProduccion,A.consecutivo,A.solicita,A.entrega,B.codigoInterno,B.descripcion,A.revisa,P.cantidadSolicitada,P.cantidadProducida,A.fechaCreacion,A.estatus " +
                "from {0} A inner join {1} P on (P.idProduccion=A.idProduccion) inner join {2} B on (B.idProducto=P.idProducto) where date(A.fechaCreacion) between @fechaInicio and @fechaFin order by A.consecutivo,P.idProductoProduccion",
                PRODUCCION, PRODUCTO_PRODUCCION, Tablas.PRODUCTO));
        }
    }
}
