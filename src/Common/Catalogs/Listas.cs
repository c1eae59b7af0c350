using System.Collections.Generic;
using System.Configuration;

namespace Common.Catalogs
{
    public static class Listas
    {
        /// <summary>
        /// Cadenas de conexión MySQL por sucursal: cada connectionString del App.config cuyo nombre es un idSucursal
        /// </summary>
        public static List<CatalogoConexiones> catalogoConexiones()
        {
            var lista = new List<CatalogoConexiones>();
            foreach (ConnectionStringSettings conexion in ConfigurationManager.ConnectionStrings)
            {
                if (long.TryParse(conexion.Name, out long idSucursal))
                {
                    lista.Add(new CatalogoConexiones { idSucursal = idSucursal, valor = conexion.ConnectionString });
                }
            }
            return lista;
        }

        /// <summary>
        /// Cadena de conexión de SQL Server (CONTPAQi) de la sucursal y el ambiente: connectionString "sql_{ambiente}_{idSucursal}"
        /// </summary>
        public static CatalogoConexiones conexionStringSql(string idSucursal, string ambiente)
        {
            var conexion = ConfigurationManager.ConnectionStrings[string.Format("sql_{0}_{1}", ambiente, idSucursal)];
            return new CatalogoConexiones { idSucursal = long.Parse(idSucursal), valor = conexion?.ConnectionString };
        }

        /// <summary>
        /// Tipos de equipo: 1 servidor, 2 terminal
        /// </summary>
        public static List<CatalogoTipoEquipo> catalogoTipoEquipo()
        {
            return new List<CatalogoTipoEquipo> { new CatalogoTipoEquipo { idTipo = 1 }, new CatalogoTipoEquipo { idTipo = 2 } };
        }

        /// <summary>
        /// Permisos (idPermiso) que se ligan a un usuario nuevo con tipoPermiso DEFAULT
        /// </summary>
        public static List<int> permisosDefaultUsuario()
        {
            return new List<int> { 1, 2, 3 };
        }

        /// <summary>
        /// Permisos (idPermiso) que se ligan a un usuario con tipoPermiso ENCARGADO_BEREL: los default y los de encargado
        /// </summary>
        public static List<int> permisosEncargadoBerel()
        {
            return new List<int> { 1, 2, 3, 4, 5 };
        }

        /// <summary>
        /// Tipos de camión de la flotilla
        /// </summary>
        public static List<CatalogoTipoCamion> catalogoTipoCamion()
        {
            return new List<CatalogoTipoCamion>
            {
                new CatalogoTipoCamion { idTipo = 1, descripcion = "CAMIONETA" },
                new CatalogoTipoCamion { idTipo = 2, descripcion = "RABÓN" },
                new CatalogoTipoCamion { idTipo = 3, descripcion = "TORTHON" },
                new CatalogoTipoCamion { idTipo = 4, descripcion = "TRACTOCAMIÓN" }
            };
        }

        /// <summary>
        /// Sucursales configuradas (una por cadena de conexión); el combo agrega la opción 0 = TODAS
        /// </summary>
        public static List<CatalogoGenerico> catalogoSucursales(bool esCombo)
        {
            var lista = new List<CatalogoGenerico>();
            if (esCombo)
            {
                lista.Add(new CatalogoGenerico { idCatalogoGenerico = 0, descripcion = "TODAS" });
            }
            foreach (var conexion in catalogoConexiones())
            {
                lista.Add(new CatalogoGenerico { idCatalogoGenerico = conexion.idSucursal, descripcion = "SUCURSAL " + conexion.idSucursal });
            }
            return lista;
        }

        /// <summary>
        /// Códigos internos de los productos que cobran el envío; no aparecen en el catálogo de productos
        /// </summary>
        public static List<string> productosEnvio()
        {
            return new List<string> { "ENVIO", "FLETE" };
        }
    }
}
