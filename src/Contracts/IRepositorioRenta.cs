using Common.Catalogs.Facturacion;
using Common.Controles;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Métodos de la clase repositorio de rentas
    /// </summary>
    public interface IRepositorioRenta : IRepositorioGenerico<Renta>
    {
        /// <summary>
        /// Genera la renta
        /// </summary>
        /// <param name="renta">Información de la renta</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>0: Fallido; otro valor: Exitoso</returns>
        RentaDTO guardar(Renta renta, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene el número generado en la renta
        /// </summary>
        /// <param name="rentaDTO">Información de la renta</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>Número de la renta</returns>
        Renta buscar(RentaDTO rentaDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza el número de impresión de la renta
        /// </summary>
        /// <param name="idRemision">Identificador de la renta</param>
        /// <param name="impresora">Impresora donde se imprimirá la renta</param>
        /// <param name="estatusRemision">Estatus de la renta a cambiar</param>
        void actualizarNumeroImpresion(long idRemision, string impresora, Common.ValueObjects.EstatusVentas estatusRemision);

        /// <summary>
        /// Cancela la renta
        /// </summary>
        /// <param name="renta">Información de la renta</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Número de la renta cancelada</returns>
        long cancelar(Renta renta, TipoConexion tipoConexion);

        /// <summary>
        /// Takes and returns the remision flow type even though this contract is for rentas. It has
        /// the same signature as updateFlujoPedido in IRepositorioRemision, so one class
        /// implementing both shares a single method unless it implements them explicitly.
        /// </summary>
        Common.Entities.FlujoRemision updateFlujoPedido(Common.Entities.FlujoRemision flujoRemision, Common.ValueObjects.TipoConexion tipoConexion);

        /// <summary>
        /// Metodo para pagar una renta en la base de datos
        /// </summary>
        /// <param name="idRenta">Identificador de la renta</param>
        /// <param name="usuarioPago">Usuario que realizó el pago</param>
        /// <param name="sucursalPago">Id de la sucursal en donde se pago</param>
        /// <param name="estatus">Estatus que se le actualizara a la renta.</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        bool pagar(long idRenta, string usuarioPago, long sucursalPago, EstatusVentas estatus, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que registra el flujo del elemento al guardar y solo a nivel transferencia 
        /// </summary>
        /// <param name="renta">Objeto de la renta a registrar su flujo</param>
        /// <param name="tipoConexion">Conexión donde se guardará el flujo</param>
        /// <returns>Regresa el flujo de la remisión creado</returns>
        Common.Entities.FlujoRemision registrarFlujo(Common.Entities.Renta renta, TipoConexion tipoConexion);

    }
}
