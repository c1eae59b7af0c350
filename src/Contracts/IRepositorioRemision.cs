using Common.Catalogs.Facturacion;
using Common.Controles;
using Common.Entities;
using Common.Facturacion40;
using Common.Listados;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Métodos de la clase repositorio de remisiones
    /// </summary>
    public interface IRepositorioRemision : IRepositorioGenerico<Remision>
    {
        /// <summary>
        /// Genera la remision
        /// </summary>
        /// <param name="remision">Información de la remision</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>0: Fallido; otro valor: Exitoso</returns>
        RemisionDTO guardar(Remision remision, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene el número generado en la remision para los folios
        /// </summary>
        /// <param name="remisionDTO">Información de la orden</param>
        /// <param name="tipoConexion">Tipo de conexión: Sucursal/central</param>
        /// <returns>Número de la remision</returns>
        Remision buscar(RemisionDTO remisionDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Genera la remision.
        /// </summary>
        /// <param name="remision">Información de la remision</param>
        /// <param name="comentarios">Comentarios a agregar en la remisión</param>
        /// <returns>Retorna 1 o más registros agregados correctamente.</returns>
        int generarRemision(Remision remision, string comentarios);

        /// <summary>
        /// Actualiza el número de impresión de la remisión
        /// </summary>
        /// <param name="idRemision">Identificador de la remisión</param>
        /// <param name="impresora">Impresora donde se imprimirá la remisión</param>
        /// <param name="estatusRemision">Estatus de la remisión a cambiar</param>
        /// <param name="idTipoRemision">Tipo de remisión a cambiar (opcional, se mandan -1, solo en traspaso migrado)</param>
        void actualizarNumeroImpresion(long idRemision, string impresora, Common.ValueObjects.EstatusVentas estatusRemision, int idTipoRemision = -1);

        /// <summary>
        /// Cancela la remisión
        /// </summary>
        /// <param name="remision">Información de la remisión</param>
        /// <returns>Número de la remision cancelada</returns>
        long cancelar(Remision remision);

        /// <summary>
        /// Metodo para pagar una remisión en la base de datos
        /// </summary>
        /// <param name="idRemision">Identificador de la remisión</param>
        /// <param name="usuarioPago">Usuario que realizó el pago</param>
        /// <param name="sucursalPago">Id de la sucursal en donde se pago</param>
        /// <param name="estatus">Estatus que se le actualizara a la remisión.</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        bool pagar(long idRemision, string usuarioPago, long sucursalPago, EstatusVentas estatus, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene la lista de las remisiones de un rango de fechas
        /// </summary>
        /// <param name="remisionDTO">Identificador de la remisión</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Lista de remisiones</returns>
        IEnumerable<ListadoPresupuestoRemision> listaPresupuestosRemisiones(RemisionDTO remisionDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Has the same signature as updateFlujoPedido in IRepositorioRenta. A class implementing
        /// both interfaces gets one method serving both unless it uses explicit interface
        /// implementation. The types are written fully qualified here even though both namespaces
        /// are imported.
        /// </summary>
        Common.Entities.FlujoRemision updateFlujoPedido(Common.Entities.FlujoRemision flujoRemision, Common.ValueObjects.TipoConexion tipoConexion);

        /// <summary>
        /// Método que obtiene todos los generales del flujo de una remisión
        /// </summary>
        /// <param name="idRemision">Identificador de la Remisión</param>
        /// <param name="numeroViaje">Numero del viaje de la remisión</param>
        /// <param name="tipoConexion">Conexión a donde se hará la búsqueda</param>
        /// <param name="soloLectura">Busca el flujo en la consulta de solo lectura</param>
        /// <returns>Regresa el flujo de la remisión</returns>
        FlujoRemision obtenerFlujoRemision(long idRemision, int numeroViaje, TipoConexion tipoConexion, bool soloLectura);


        /// <summary>
        /// Metodo que registra el flujo del elemento al guardar y solo a nivel transferencia 
        /// </summary>
        /// <param name="remision">Remisión a registrar su flujo</param>
        /// <param name="esEnvio">Define si la remisión es envío</param>
        /// <param name="tipoConexion">Conexión donde se guardará el flujo</param>
        /// <returns>Regresa el flujo de la remisión creado</returns>
        FlujoRemision registrarFlujo(Remision remision, bool esEnvio, TipoConexion tipoConexion);


        /// <summary>
        /// Método que obtiene los conceptos de tipo cfdi válidos de una remisión para su futura facturación
        /// </summary>
        /// <param name="idRemision">Indentificador de la remisión</param>
        /// <param name="tipoConexion">Conexión a donde se hará la búsqueda</param>
        /// <returns>Regresa una lista de conceptos con los que se lnenará la factura</returns>
        IEnumerable<ComprobanteConcepto40> conceptosFacturarRemision(long idRemision, TipoConexion tipoConexion);

        /// <summary>
        /// Takes and returns a FlujoRemision on the chosen connection, in the same shape as
        /// updateFlujoPedido.
        /// </summary>
        Common.Entities.FlujoRemision replicarFlujo(Common.Entities.FlujoRemision flujoRemision, Common.ValueObjects.TipoConexion tipoConexion);

        /// <summary>
        /// Returns the count as an int for one remision, matching the int numeroViaje parameters
        /// used elsewhere in this contract.
        /// </summary>
        int numeroViajesActual(long idRemision, Common.ValueObjects.TipoConexion tipoConexion);

        /// <summary>
        /// Acts on one remision, a target FlujoPedido value and one numeroViaje together, and
        /// returns an int.
        /// </summary>
        int regresarFlujoRemisiones(long idRemision, Common.ValueObjects.FlujoPedido estatus, int numeroViaje, Common.ValueObjects.TipoConexion tipoConexion);

        /// <summary>
        /// The three bool flags are positional, so swapping cambiarEnvioExpress, envioDomingo and
        /// vieneDeEnvio at a call site still compiles. Named arguments keep them apart.
        /// </summary>
        int cambiarDatos(Remision remision, bool cambiarEnvioExpress, bool envioDomingo, bool vieneDeEnvio, TipoConexion tipoConexion);

        int guardarComentarios(ComentarioRemision comentario, TipoConexion tipoConexion);

        IEnumerable<ComentarioRemision> listaComentarios(long idRemision, Elemento elemento, TipoConexion tipoConexion);

        List<FlujoRemision> obtenerFlujosRemision(long idRemision, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Overloaded with the three-parameter form below. Only this form carries TipoElemento, the
        /// amounts and TipoConexion, so callers of the short form cannot choose the connection.
        /// </summary>
        int guardarProductosEnvioRemision(long idRemisionTraspaso, int numeroViaje, List<ProductoEnvio> productosViaje, TipoElemento tipoElemento, double montoDivision, double abono, double restante, TipoConexion tipoConexion);

        /// <summary>
        /// Short overload with no TipoElemento, no amounts and no connection parameter.
        /// </summary>
        int guardarProductosEnvioRemision(long idRemisionTraspaso, int numeroViaje, List<ProductoEnvio> productosViaje);

        /// <summary>
        /// Mótodo que obtiene los productos acumulados de todos los viajes en la remisión hasta ese numero de viaje
        /// </summary>
        /// <param name="idRemision">Identificador de la remision</param>
        /// <param name="numeroViaje">Número de viaje en donde se quiere obtener los productos acumulados</param>
        /// <param name="tipoConexion">Conexion a donde se bsucara</param>
        List<ProductoEnvio> productosEnvioTotales(long idRemision, int numeroViaje, TipoConexion tipoConexion);

        /// <summary>
        /// Acts on a single trip given by numeroViaje. eliminarTodoFlujoEnvio below drops that
        /// parameter and covers every trip of the element.
        /// </summary>
        int eliminarFlujoEnvio(long idRemisionTraspaso, int numeroViaje, TipoElemento tipoElemento, TipoConexion tipoConexion);

        int marcarIncompletoFlujoEnvio(long idRemisionTraspaso, int numeroViaje, TipoElemento tipoElemento, TipoConexion tipoConexion);

        int eliminarTodoFlujoEnvio(long idRemisionTraspaso, TipoElemento tipoElemento, TipoConexion tipoConexion);

        /// <summary>
        /// Like cancelar, this takes only the Remision and no TipoConexion.
        /// </summary>
        long rehabilitar(Remision remision);

        int eliminarComentarios(int idComentarioRemision, TipoConexion tipoConexion);

        EstatusVentas obtenerEstatusRemision(long idRemision, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Overloads the four-parameter obtenerFlujoRemision above, which returns a FlujoRemision.
        /// This two-parameter form returns only a FlujoPedido value, and the parameter list decides
        /// which overload a call binds to.
        /// </summary>
        FlujoPedido obtenerFlujoRemision(long idRemision, TipoConexion tipoConexion);

        bool remisionImpresa(long idRemision, TipoConexion tipoConexion);

        InformacionPagoDTO obtenerInformacionPago(long idRemision, long idSucursal, TipoConexion tipoConexion);

        List<CotizacionesVigentesDTO> buscarCotizacionesVigentes(long idCliente, TipoConexion tipoConexion);

        /// <summary>
        /// pagado is a single bool, so the same call both sets and clears the mark for one trip.
        /// </summary>
        int pagarNoPagarViaje(long idRemisionTraspaso, int numeroViaje, TipoElemento tipoElemento, bool pagado, TipoConexion tipoConexion);

        int asignarElemento(TipoElemento tipoElemento, long idElemento, int numeroViaje, string usuario, TipoConexion tipoConexion);

        /// <summary>
        /// Returns a string, not a bool, for the same TipoElemento, idElemento and numeroViaje key
        /// that asignarElemento takes.
        /// </summary>
        string validarAsignacion(TipoElemento tipoElemento, long idElemento, int numeroViaje, TipoConexion tipoConexion);

        /// <summary>
        /// Keyed by usuario only, with no TipoConexion parameter.
        /// </summary>
        List<CardControlSimple> asignacionesUsuario(string usuario);
    }
}
