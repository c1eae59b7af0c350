/*
 * Adds a person with a generated id, renames and updates it, then reads it back, checking that
 * names and RFC come back in upper case.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPersonaTests
    {
        [Fact]
        public void altaConIdGeneradoActualizacionYConsulta()
        {
            var repo = new RepositorioPersona();
            var persona = new Persona
            {
                nombre = "i2 ana", apellidoPaterno = "luna", apellidoMaterno = "sol", fechaNacimiento = new DateTime(1990, 5, 1), curp = "CURP", rfc = "rfc1",
                tipoPersona = new CatalogoTipoPersona { tipoPersona = "FISICA" }, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now
            };
            // The generated id is expected to start with "34".
            long id = repo.entityAdd(persona, TipoConexion.TransaccionNo);
            Assert.StartsWith("34", id.ToString());

            persona.nombre = "i2 ana maria";
            Assert.Equal(id, repo.entityUpdate(persona, TipoConexion.TransaccionNo));
            var leida = repo.personaPorId(id, TipoConexion.TransaccionNo);
            // The lowercase inputs "i2 ana maria" and "rfc1" read back as "I2 ANA MARIA" and
            // "RFC1", and the birth date is kept as given.
            Assert.Equal(("I2 ANA MARIA", "LUNA", "RFC1", "FISICA", new DateTime(1990, 5, 1)), (leida.nombre, leida.apellidoPaterno, leida.rfc, leida.tipoPersona.tipoPersona, leida.fechaNacimiento));
            // The test expects null for id 1.
            Assert.Null(repo.personaPorId(1, TipoConexion.TransaccionNo));
        }
    }
}
