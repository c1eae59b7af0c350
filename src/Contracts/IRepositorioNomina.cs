using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio de las nominas
    /// </summary>
    public interface IRepositorioNomina : IRepositorioGenerico<Nomina>
    {
        /// <summary>
        /// Carga la lista de conceptos de la nomina
        /// </summary>
        /// <param name="esCombo">Determina si es un control combo</param>
        /// <param name="quitarPercepciones">True si desea que solo las deducciones debe mostrar</param>
        /// <param name="conceptos">Lista de los conceptos que se asignarán a un usuario</param>
        /// <returns>Lista de los conceptos de la nómina</returns>
        List<ConceptoNomina> listaConceptosNomina(bool esCombo, bool quitarPercepciones, List<UsuarioConcepto> conceptos);

        /// <summary>
        /// Lista de los conceptos asignados a un usuario
        /// </summary>
        /// <param name="usuario">Usuario a buscar</param>
        /// <returns>Lista de los conceptos asignados al usuario</returns>
        List<UsuarioConcepto> conceptosUsuario(string usuario);

        /// <summary>
        /// Carga la nomina de la fecha indicada
        /// </summary>
        /// <param name="fechaPeriodo">Fecha a buscar</param>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si no se encuentra la nómina; De lo contrario regresa la nómina</returns>
        Nomina nominaPorFecha(DateTime fechaPeriodo, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Carga los datos de una nomina por su identificador
        /// </summary>
        /// <param name="idNomina">Identificador de la nomina</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si no se encuentra la nomina; De lo contrario regresa la nomina</returns>
        Nomina nominaPorId(long idNomina, TipoConexion tipoConexion);

        /// <summary>
        /// guarda un movimiento a la nomina
        /// </summary>
        /// <param name="movimientoNomina">Objeto del movimiento a guardar</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se guardo el movimiento de la nomina; de lo contrario regresa el identificador del movimiento de la nomina</returns>
        long altaMovimientoNomina(MovimientoNomina movimientoNomina, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los movimientos de un empleado
        /// </summary>
        /// <param name="idEmpleado">Identificador del empleado</param>
        /// <param name="idNomina">Identificador de la nomina</param>
        /// <param name="verPercepciones">Indica si se ven los movimientos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Una lista de los movimiento del empleado</returns>
        List<MovimientoNomina> movimientosNominaEmpleado(long idEmpleado, long idNomina, bool verPercepciones, TipoConexion tipoConexion);

        /// <summary>
        /// Lista de la nomina por el identificador y si las descarga
        /// </summary>
        /// <param name="idSucursal">Identificador de la sucursal</param>
        /// <param name="esDescargar">Identifica si se descargo la nomina</param>
        /// <param name="identificador">Identificador de la lista</param>
        /// <param name="anio">Identificador del anio</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Una lista de la nomina </returns>
        List<Nomina> listaNomina(long idSucursal, bool esDescargar, int identificador, int anio, TipoConexion tipoConexion);

        /// <summary>
        /// Surtir la nomina
        /// </summary>
        /// <param name="nomina">Objeto de que contiene la nomina</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se daa surtido la nomina; de lo contrario regresa el identificador de la nomina surtida</returns>
        long procesarNomina(Nomina nomina, TipoConexion tipoConexion);

        /// <summary>
        /// Busca las semanas asignadas a una nomina
        /// </summary>
        /// <param name="idSucursal">Identificador d ela sucursal</param>
        /// <param name="anio">Identificador del año de la nomina</param>
        /// <param name="tipoConexion">Tipo de Conexion</param>
        /// <returns>Un catalogo genérica las semanas de la nomina</returns>
        List<CatalogoGenerico> semanasNomina(long idSucursal, int anio, TipoConexion tipoConexion);

        /// <summary>
        /// Busca la tabla de los movimientos de una nómina
        /// </summary>
        /// <param name="idNomina">Identificador de la nomina</param>
        /// <param name="idEmpleado">Identificador del empleado, para saber todos los movimientos de la nómina envie -1</param>
        /// <param name="tipoConexion">Tipo de Conexion</param>
        /// <returns>La tabla de los movimientos</returns>
        DataTable tablaMovimientosNomina(long idNomina, long idEmpleado, TipoConexion tipoConexion);

        /// <summary>
        /// Migra los movimientos de una nomina
        /// </summary>
        /// <param name="nomina">Objeto de que contiene la nomina</param>
        /// <param name="modoMovimiento">Identifica si se va a migrar, descargar todos los movimientos de una nomina</param>
        /// <returns>False si no se migraron los movimientos de la nomina; de lo contrario regresa True</returns>
        bool migrarDescargarMovimientosNomina(Nomina nomina, ModoMovimiento modoMovimiento);

        /// <summary>
        /// Baja un movimiento a la nomina
        /// </summary>
        /// <param name="idMovimientoNomina">Identificador del movimiento</param>
        /// <param name="idEmpleado">Identificador del empleado</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>true si se doy la baja; de lo contrario regresa false</returns>
        bool movimientosNominaPorIds(long idMovimientoNomina, long idEmpleado, TipoConexion tipoConexion);

        /// <summary>
        /// Carga la lista de conceptos de la nomina que son vacaciones
        /// </summary>
        /// <returns>Lista de los conceptos de la nómina</returns>
        List<ConceptoNomina> listaConceptosVacaciones();

        /// <summary>
        /// Busca los movimiento de la nomina por su identificador
        /// </summary>
        /// <param name="idMovimientoNomina">Identificador del movimiento de la nomina</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Regresa el objeto del movimiento de la nomina</returns>
        MovimientoNomina movimientosNominaPorId(long idMovimientoNomina, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda cambios en un movimiento de la nomina
        /// </summary>
        /// <param name="movimientoNomina">Objeto del movimiento a guardar</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se guardo el movimiento de la nomina; de lo contrario regresa el identificador del movimiento de la nomina</returns>
        long modificarMovimientoNomina(MovimientoNomina movimientoNomina, TipoConexion tipoConexion);

        /// <summary>
        /// Metodo que elimina un movimiento de una nomina
        /// </summary>
        /// <param name="idMovimientoNomina">Identificador del movimiento de la nomina</param>
        /// <param name="idEmpleado">Identificador del empleado</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Regresa true si se realizo el cambio</returns>
        bool eliminarMovimiento(long idMovimientoNomina, long idEmpleado, TipoConexion tipoConexion);

        /// <summary>
        /// Guardar el ahorro en nomina
        /// </summary>
        /// <param name="ahorro">Objeto de que contiene los datos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se guardo el ahorro; de lo contrario regresa el ahorro</returns>
        Ahorro guardaAhorro(Ahorro ahorro, TipoConexion tipoConexion);

        /// <summary>
        /// Actualizar el ahorro en nomina
        /// </summary>
        /// <param name="ahorro">Objeto de que contiene los datos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se actualizo el ahorro; de lo contrario regresa el ahorro</returns>
        Ahorro actualizarAhorro(Ahorro ahorro, TipoConexion tipoConexion);

        /// <summary>
        /// Buscar el ahorro en nomina
        /// </summary>
        /// <param name="idAhorro">Identificador del ahorro</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Regresa el ahorro</returns>
        Ahorro obtenerAhorro(long idAhorro, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los ahorros realizados por un empleado en una sucursal
        /// </summary>
        /// <param name="idEmpleado">Identificador del empleado a buscar</param>
        /// <param name="idSucursal">Identificador de la sucursal a buscar</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Una lista con los Ahorros buscados</returns>
        List<Ahorro> buscarAhorros(long idEmpleado, long idSucursal, TipoConexion tipoConexion);

        /// <summary>
        /// Guardar el detalle del ahorro en nomina
        /// </summary>
        /// <param name="detalleAhorro">Objeto de que contiene los datos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>0 si no se guardo el detalle del ahorro; de lo contrario regresa el detalle del ahorro</returns>
        DetalleAhorro guardarDetalleAhorro(DetalleAhorro detalleAhorro, TipoConexion tipoConexion);

        /// <summary>
        /// Buscar el detalle del ahorro en nomina
        /// </summary>
        /// <param name="detalleAhorro">Objeto de que contiene los datos</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>Regresa el detalle del ahorro</returns>
        DetalleAhorro obtenerDetalleAhorro(DetalleAhorro detalleAhorro, TipoConexion tipoConexion);

        /// <summary>
        /// Returns an int rather than a bool, so callers decide which values count as passing. The
        /// signature fixes only that the nomina is picked by idNomina and read through
        /// tipoConexion. Keep the member name spelled exactly as it is, because every caller and
        /// implementer binds to that exact identifier.
        /// </summary>
        int validarEmpledosInactivosEnMovimientos(long idNomina, TipoConexion tipoConexion);
    }
}
