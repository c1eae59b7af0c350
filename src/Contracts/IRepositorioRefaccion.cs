using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio del refaccion
    /// </summary>
    public interface IRepositorioRefaccion : IRepositorioGenerico<Refaccion>
    {
        /// <summary>
        /// Carga el catalogo refaccions
        /// </summary>
        /// <param name="esCombo">Identifica si el catalogo es para un control combo</param>
        List<Refaccion> catalogo(bool esCombo);

        /// <summary>
        /// Carga los datos de un refaccion por medio de su identificador
        /// </summary>
        /// <param name="idRefaccion">Identificador del producto</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        /// <returns>'Null' si no se encuentra la refaccion; De lo contrario regresa los datos del la refaccion</returns>
        Refaccion refaccionPorId(long idRefaccion, TipoConexion tipoConexion);

        /// <summary>
        /// Returns long, while the update and delete below return int. All three take the whole
        /// RefaccionServicio rather than separate ids.
        /// </summary>
        long guardarRefaccionServicio(RefaccionServicio refaccionServicio, TipoConexion tipoConexion);

        List<RefaccionServicio> refaccionesServicio(long idServicio, TipoConexion tipoConexion);

        bool validarRefaccionServicio(RefaccionServicio refaccionServicio, TipoConexion tipoConexion);

        int actualizarCantidadServicioRefaccion(RefaccionServicio refaccionServicio, TipoConexion tipoConexion);

        int eliminarServicioRefaccion(RefaccionServicio refaccionServicio, TipoConexion tipoConexion);

        bool validarCodigoExistente(string codigo, long idRefaccion, TipoConexion tipoConexion);

        /// <summary>
        /// Takes no TipoConexion, unlike most members of this contract.
        /// </summary>
        List<CategoriaRefaccion> categoriaRefaccion();
    }
}
