using Common.Contpaqi;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene los metodos del repositorio del portal de facturas.
    /// </summary>
    public interface IRepositorioPortalFacturas : IRepositorioGenerico<PortalFacturas>
    {
        /// <summary>
        /// Método que busca las elementos a los que se le ha pasado al portal creados en algún rango de fechas específico.
        /// </summary>
        /// <param name="idSucursal">Identificador de la sucursal a buscar</param>
        /// <param name="estatus">Estatus del elemento que se buscará</param>
        /// <param name="tipoConexion">Tipo de conexión de la base de datos.</param>
        /// <returns>Una lista de objetos de la programación de acuerdo a los parametros ingresados.</returns>
        List<PortalFacturas> buscarProgramacion(long idSucursal, EstatusCfdi estatus, TipoConexion tipoConexion);

        /// <summary>
        /// Método para agregar elementos a la programación de facturas 
        /// </summary>
        /// <param name="listaProgramacion">Lista de la programación a la cual se le quieren agregar o actualizar los campos.</param>
        /// <param name="configuracion">Configuracion de la sucursal</param>
        /// <param name="tipoConexion">Tipo de conexión de la base de datos.</param>
        /// <returns>Regresa la lista de los elementos actualizados o ingresados correctamente.</returns>
        List<PortalFacturas> guardarProgramacion(List<PortalFacturas> listaProgramacion, ConfiguracionContpaqi configuracion, TipoConexion tipoConexion);

        /// <summary>
        /// Procesa la informacion del elemento de los detalles y los asocia al codigo interno del producto
        /// </summary>
        /// <param name="portalFacturas">Objeto que determina el elemento a procesar.</param>
        /// <param name="productosContpaqi">Lista de los productos contpaqi</param>
        /// <param name="tipoConexion">Tipo de conexión de la bases de datos.</param>
        /// <returns>Regresa el objeto modificado del elemento procesado</returns>
        PortalFacturas procesarInformacionElemento(PortalFacturas portalFacturas, List<ProductoContpaqi> productosContpaqi, TipoConexion tipoConexion);

        /// <summary>
        /// Método que obtiene la lista de los productos que tiene asignado un elemento por medio de su llave y tipo
        /// </summary>
        /// <param name="programacion">Validará entre todos los elementos el tipo y numero de llave</param>
        /// <param name="tipoConexion">Conexión a donde buscará la información.</param>
        /// <returns>Regresa una lista de productos contpaqi del articulo.</returns>
        List<ProductoContpaqi> productosProgramacion(PortalFacturas programacion, TipoConexion tipoConexion);


        /// <summary>
        /// Método que actualiza los comentarios del elemento a facturar
        /// </summary>
        /// <param name="programacion">Validará entre todos los elementos el tipo y numero de llave</param>
        /// <param name="tipoConexion">Conexión a donde buscará la información.</param>
        /// <returns>Regresa el exito de la operación</returns>
        bool actualizarComentarios(PortalFacturas programacion, TipoConexion tipoConexion);
    }
}
