/*
 * Builds SQL to read an element's payments and the daily withdrawal data per identifier and user.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaPagos
    {
        public StringBuilder pagosElemento()
        {
            // The payments of @idElemento are returned in the order recorded.
            return new StringBuilder(string.Format(@"select idPago,elemento,idElemento,idFormaPago,monto,fecha,fechaElemento,comision,cambio,referencia,usuario,consecutivoElemento,idSucursal
                from {0} where idElemento=@idElemento order by idPago", Tablas.PAGO));
        }

        public StringBuilder usuariosAjusteRetiro()
        {
            // distinct gives one row per user who created withdrawals under the identifier.
            return new StringBuilder(string.Format("select distinct usuarioCreacion from {0} where identificador=@identificador order by usuarioCreacion", Tablas.RETIRO_DIARIO));
        }

        public StringBuilder montoDisponibleRetiro()
        {
            return new StringBuilder(string.Format("select montoActual from {0} where identificador=@identificador and usuarioCreacion=@usuarioCreacion", Tablas.RETIRO_DIARIO));
        }
    }
}
