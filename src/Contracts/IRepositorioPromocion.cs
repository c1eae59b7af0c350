using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio de los promocion
    /// </summary>
    public interface IRepositorioPromocion : IRepositorioGenerico<Promocion>
    {
        /// <summary>
        /// Carga los datos de un promocion por medio de su número de folio
        /// </summary>
        /// <param name="consecutivo">Número de folio de la promoción</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si la promocion no fue encontrada; De lo contrario regresa los datos de la promoción</returns>
        Promocion buscarPromocion(int consecutivo, TipoConexion tipoConexion);

        /// <summary>
        /// Busca una lista de promociones a partir de un producto base
        /// </summary>
        /// <param name="productoBase">Identificador del producto base</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        IEnumerable<Promocion> buscarPromocionProducto(long productoBase, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que busca si existe alguna promoción extente
        /// </summary>
        /// <param name="productoBase">Identificador producto base</param>
        /// <param name="tipoConexion">Tipo conexión a base de datos</param>
        int promocionExistente(long productoBase, TipoConexion tipoConexion);

        /// <summary>
        /// Carga los datos de un producto por medio de su identificador
        /// </summary>
        /// <param name="idPromocion">Identificador de la promoción</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si el producto no fue encontrado; De lo contrario regresa los datos del producto</returns>
        Promocion promocionPorId(long idPromocion, TipoConexion tipoConexion);

        /// <summary>
        /// Lista de promociones dependiendo de los filtros
        /// </summary>
        /// <param name="reporteDTO">Objeto con la información del filtro</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Regresa la lista de promociones</returns>
        IEnumerable<Promocion> listaPromociones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Takes no parameters at all, not even TipoConexion, unlike the other lookups in this
        /// contract.
        /// </summary>
        List<Linea> obtenerLineasPromocion();
    }
}
