/*
 * Runs one telefono through add, duplicate-number check, update, reads by entity and by id, and
 * removal. The first statement deletes rows for entity 92901 or numbers starting with 92901, so
 * Single on the entity's list can hold.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioTelefonoTests
    {
        [Fact]
        public void altaValidacionActualizacionYBaja()
        {
            Db.execute("delete from telefono where idEntidad=92901 or telefono like '92901%'");
            var repo = new RepositorioTelefono();
            var telefono = new Telefono { idEntidad = 92901, codigoModelo = 34, telefono = "9290100001", tipo = TipoTelefono.Celular, nombre = "CASA",
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            // The generated id is checked only by its leading digits, "35".
            long id = repo.entityAdd(telefono, TipoConexion.CONEXION_PRINCIPAL);
            Assert.StartsWith("35", id.ToString());

            // With exclusion id 0, an existing number returns -1. When the only match is the
            // excluded id itself, the result is 0.
            Assert.Equal(-1, repo.validarTelefonoExistente("9290100001", 0, TipoConexion.Local));
            Assert.Equal(0, repo.validarTelefonoExistente("9290100001", id, TipoConexion.Local));
            telefono.telefono = "9290100002";
            // entityUpdate returns the telefono's id, not a row count.
            Assert.Equal(id, repo.entityUpdate(telefono, TipoConexion.Local));
            var leido = repo.telefonosEntidad(92901, TipoConexion.Local).Single();
            Assert.Equal(("9290100002", TipoTelefono.Celular, 34), (leido.telefono, leido.tipo, leido.codigoModelo));
            Assert.Equal("CASA", repo.telefonoPorId(id, TipoConexion.Local).nombre);

            // Removal returns 1, after which telefonoPorId returns null.
            Assert.Equal(1, repo.entityRemove(id, TipoConexion.Local));
            Assert.Null(repo.telefonoPorId(id, TipoConexion.Local));
        }
    }
}
