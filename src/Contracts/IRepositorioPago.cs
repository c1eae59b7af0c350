using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Contrato donde están las operaciones de la clase repositorio de Pagos
    /// </summary>
    public interface IRepositorioPago : IRepositorioGenerico<Pago>
    {
        /// <summary>
        /// Método para pagar un elemento ya sea remision, ventas o compra
        /// </summary>
        /// <param name="pagos">Lista de pagos</param>
        /// <param name="tipoConexion">tipo de conexion en donde se guardaran lospagos</param>
        bool pagar(IEnumerable<Pago> pagos, TipoConexion tipoConexion);

        /// <summary>
        /// Método para obtener los pagos de un elemento: remisión, ventas o compra
        /// </summary>
        /// <param name="idElemento">Identificador del elemento a buscar</param>
        /// <param name="tipoConexion">Conexión en donde de realizara la consulta</param>
        /// <returns>Tabla con la información de los pagos</returns>
        DataTable pagosElemento(long idElemento, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo de pago consolidado
        /// </summary>
        /// <param name="elementosPagar">Lista de elementos a pagar</param>
        /// <param name="tipoConexion">Conexión al guardar</param>
        /// <returns>1 Se guardo</returns>
        long pagoConsolidado(List<PagoConsolidado> elementosPagar, TipoConexion tipoConexion);

        /// <summary>
        /// Método para buscar los pagoConsolidados que contenga el Elemento
        /// </summary>
        /// <param name="idElemento">Identificador del elemento.</param>
        /// <param name="tipoConexion">Conexión en donde se encuentra el dato</param>
        /// <returns>Tabla de datos con los pagos consolidados</returns>
        DataTable buscarPagoConsolidado(long idElemento, TipoConexion tipoConexion);

        /// <summary>
        /// Eliminar pagos de ventas 
        /// </summary>
        /// <param name="idElemento">Identificador del elemento.</param>
        /// <param name="elemento">Elemento (Lista de Elementos definido en el ENUM)</param>
        /// <param name="consecutivoElemento">Consecutivo del Elemento en caso de que aplique</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="tipoConexion">Conexion donde se encuentra la informacion </param>
        int eliminarPago(long idElemento, Elemento elemento, int consecutivoElemento, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Eliminar pagos de ventas 
        /// </summary>
        /// <param name="idElemento">Identificador del elemento.</param>
        /// <param name="elemento">Elemento (Lista de Elementos definido en el ENUM)</param>
        /// <param name="consecutivoElemento">Consecutivo del Elemento en caso de que aplique</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="idPagoConsolidado">Identificador del pago consolidado</param>
        /// <param name="monto">Monto a eliminar</param>
        /// <param name="tipoConexion">Conexion donde se encuentra la informacion </param>
        int eliminarPagoConsolidado(long idElemento, Elemento elemento, int consecutivoElemento, long idSucursal, long idPagoConsolidado, double monto, TipoConexion tipoConexion);

        /// <summary>
        /// Método para validar si un ralizo un elemento fue pagado : remisión ó compra, por el ID y el consecutivo
        /// </summary>
        /// <param name="idElemento">Identificador del elemento que se quiere obtener</param>
        /// <param name="elemento">Elemento (Lista de Elementos definido en el ENUM)</param>
        /// <param name="consecutivoElemento">Consecutivo del Elemento en caso de que aplique</param>
        bool elementoPagado(long idElemento, Elemento elemento, int consecutivoElemento, TipoConexion tipoConexion);

        /// <summary>
        /// Overloaded with the lookup below: passing a Despago object binds to this int-returning
        /// write, and passing a long binds to the read. Changing either parameter type can silently
        /// rebind existing calls to the other overload.
        /// </summary>
        int despago(Despago despago, TipoConexion tipoConexion);

        /// <summary>
        /// Has the same name as the write above and is told apart only by its long parameter.
        /// Returns the Despago for idDespago on the given connection.
        /// </summary>
        Despago despago(long idDespago, TipoConexion tipoConexion);

        /// <summary>
        /// The consolidated payment is located by idElemento and idSucursal. The amount is a
        /// double, like monto in eliminarPagoConsolidado.
        /// </summary>
        int actualizarMontoPagoConsolidado(long idElemento, long idSucursal, double montoElemento, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene una tabla con los usuarios que han realizado ajustes de retiro para una fecha especifica
        /// </summary>
        /// <param name="fechaRetiro">Fecha a consultar los ajustes</param>
        /// <returns> Tabla con los usuarios que han realizado ajustes </returns>
        DataTable usuariosAjusteRetiro(System.DateTime fechaRetiro);
        
        /// <summary>
        /// Obtiene la cantidad disponible de retiros en sucursal puede manipular el valor
        /// </summary>
        /// <param name="fechaRetiro">Fecha a consultar el ajuste</param>
        /// <param name="usuarioCreacion">Usuario que realizo el ajuste</param>
        /// <returns>Cantidad actual que se tiene para el retiro en sucursal</returns>
        double montoDisponibleRetiro(System.DateTime fechaRetiro, string usuarioCreacion);

        /// <summary>
        /// Devuelve la cantidad disponible de retiros en sucursal y si se solicita ajusta el monto.
        /// </summary>
        /// <param name="fechaRetiro">Fecha a consultar el ajuste</param>
        /// <param name="usuarioCreacion">Usuario que realizo el ajuste</param>
        /// <param name="montoAjuste">Monto a ajustar en caso de requerirse, en caso de no requerirse se envía un 0</param>
        /// <returns>La nueva cantidad que tiene en sucursal</returns>
        double ajustarMontoDisponibleRetiro(System.DateTime fechaRetiro, string usuarioCreacion, double montoAjuste);
    }
}
