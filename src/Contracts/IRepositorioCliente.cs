/*
 * Declares data access for Cliente records and for the IncidenciaCliente, DatosFiscales and email
 * records attached to them. DatosFiscales are saved and updated on their own and tied to a client
 * through relacionarDatosFiscalesCliente. A fiscal record can be reached by its own id, by RFC, or
 * per client.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    public interface IRepositorioCliente : IRepositorioGenerico<Cliente>
    {
        /// <summary>
        /// Filters by aplicaCredito and is the only member declared here that takes no
        /// TipoConexion.
        /// </summary>
        IEnumerable<CatalogoCliente> catalogo(bool aplicaCredito);
        Cliente clientePorId(long idCliente, TipoConexion tipoConexion);
        bool buscarClientePorTelefono(string telefono, TipoConexion tipoConexion);
        long guardarIncidencia(IncidenciaCliente incidenciaCliente, TipoConexion tipoConexion);
        long actualizarIncidencia(IncidenciaCliente incidenciaCliente, TipoConexion tipoConexion);
        IncidenciaCliente incidenciaClientePorId(long idIncidenciaCliente, TipoConexion tipoConexion);
        long registrarDatosFiscales(DatosFiscales datosFiscales, TipoConexion tipoConexion);
        long actualizarDatosFiscales(DatosFiscales datosFiscales, TipoConexion tipoConexion);
        /// <summary>
        /// Takes idCliente, idDatosFiscales and rfc in one call, with idDatosFiscales and rfc each
        /// paired with a bool flag named for it.
        /// </summary>
        DatosFiscales obtenerDatosFiscales(long idCliente, long idDatosFiscales, bool porIdDatosFiscales, string rfc, bool porRfc, TipoConexion tipoConexion);
        int actualizarRegimenFiscal(long idDatosFiscales, string regimenFiscal, string usoCfdi, TipoConexion tipoConexion);
        IEnumerable<DatosFiscales> catalogoDatosFiscales(TipoConexion tipoConexion);
        /// <summary>
        /// Receives idCliente along with the rfc and returns a bool.
        /// </summary>
        bool validarRfcExistente(string rfc, long idCliente, TipoConexion tipoConexion);
        int relacionarDatosFiscalesCliente(long idDatosFiscales, long idCliente, TipoConexion tipoConexion);
        /// <summary>
        /// Overload keyed by idCliente alone that returns a List of CatalogoDatosFiscales rather
        /// than one DatosFiscales.
        /// </summary>
        List<CatalogoDatosFiscales> obtenerDatosFiscales(long idCliente, TipoConexion tipoConexion);
        /// <summary>
        /// A single method covers email lists for an idDatosFiscales: it receives a list and an
        /// AccionesEntidad and hands a list back.
        /// </summary>
        List<CorreoDatosFiscales> obtenerGuardarCorreosDatosFiscales(List<CorreoDatosFiscales> correos, long idDatosFiscales, AccionesEntidad accion, TipoConexion tipoConexion);
        /// <summary>
        /// Takes the same telefono argument as buscarClientePorTelefono but returns a DataTable
        /// rather than a bool.
        /// </summary>
        DataTable buscarClientePorTelefonoValidacion(string telefono, TipoConexion tipoConexion);
    }
}
