using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Contrato donde están las operaciones de la clase de repositorio de producciones
    /// </summary>
    public interface IRepositorioProduccion : IRepositorioGenerico<Produccion>
    {
        /// <summary>
        /// Busca una entrada (compra) por su consecutivo.
        /// </summary>
        /// <param name="consecutivo">Número de la producción a buscar.</param>
        /// <param name="tipoConexion">Tipo de conexión a utilizar.</param>
        /// <returns>'Null' si no se encuentra la producción; De lo contrario regresa la compra completa.</returns>
        Produccion buscarProduccion(int consecutivo, TipoConexion tipoConexion);

        /// <summary>
        /// Surte la producción
        /// </summary>
        /// <param name="produccion">Objeto de que contiene los datos de la producción</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se surtio la producción; de lo contrario regresa la producción</returns>
        Produccion surtirCancelarProduccion(Produccion produccion, TipoConexion tipoConexion);

        /// <summary>
        /// Método para buscar las estadísticas de producciones por sucursal
        /// </summary>
        /// <param name="fechaInicio">Fecha inicial del periodo</param>
        /// <param name="fechaFin">Fecha final del periodo</param>
        /// <param name="tipoConexion">Tipo de conexión a donde se realizará la busqueda de estadísticas</param>
        /// <returns>Lista de estadísticas de ventas de sucursales</returns>
        List<ProduccionReporte> reporte(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion);
        /// <summary>
        /// Overloads the List-returning reporte above. C# cannot overload on return type alone, so
        /// the absent TipoConexion is what separates the two. A call with two DateTime arguments
        /// binds here and gets a DataTable instead of ProduccionReporte objects.
        /// </summary>
        DataTable reporte(DateTime fechaInicio, DateTime fechaFin);
    }
}
