/*
 * Builds the SQL text for reading and updating addresses and returns it as StringBuilder objects.
 * None of these methods runs a query; each one leaves @-named parameters, such as @idDomicilio or
 * @idPersona, for the caller to bind. Most table names come from the Tablas constants through
 * string.Format, but obtenerZona writes its table name into the text. The read queries join an
 * address row to its catalogue descriptions. actualizarDomicilio can put two update statements
 * into one text, so it needs a command that accepts several statements.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Holds no state. Each method returns a new StringBuilder, so a caller can append to one
    /// result without changing what later calls return.
    /// </summary>
    public class ConsultaDomicilio
    {
        /// <summary>
        /// Domicilio @idDomicilio con las descripciones de país, estado, municipio y los datos de su colonia
        /// </summary>
        public StringBuilder selectDomicilioPorId()
        {
            // Country, state and municipality are left joins, so an address with no match there
            // still returns, with null descriptions. The colony is an inner join, so an address
            // whose idColonia has no colony row returns no row at all. The estatus and tipo
            // columns here come from the colony row E, not from the address.
            return new StringBuilder(string.Format("select A.idDomicilio, A.calle, A.numero, A.idPais, B.descripcion as pais, A.idEstado, C.descripcion as estado, A.idMunicipio, D.descripcion as municipio, A.idColonia, E.descripcion as colonia, E.codigoPostal, E.parametro, E.flete, E.fleteDomingo, E.kilometros, E.costoKm, E.estatus, E.tipo, A.entrecalles, A.referencias, A.tipoDomicilio, A.idPersona, A.origenDomicilio, A.usuarioCreacion, A.fechaCreacion, A.usuarioModificacion, A.fechaModificacion, A.esPrincipal, A.activa, A.esEmpresa, A.cliente, A.telefono, A.celular, A.recibe, A.urlMaps, A.comentarios from {0} A left join {1} B on (A.idPais=B.idPais) left join {2} C on (A.idEstado=C.idEstado) left join {3} D on (A.idMunicipio=D.idMunicipio) inner join {4} E on (A.idColonia=E.idColonia) where A.idDomicilio=@idDomicilio", Tablas.DOMICILIO, Tablas.PAIS, Tablas.ESTADO, Tablas.MUNICIPIO, Tablas.COLONIA));
        }

        /// <summary>
        /// Zona de la colonia @idColonia en la sucursal @idSucursal
        /// </summary>
        public StringBuilder obtenerZona()
        {
            // The zone depends on both the colony and the branch, so one colony can give a
            // different row for each branch. When nothing matches, the result is empty.
            return new StringBuilder("select idZonaColonia, idColonia, zona, idSucursal from zona_colonia where idColonia=@idColonia and idSucursal=@idSucursal");
        }

        /// <summary>
        /// Domicilios activos de la persona @idPersona, el principal primero
        /// </summary>
        public StringBuilder domiciliosPersona()
        {
            // The inner joins on colony and municipality drop an active address whose colony or
            // municipality has no row. Sorting by esPrincipal desc puts the main address first (1
            // before 0), and ties follow creation order, oldest first.
            return new StringBuilder(string.Format("select A.idDomicilio, A.calle, A.numero, B.descripcion as colonia, C.descripcion as municipio, A.entrecalles, B.parametro, B.flete, B.fleteDomingo, A.esPrincipal, A.esEmpresa, A.cliente, A.telefono, A.celular, A.recibe, A.urlMaps, A.usuarioCreacion, A.fechaCreacion from {0} A inner join {1} B on (A.idColonia=B.idColonia) inner join {2} C on (A.idMunicipio=C.idMunicipio) where A.idPersona=@idPersona and A.activa=1 order by A.esPrincipal desc, A.fechaCreacion", Tablas.DOMICILIO, Tablas.COLONIA, Tablas.MUNICIPIO));
        }

        /// <summary>
        /// Domicilios activos de los clientes, con el nombre del cliente
        /// </summary>
        public StringBuilder clienteDomicilio()
        {
            // Only addresses whose person is also in the client table appear, because of the inner
            // join through D. concat_ws skips null name parts, and the list is sorted by that full
            // name. No parameters need binding.
            return new StringBuilder(string.Format("select A.idDomicilio, A.calle, concat_ws(' ', E.nombre, E.apellidoPaterno, E.apellidoMaterno) as cliente, A.numero, B.descripcion as colonia, C.descripcion as municipio, A.entrecalles, B.parametro, B.flete, B.fleteDomingo, A.esPrincipal, A.esEmpresa from {0} A inner join {1} B on (A.idColonia=B.idColonia) inner join {2} C on (A.idMunicipio=C.idMunicipio) inner join {3} D on (A.idPersona=D.idPersona) inner join {4} E on (D.idPersona=E.idPersona) where A.activa=1 order by cliente", Tablas.DOMICILIO, Tablas.COLONIA, Tablas.MUNICIPIO, Tablas.CLIENTE, Tablas.PERSONA));
        }

        /// <summary>
        /// Domicilios activos de clientes en la misma colonia (@idEstado, @idMunicipio, @idColonia), con sus incidencias abiertas
        /// </summary>
        public StringBuilder domiciliosSimilares()
        {
            // The incidencia column is a correlated subquery. It joins, with commas, the
            // descriptions of the client's incidences that have estatus 0, and ifnull turns a
            // client with none into an empty string. concat gives null if calle or numero is null.
            // telefono comes from the client row D, not from the address.
            return new StringBuilder(string.Format("select A.idDomicilio, concat(A.calle, ' ', A.numero) as domicilioCalleNumero, concat(A.calle, ' ', A.numero, ', Col.:', B.descripcion, ', ', C.descripcion) as domicilioCompleto, D.idCliente, concat_ws(' ', E.nombre, E.apellidoPaterno, E.apellidoMaterno) as cliente, ifnull((select group_concat(F.descripcion separator ', ') from {5} F where F.idCliente=D.idCliente and F.estatus=0), '') as incidencia, D.telefono from {0} A inner join {1} B on (A.idColonia=B.idColonia) inner join {2} C on (A.idMunicipio=C.idMunicipio) inner join {3} D on (A.idPersona=D.idPersona) inner join {4} E on (D.idPersona=E.idPersona) where A.idEstado=@idEstado and A.idMunicipio=@idMunicipio and A.idColonia=@idColonia and A.activa=1", Tablas.DOMICILIO, Tablas.COLONIA, Tablas.MUNICIPIO, Tablas.CLIENTE, Tablas.PERSONA, Tablas.INCIDENCIA_CLIENTE));
        }

        /// <summary>
        /// Actualiza el domicilio; cuando es el principal (esPrincipal 1) los demás domicilios de la persona dejan de serlo
        /// </summary>
        public StringBuilder actualizarDomicilio(int esPrincipal)
        {
            StringBuilder sql = new StringBuilder();
            // With esPrincipal 1 the text holds two statements separated by a semicolon, and the
            // clearing update runs before the main update.
            if (esPrincipal == 1)
            {
                // This is a self-join: B is the address being saved and A is every other address
                // of the same person. Each of those others gets esPrincipal=0. Example: for a
                // person with addresses 5 and 8, saving 8 as the main one clears 5 and then writes
                // 8.
                sql.AppendFormat("update {0} A inner join {0} B on (A.idPersona=B.idPersona and A.idDomicilio<>B.idDomicilio) set A.esPrincipal=0 where B.idDomicilio=@idDomicilio; ", Tablas.DOMICILIO);
            }
            // Every editable column is overwritten, so all of these parameters must be bound,
            // including esPrincipal itself. idPersona and the creation columns are not touched.
            sql.AppendFormat("update {0} set calle=@calle, numero=@numero, idPais=@idPais, idEstado=@idEstado, idMunicipio=@idMunicipio, idColonia=@idColonia, entrecalles=@entrecalles, referencias=@referencias, tipoDomicilio=@tipoDomicilio, origenDomicilio=@origenDomicilio, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion, esPrincipal=@esPrincipal, activa=@activa, esEmpresa=@esEmpresa, cliente=@cliente, telefono=@telefono, celular=@celular, recibe=@recibe, urlMaps=@urlMaps, comentarios=@comentarios where idDomicilio=@idDomicilio", Tablas.DOMICILIO);
            return sql;
        }
    }
}
