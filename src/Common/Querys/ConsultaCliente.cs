/*
 * Builds the SQL text for clients and their fiscal data as StringBuilder objects. It covers client
 * listings and phone lookups, client and incident writes, fiscal-data inserts, updates and
 * lookups, and the emails of fiscal records. No method runs a query. Each returns a fresh
 * StringBuilder whose @ placeholders the caller binds under the same names before executing it.
 * Some methods choose between variants of a statement from their flags.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Text;

namespace Common.Querys
{
    public class ConsultaCliente
    {
        /// <summary>
        /// Lists active clients (estatus=1) by full name. Each name part is wrapped in ifnull, so a
        /// missing surname becomes an empty piece instead of nulling the whole name, and trim
        /// removes the edge spaces. RFC and employee come from correlated subqueries that use max
        /// to pick one value when there are several, or give '' or 0 when there are none.
        /// group_concat joins all domicile names. aplicaCredito true limits the list to clients
        /// with credit; false adds nothing.
        /// </summary>
        public StringBuilder listaClientes(bool aplicaCredito)
        {
            return new StringBuilder(string.Format("select A.idCliente, trim(concat(ifnull(B.nombre,''),' ',ifnull(B.apellidoPaterno,''),' ',ifnull(B.apellidoMaterno,''))) as cliente, A.telefono, A.celular, " +
                "ifnull((select max(F.rfc) from {2} F where F.idCliente=A.idCliente),'') as rfc, A.correo, A.idPersona, A.aplicaCredito, A.creditoMaximo, " +
                "ifnull((select group_concat(D.cliente) from {3} D where D.idPersona=A.idPersona),'') as nombreDomicilio, ifnull(S.descripcion,'') as segmento, " +
                "ifnull((select max(E.idEmpleado) from {4} E where E.idCliente=A.idCliente),0) as idEmpleado, A.fechaCreacion, A.usuarioCreacion, A.fechaModificacion, A.usuarioModificacion " +
                "from {0} A inner join {1} B on (A.idPersona=B.idPersona) left join {5} S on (A.idSegmentoCliente=S.idSegmentoCliente) where A.estatus=1 {6} order by cliente",
                Tablas.CLIENTE, Tablas.PERSONA, Tablas.DATOS_FISCALES, Tablas.DOMICILIO, Tablas.EMPLEADO_CLIENTE, Tablas.SEGMENTO_CLIENTE, aplicaCredito ? "and A.aplicaCredito=1" : ""));
        }

        /// <summary>
        /// Overwrites all listed columns of the client, including estatus and the credit fields, so
        /// every parameter must be bound, not only the changed ones.
        /// </summary>
        public StringBuilder actualizarCliente()
        {
            return new StringBuilder(string.Format("update {0} set telefono=@telefono, celular=@celular, recibe=@recibe, alerta=@alerta, idSegmentoCliente=@idSegmentoCliente, correo=@correo, estatus=@estatus, " +
                "fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, aplicaCredito=@aplicaCredito, creditoMaximo=@creditoMaximo where idCliente=@idCliente", Tablas.CLIENTE));
        }

        public StringBuilder buscarClientePorTelefono()
        {
            return new StringBuilder(string.Format("select idCliente from {0} where telefono=@telefono or celular=@telefono", Tablas.CLIENTE));
        }

        /// <summary>
        /// Uses the same phone match but also returns the name and both numbers. The left join
        /// keeps a client with no person row, and its name becomes '' after ifnull and trim.
        /// </summary>
        public StringBuilder buscarClientePorTelefonoValidacion()
        {
            return new StringBuilder(string.Format("select A.idCliente, trim(concat(ifnull(B.nombre,''),' ',ifnull(B.apellidoPaterno,''),' ',ifnull(B.apellidoMaterno,''))) as cliente, A.telefono, A.celular " +
                "from {0} A left join {1} B on (A.idPersona=B.idPersona) where A.telefono=@telefono or A.celular=@telefono", Tablas.CLIENTE, Tablas.PERSONA));
        }

        public StringBuilder guardarIncidencia()
        {
            return new StringBuilder(string.Format("insert into {0} (idIncidenciaCliente,idCliente,estatus,tipo,consecutivoRemision,monto,descripcion,idSucursal,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,comentarioEstatus) " +
                "values (@idIncidenciaCliente,@idCliente,@estatus,@tipo,@consecutivoRemision,@monto,@descripcion,@idSucursal,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@comentarioEstatus)", Tablas.INCIDENCIA_CLIENTE));
        }

        /// <summary>
        /// Changes only the status fields and audit columns of an incident. Amount, type and
        /// description keep their inserted values.
        /// </summary>
        public StringBuilder actualizarIncidencia()
        {
            return new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, comentarioEstatus=@comentarioEstatus, " +
                "sucursalEstatus=@sucursalEstatus where idIncidenciaCliente=@idIncidenciaCliente", Tablas.INCIDENCIA_CLIENTE));
        }

        /// <summary>
        /// The caller supplies the fiscal-data id together with the address, contact, tax regime
        /// and CFDI-use values.
        /// </summary>
        public StringBuilder registrarDatosFiscales()
        {
            return new StringBuilder(string.Format("insert into {0} (idDatosFiscales,idCliente,nombreRazonSocial,rfc,idPais,idEstado,idMunicipio,idCiudad,colonia,codigoPostal,calle,numeroExterior,numeroInterior,telefono,correo,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,regimenFiscal,usoCfdi) " +
                "values (@idDatosFiscales,@idCliente,@nombreRazonSocial,@rfc,@idPais,@idEstado,@idMunicipio,@idCiudad,@colonia,@codigoPostal,@calle,@numeroExterior,@numeroInterior,@telefono,@correo,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@regimenFiscal,@usoCfdi)", Tablas.DATOS_FISCALES));
        }

        public StringBuilder actualizarDatosFiscales()
        {
            return new StringBuilder(string.Format("update {0} set idCliente=@idCliente, nombreRazonSocial=@nombreRazonSocial, rfc=@rfc, idPais=@idPais, idEstado=@idEstado, idMunicipio=@idMunicipio, idCiudad=@idCiudad, colonia=@colonia, " +
                "codigoPostal=@codigoPostal, calle=@calle, numeroExterior=@numeroExterior, numeroInterior=@numeroInterior, telefono=@telefono, correo=@correo, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion, " +
                "regimenFiscal=@regimenFiscal, usoCfdi=@usoCfdi where idDatosFiscales=@idDatosFiscales", Tablas.DATOS_FISCALES));
        }

        public StringBuilder obtenerDatosFiscales(bool porIdDatosFiscales, bool porRfc)
        {
            // porIdDatosFiscales takes precedence over porRfc, and with both false the filter is
            // by client. For example, (true, true) still filters by @idDatosFiscales.
            string condicion = porIdDatosFiscales ? "A.idDatosFiscales=@idDatosFiscales" : porRfc ? "A.rfc=@rfc" : "A.idCliente=@idCliente";
            // The location catalogs are left joins wrapped in ifnull, so a record whose catalog id
            // has no match still returns, with an empty description.
            return new StringBuilder(string.Format("select A.idDatosFiscales, A.idCliente, A.nombreRazonSocial, A.rfc, A.idPais, ifnull(P.descripcion,'') as pais, A.idEstado, ifnull(E.descripcion,'') as estado, " +
                "A.idMunicipio, ifnull(M.descripcion,'') as municipio, A.idCiudad, ifnull(C.descripcion,'') as ciudad, A.colonia, A.codigoPostal, A.calle, A.numeroExterior, A.numeroInterior, A.telefono, A.correo, " +
                "A.usuarioCreacion, A.fechaCreacion, A.fechaModificacion, A.usuarioModificacion, A.regimenFiscal, A.usoCfdi " +
                "from {0} A left join {1} P on (A.idPais=P.idPais) left join {2} E on (A.idEstado=E.idEstado) left join {3} M on (A.idMunicipio=M.idMunicipio) left join {4} C on (A.idCiudad=C.idCiudad) where {5}",
                Tablas.DATOS_FISCALES, Tablas.PAIS, Tablas.ESTADO, Tablas.MUNICIPIO, Tablas.CIUDAD, condicion));
        }

        /// <summary>
        /// Touches only the tax regime and CFDI use, leaving address and contact data as they are.
        /// </summary>
        public StringBuilder actualizarRegimenFiscal()
        {
            return new StringBuilder(string.Format("update {0} set regimenFiscal=@regimenFiscal, usoCfdi=@usoCfdi where idDatosFiscales=@idDatosFiscales", Tablas.DATOS_FISCALES));
        }

        /// <summary>
        /// Lists every fiscal record with no filter. Records not tied to a client survive the left
        /// joins with esCliente 'NO' and an empty cliente. concat_ws skips null address parts
        /// instead of nulling the whole direccion.
        /// </summary>
        public StringBuilder catalogoDatosFiscales()
        {
            return new StringBuilder(string.Format("select A.idDatosFiscales, A.idCliente, A.nombreRazonSocial, A.rfc, A.colonia, A.codigoPostal, A.calle, A.numeroExterior, A.numeroInterior, A.telefono, A.correo, " +
                "trim(concat(ifnull(C.nombre,''),' ',ifnull(C.apellidoPaterno,''),' ',ifnull(C.apellidoMaterno,''))) as cliente, if(B.idCliente is null,'NO','SI') as esCliente, " +
                "concat_ws(' ',A.calle,A.numeroExterior,A.numeroInterior,A.colonia,A.codigoPostal) as direccion " +
                "from {0} A left join {1} B on (A.idCliente=B.idCliente) left join {2} C on (B.idPersona=C.idPersona) order by A.nombreRazonSocial", Tablas.DATOS_FISCALES, Tablas.CLIENTE, Tablas.PERSONA));
        }

        public StringBuilder obtenerGuardarCorreosDatosFiscales(List<CorreoDatosFiscales> correos, AccionesEntidad accion)
        {
            if (accion == AccionesEntidad.GUARDAR)
            {
                return new StringBuilder(string.Format("insert into {0} (idCorreoDatosFiscales,idDatosFiscales,correo,estatus) values (@idCorreoDatosFiscales,@idDatosFiscales,@correo,@estatus)", Tablas.CORREO_DATOS_FISCALES));
            }
            if (accion == AccionesEntidad.EDITAR)
            {
                return new StringBuilder(string.Format("update {0} set correo=@correo where idCorreoDatosFiscales=@idCorreoDatosFiscales", Tablas.CORREO_DATOS_FISCALES));
            }
            return new StringBuilder(string.Format("select idCorreoDatosFiscales, idDatosFiscales, correo, estatus from {0} where idDatosFiscales=@idDatosFiscales", Tablas.CORREO_DATOS_FISCALES));
        }
    }
}
