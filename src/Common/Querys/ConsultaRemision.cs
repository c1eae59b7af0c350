using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaRemision
    {
        /// <summary>
        /// Pasa el flujo del pedido @idRemision al estatus dado con los datos de ese paso; numeroViaje 0: todos sus viajes
        /// </summary>
        public StringBuilder updateFlujoPedido(FlujoPedido estatus, int numeroViaje)
        {
            string datos = "";
            switch (estatus)
            {
                case FlujoPedido.Impreso: datos = ",fechaImpreso=@fechaImpreso,impresora=@impresora"; break;
                case FlujoPedido.Proceso: datos = ",fechaProceso=@fechaProceso"; break;
                case FlujoPedido.Cargando: datos = ",fechaCargando=@fechaCargando"; break;
                case FlujoPedido.Ruta: datos = ",fechaRuta=@fechaRuta,chofer=@chofer,checador=@checador,idCamion=@idCamion,observacionSalida=@observacionSalida,costoViaje=@costoViaje"; break;
                case FlujoPedido.Entregado: datos = ",fechaEntregado=@fechaEntregado,observacionEntrega=@observacionEntrega"; break;
                case FlujoPedido.Cancelado: datos = ",fechaCancelado=@fechaCancelado,motivoCancelacion=@motivoCancelacion,usuarioCancelado=@usuarioCancelado"; break;
                case FlujoPedido.ClienteLleva: datos = ",fechaClienteLleva=@fechaClienteLleva"; break;
                case FlujoPedido.Frente: datos = ",fechaFrente=@fechaFrente,idSucursalFrente=@idSucursalFrente"; break;
                case FlujoPedido.NoEntregado: datos = ",fechaNoEntregado=@fechaNoEntregado,usuarioNoEntregado=@usuarioNoEntregado,observacionNoEntregado=@observacionNoEntregado"; break;
            }
            return new StringBuilder(string.Format("update {0} set estatus={1}{2} where idRemision=@idRemision{3}", Tablas.FLUJO_REMISION, (int)estatus, datos,
                numeroViaje > 0 ? " and numeroViaje=@numeroViaje" : ""));
        }
    }
}
