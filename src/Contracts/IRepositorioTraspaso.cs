/*
 * Extends the generic Traspaso repository with the transfer lifecycle. Saving returns a
 * TraspasoDTO, and the transfer is later generated, printed, given a driver or cancelled. Its
 * movement is tracked as FlujoTraspaso records keyed by transfer id and a trip number,
 * numeroViaje. Flow records are registered, read, updated, replicated, rolled back to a
 * FlujoPedido status and listed, and numeroViajesActual returns the current trip number as an int.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioTraspaso : IRepositorioGenerico<Traspaso>
    {
        TraspasoDTO guardar(Traspaso traspaso, TipoConexion tipoConexion);

        Traspaso buscar(TraspasoDTO traspasoDTO, TipoConexion tipoConexion);

        int generarTraspaso(long idTraspaso);

        void actualizarNumeroImpresion(long idTraspaso, string impresora, FlujoPedido estatusTraspaso, int numeroViaje);

        long cancelar(Traspaso traspaso);

        /// <summary>
        /// Checks an order number against a destination branch and reports the outcome as an int.
        /// </summary>
        int validarOrden(long numeroOrden, long idSucursalDestino);

        int asignarChofer(Traspaso traspaso, TipoConexion tipoConexion);

        FlujoTraspaso obtenerFlujoTraspaso(long idTraspaso, int numeroViaje, TipoConexion tipoConexion);

        FlujoTraspaso registrarFlujo(Traspaso traspaso, TipoConexion tipoConexion);

        FlujoTraspaso updateFlujoTraspaso(FlujoTraspaso flujoTraspaso, TipoConexion tipoConexion);

        int numeroViajesActual(long idTraspaso, TipoConexion tipoConexion);

        FlujoTraspaso replicarFlujo(FlujoTraspaso flujoTraspaso, bool esFaltante, TipoConexion tipoConexion);

        int regresarFlujoTraspasos(long idTraspaso, FlujoPedido estatus, int numeroViaje, TipoConexion tipoConexion);

        List<FlujoTraspaso> obtenerFlujosTraspaso(long idTraspaso, TipoConexion tipoConexion);
    }
}
