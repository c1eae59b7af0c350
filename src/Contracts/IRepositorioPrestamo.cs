using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Contrato de Repositorio de Prestamos
    /// </summary>
    public interface IRepositorioPrestamo : IRepositorioGenerico<Prestamo>
    {
        /// <summary>
        /// Carga todos los datos del prestamo
        /// </summary>
        /// <param name="idEmpleado">Identificador del empleado</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="nomina">Nomina a la cual pertenece</param>
        /// <param name="mostrarTerminados">Ver todos los prestamos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si no se encuentra el empleado; De lo contrario regresa el objeto del empleado</returns>
        List<Prestamo> listadoPrestamos(long idEmpleado, long idSucursal, Nomina nomina, bool mostrarTerminados, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene el prestamo y sus pagos por el ID
        /// </summary>
        /// <param name="idPrestamo">Identificador del Préstamo</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        /// <returns>Objeto del prestamo</returns>
        Prestamo prestamoPorId(long idPrestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el movimiento del prestamo
        /// </summary>
        /// <param name="movimientoPrestamo">Objeto que contiene la informacíon del porque se queja</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        /// <returns>Mostrara el Identificador del prestamo</returns>
        bool procesarMovimiento(MovimientoPrestamo movimientoPrestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el movimiento del prestamo
        /// </summary>
        /// <param name="movimientoPrestamo">Objeto que contiene la informacíon del porque se queja</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        /// <returns>Mostrara el Identificador del prestamo</returns>
        long guardarMovimiento(MovimientoPrestamo movimientoPrestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los movimientos por su identificador del prestamo y los del movimientos
        /// </summary>
        /// <param name="idPrestamo">Identificador del prestamo</param>
        /// <param name="idMovimientoPrestamo">Identificador del movimiento</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        MovimientoPrestamo obtenerMovimientosPorIds(long idPrestamo, long idMovimientoPrestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que elimina los movimientos del prestamo
        /// </summary>
        /// <param name="idPrestamo">Identificador del prestamo</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        bool eliminarMovimientos(long idPrestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que guarda los movimientos del prestamo
        /// </summary>
        /// <param name="prestamo">Objeto que contiene la informacíon del prestamo</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información.</param>
        /// <returns>False si no se realizó la accion.</returns>
        bool guardarMovimientos(Prestamo prestamo, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que termina un prestamo de manera manual
        /// </summary>
        /// <param name="idsPrestamoTerminar">Lista de los identificadores de los prestamos.</param>
        /// <param name="usuarioTerminado">Usuario que realiza la terminación del prestamo.</param>
        /// <returns>False si no se realizó la acción</returns>
        bool terminarPrestamos(List<long> idsPrestamoTerminar, string usuarioTerminado); 
    }
}
