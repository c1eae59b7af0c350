using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaColonia
    {
        /// <summary>
        /// Colonias con su municipio y su zona en la sucursal @idSucursal; idMunicipio 0 son todas, si no las del municipio @idMunicipio
        /// </summary>
        public StringBuilder listaColonias(int idMunicipio)
        {
            return new StringBuilder(string.Format("select A.idColonia, A.descripcion, B.descripcion as municipio, A.codigoPostal, A.parametro, A.flete, A.fleteDomingo, A.kilometros, A.costoKm, A.tipo, A.estatus, ifnull(C.zona, '') as zona from {0} A inner join {1} B on (A.idMunicipio=B.idMunicipio) left join zona_colonia C on (C.idColonia=A.idColonia and C.idSucursal=@idSucursal) {2} order by A.descripcion", Tablas.COLONIA, Tablas.MUNICIPIO, idMunicipio == 0 ? "" : "where A.idMunicipio=@idMunicipio"));
        }

        public StringBuilder actualizarColonia()
        {
            return new StringBuilder(string.Format("update {0} set descripcion=@descripcion, idPais=@idPais, idEstado=@idEstado, idMunicipio=@idMunicipio, codigoPostal=@codigoPostal, parametro=@parametro, flete=@flete, fleteDomingo=@fleteDomingo, estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, kilometros=@kilometros, costoKm=@costoKm, tipo=@tipo where idColonia=@idColonia", Tablas.COLONIA));
        }

        /// <summary>
        /// Parámetro de envío del rango de kilómetros que contiene @kilometros
        /// </summary>
        public StringBuilder obtenerParametroEnvio()
        {
            return new StringBuilder("select idParametroColonia, kmInicial, kmFinal, costoKM, parametro, envio, envioDomingoFestivo, usuarioCreacion, fechaCreacion, usuarioModificacion, fechaModificacion from parametro_colonia where @kilometros between kmInicial and kmFinal order by kmInicial limit 1");
        }

        /// <summary>
        /// Actualiza la zona de la colonia en la sucursal si ya existe, si no la agrega
        /// </summary>
        public StringBuilder validarAltaEditaZona(bool existe)
        {
            return new StringBuilder(existe
                ? "update zona_colonia set zona=@zona where idColonia=@idColonia and idSucursal=@idSucursal"
                : "insert into zona_colonia (idColonia, zona, idSucursal) values (@idColonia, @zona, @idSucursal)");
        }
    }
}
