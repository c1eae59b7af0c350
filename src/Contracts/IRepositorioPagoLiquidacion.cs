using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Contrato donde están las operaciones de la clase repositorio del pago de liquidación
    /// </summary>
    public interface IRepositorioPagoLiquidacion : IRepositorioGenerico<PagoLiquidacion>
    {
        /// <summary>
        /// Busca los pagos de las facturas
        /// </summary>
        /// <param name="reporteDTO">Objeto que contiene los datos del reporte</param>
        /// <param name="tipoConexion">Conexion a realizar</param>
        /// <returns>Regresa la lista de las facturas</returns>
        IEnumerable<PagoLiquidacion> listadoFaturas(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Single lookup by id on the chosen connection, alongside the list query above that
        /// filters through a ReporteDTO.
        /// </summary>
        PagoLiquidacion buscarPagoLiquidacionPorId(long idPagoLiquidacion, TipoConexion tipoConexion);
    }
}
