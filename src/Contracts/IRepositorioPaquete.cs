using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clases que contiene los métodos para operar con base de datos
    /// </summary>
    public interface IRepositorioPaquete : IRepositorioGenerico<Paquete>
    {
        /// <summary>
        /// Obtienes los productos del paquete
        /// </summary>
        /// <param name="idPaquete">Identificador del paquete</param>
        /// <param name="tipoConexion">Conexión donde obtendrá la información</param>
        /// <returns>Una lista de productos del paquete</returns>
        List<ProductoPaquete> productosPaquete(long idPaquete, TipoConexion tipoConexion);
        
         /// <summary>
         /// Busca un paquete por id o por codigo
         /// </summary>
         /// <param name="idPaquete">Identificador del paquete</param>
         /// <param name="codigo">Codigo del paquete</param>
         /// <param name="esPorCodigo">Determina si la busqueda sera por id o por codigo</param>
         /// <param name="tipoConexion">Tipo de conexion de la busqueda</param>
        Paquete buscarPaquetePorIdCodigo(long idPaquete, string codigo, bool esPorCodigo, TipoConexion tipoConexion);
    }
}
