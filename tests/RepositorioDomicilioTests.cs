/*
 * Tests RepositorioDomicilio for person 93201. At the start of the test, its country, state,
 * municipality, colony, client and client incident are deleted and reinserted under fixed ids.
 * Addresses are saved with a generated or a given id and read back with the catalog descriptions
 * joined in. Making the second address principal clears the flag on the first. The test also
 * covers the client-address and similar-address lookups, and checks that deactivating an address
 * drops it from domiciliosPersona.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioDomicilioTests
    {
        /// <summary>
        /// numero repeats the id as text. esPrincipal is the only field that differs between calls.
        /// </summary>
        static Domicilio nuevo(long idDomicilio, int esPrincipal) => new Domicilio
        {
            idDomicilio = idDomicilio, calle = "i2 calle", numero = idDomicilio.ToString(), pais = new Pais { idPais = 93201 }, estado = new Estado { idEstado = 93201 },
            municipio = new Municipio { idMunicipio = 93201 }, colonia = new Colonia { idColonia = 93201 }, entrecalles = "a y b", referencias = "porton", tipoDomicilio = 1,
            persona = new Persona { idPersona = 93201 }, origenDomicilio = 1, esPrincipal = esPrincipal, activa = true, cliente = "", telefono = "1", celular = "2", recibe = "ANA",
            urlMaps = "", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now
        };

        [Fact]
        public void altaConsultasYCambioDePrincipal()
        {
            Db.execute("delete from domicilio where idPersona=93201; delete from pais where idPais=93201; delete from estado where idEstado=93201; delete from municipio where idMunicipio=93201;" +
                "delete from colonia where idColonia=93201; delete from cliente where idCliente=93201; delete from incidencia_cliente where idCliente=93201; delete from persona where idPersona=93201;" +
                "insert into pais (idPais,descripcion) values (93201,'I2 PAIS DOM'); insert into estado (idEstado,descripcion) values (93201,'I2 ESTADO DOM');" +
                "insert into municipio (idMunicipio,descripcion) values (93201,'I2 MUN DOM'); insert into colonia (idColonia,descripcion,codigoPostal,flete) values (93201,'I2 COL DOM','93201',45);" +
                "insert into persona (idPersona,nombre,apellidoPaterno,apellidoMaterno) values (93201,'ANA','LUNA','SOL'); insert into cliente (idCliente,idPersona,telefono) values (93201,93201,'555');" +
                "insert into incidencia_cliente (idCliente,estatus,descripcion) values (93201,0,'NO PAGA')");
            var repo = new RepositorioDomicilio();
            // An id of 0 gets a generated id starting with "33", while the given 93202 is kept as
            // is.
            long id = repo.entityAdd(nuevo(0, 1), TipoConexion.LOCAL);
            Assert.StartsWith("33", id.ToString());
            Assert.Equal(93202, repo.entityAdd(nuevo(93202, 0), TipoConexion.Local));

            var leido = repo.domicilioPorId(id, TipoConexion.Local);
            // The lowercase "i2 calle" comes back upper-cased, and flete 45 comes from the colony.
            Assert.Equal(("I2 CALLE", "I2 PAIS DOM", "I2 MUN DOM", "I2 COL DOM", 45.0, true), (leido.calle, leido.pais.descripcion, leido.municipio.descripcion, leido.colonia.descripcion, leido.colonia.flete, leido.activa));
            var segundo = nuevo(93202, 1);
            // Saving the second address as principal turns the first one's esPrincipal to 0.
            Assert.Equal(93202, repo.entityUpdate(segundo, TipoConexion.Local));
            // The catalog lists the principal address first.
            Assert.Equal(new long[] { 93202, id }, repo.domiciliosPersonaCatalogo(93201, TipoConexion.Local).Select(x => x.idDomicilio));
            Assert.Equal(0, repo.domicilioPorId(id, TipoConexion.Local).esPrincipal);
            // cliente is the person's name and both surnames joined with spaces.
            Assert.Equal("ANA LUNA SOL", repo.clienteDomicilio(TipoConexion.Local).First(x => x.idDomicilio == id).cliente);
            var similar = repo.domiciliosSimilares(segundo, TipoConexion.Local).First(x => x.idDomicilio == id);
            // The similar address carries the client id, the incident description and the client's
            // phone.
            Assert.Equal((93201L, "NO PAGA", "555"), (similar.idCliente, similar.incidencia, similar.telefono));

            segundo.activa = false;
            repo.entityUpdate(segundo, TipoConexion.Local);
            // domiciliosPersona leaves out the deactivated address, unlike the catalog, which
            // listed both.
            Assert.Equal(new[] { id }, repo.domiciliosPersona(93201, TipoConexion.Local).Select(x => x.idDomicilio));
        }
    }
}
