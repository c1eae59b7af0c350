/*
 * Builds the SQL for a folder tree. The template in estructura_carpetas is read level by level
 * through @padre, and a copy is inserted into estructura_sucursal. That copy is then read,
 * searched and updated. Rows there are soft-deleted by setting estatus to 0, and every read and
 * update here only touches rows with estatus 1. The three update builders share one private helper
 * that adds the audit fields and the key.
 */
using System.Text;

namespace Common.Querys
{
    public class ConsultasSello
    {
        // tablas de la estructura de carpetas del sello, sin constante en Tablas
        private const string ESTRUCTURA_CARPETAS = "estructura_carpetas", ESTRUCTURA_SUCURSAL = "estructura_sucursal";
        /// <summary>
        /// Shared by the insert and the selects. A column added here is also selected, and it needs
        /// a matching parameter bound on insert.
        /// </summary>
        private const string columnas = "idEstructuraSucursal,codigo,nombreArchivoCarpeta,nivel,porcentaje,padre,rutaFisica,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion," +
            "consecutivo,tipoArchivo,permiteAgregar,codigoPrincipal,permiteModificar";

        public StringBuilder obtenerEstructura()
        {
            return new StringBuilder(string.Format("select idEstructuraCarpetas,codigo,nombreCarpeta,nivel,porcentaje,padre,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,consecutivo," +
                "permiteAgregar,permiteModificar from {0} where padre=@padre order by consecutivo", ESTRUCTURA_CARPETAS));
        }

        public StringBuilder guardarEstructuraSucursal()
        {
            // Replace prefixes each column after the first with @, and the format string adds the
            // first @. For example, "idEstructuraSucursal,codigo" becomes
            // "@idEstructuraSucursal,@codigo". estatus is not in the list, so the insert does not
            // set it.
            return new StringBuilder(string.Format("insert into {0} ({1}) values (@{2})", ESTRUCTURA_SUCURSAL, columnas, columnas.Replace(",", ",@")));
        }

        public StringBuilder obtenerEstructuraSucursal(string sucursal, bool todos)
        {
            return new StringBuilder(string.Format("select {0} from {1} where estatus=1 and codigoPrincipal=@sucursal{2} order by nivel,consecutivo",
                columnas, ESTRUCTURA_SUCURSAL, todos ? "" : " and padre=@padre"));
        }

        public StringBuilder obtenerEstructuraSucursal()
        {
            // Returns one active node by its codigo.
            return new StringBuilder(string.Format("select {0} from {1} where estatus=1 and codigo=@codigo", columnas, ESTRUCTURA_SUCURSAL));
        }

        public StringBuilder filtroEstructuraSucursal()
        {
            // @filtro is used as the LIKE pattern as given, so any wildcards must already be in
            // the bound value.
            return new StringBuilder(string.Format("select codigo,nombreArchivoCarpeta,tipoArchivo,padre from {0} where estatus=1 and codigoPrincipal=@codigoPrincipal and nombreArchivoCarpeta like @filtro order by nombreArchivoCarpeta",
                ESTRUCTURA_SUCURSAL));
        }

        public StringBuilder actualizarEstructuraSucursal()
        {
            return actualizar("nombreArchivoCarpeta=@nombreArchivoCarpeta");
        }

        public StringBuilder actualizarEstructuraAvance()
        {
            return actualizar("porcentaje=@porcentaje");
        }

        public StringBuilder actualizarEstructuraEliminar()
        {
            return actualizar("estatus=0");
        }

        private StringBuilder actualizar(string campo)
        {
            // fechaModificacion comes from the database's now() rather than a parameter. Because
            // of estatus=1, repeating a delete on the same codigo changes no rows.
            return new StringBuilder(string.Format("update {0} set {1},usuarioModificacion=@usuarioModificacion,fechaModificacion=now() where codigo=@codigo and estatus=1", ESTRUCTURA_SUCURSAL, campo));
        }
    }
}
