/*
 * Checks RepositorioEmpleado. An employee with no persona is refused with id 0, and a valid one
 * gets a generated id starting with "30". Reads return the code upper-cased, along with branch,
 * puesto and persona data. An empleado_cliente row inserted directly appears on the next read. The
 * tests also cover the catalog strings, lookups by code and by personal key, status changes, and
 * the per-puesto combo with and without its placeholder row.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioEmpleadoTests
    {
        static Empleado empleado(Persona persona) => new Empleado
        {
            codigo = "i3e01", persona = persona, sucursal = new Sucursal { idSucursal = 33000300 }, estatus = EstatusEmpleado.Activo, telefono = "81", celular = "811",
            puesto = new Puesto { idPuesto = 33001 }, categoria = new Categoria { idCategoria = 1 }, area = new Area { idArea = 0 }, seguroSocial = "nss1", sueldo = 1200,
            fechaIngreso = new DateTime(2020, 1, 6), usuarioCreacion = "I3", fechaCreacion = DateTime.Now, usuarioModificacion = "I3", fechaModificacion = DateTime.Now,
            nacionalidad = "MX", montoInfonavit = 50, procesarInfonavit = true, clavePersonal = "CLAVE_I3", atiende = "ANA I3", realizaEntregas = true
        };

        [Fact]
        public void altaConsultaYCambiosDeEmpleado()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno,apellidoMaterno) values (33001,'ANA','I3','LOPEZ'); insert into sucursal (idSucursal,descripcion,abreviatura) values (33000300,'SUC EMP I3','EMP'); insert into puesto (idPuesto,descripcion) values (33001,'CHOFER I3')");
            var repositorio = new RepositorioEmpleado();
            // A null persona makes entityAdd return 0 instead of an id.
            Assert.Equal(0, repositorio.entityAdd(empleado(null), TipoConexion.Local));
            long id = repositorio.entityAdd(empleado(new Persona { idPersona = 33001 }), TipoConexion.Local);
            Assert.StartsWith("30", id.ToString());

            var leido = repositorio.empleadoPorId(id, TipoConexion.Local);
            Assert.Equal("I3E01", leido.codigo);
            Assert.Equal("EMP", leido.sucursal.abreviatura);
            Assert.True(leido.procesarInfonavit && leido.realizaEntregas);
            Assert.Null(leido.empleadoCliente);
            // The link is inserted outside the repository, so only the reread after the update
            // shows empleadoCliente.
            Db.execute($"insert into empleado_cliente (idCliente,idEmpleado) values (33001,{id})");
            leido.sueldo = 1500;
            Assert.Equal(id, repositorio.entityUpdate(leido, TipoConexion.Local));
            leido = repositorio.empleadoPorId(id, TipoConexion.Local);
            Assert.Equal(1500, leido.sueldo);
            Assert.Equal(33001, leido.empleadoCliente.idCliente);

            var catalogo = repositorio.catalogo(33000300, TipoConexion.Local).Single();
            // codigoNombreEmpleado is the code, " - ", then name and surnames. infonavit reads
            // "SI" because procesarInfonavit is true.
            Assert.Equal("I3E01 - ANA I3 LOPEZ", catalogo.codigoNombreEmpleado);
            Assert.Equal("CHOFER I3", catalogo.puesto);
            Assert.Equal("SI", catalogo.infonavit);
            Assert.Equal(id, repositorio.buscarEmpleadoPorCodigo("I3E01", TipoConexion.Local).idEmpleado);
            // An unknown code returns null.
            Assert.Null(repositorio.buscarEmpleadoPorCodigo("I3E99", TipoConexion.Local));
            // The personal key resolves to the atiende value.
            Assert.Equal("ANA I3", repositorio.obtenerBuscarClavePersonal("CLAVE_I3", TipoConexion.Local));

            Assert.True(repositorio.cambiarEstatusEmpleado(id, EstatusEmpleado.Inactivo, TipoConexion.Local));
            Assert.Equal(EstatusEmpleado.Inactivo, repositorio.empleadoPorId(id, TipoConexion.Local).estatus);
            // An id with no employee returns false.
            Assert.False(repositorio.cambiarEstatusEmpleado(33999, EstatusEmpleado.Inactivo, TipoConexion.Local));
        }

        [Fact]
        public void empleadosPorPuestoConSeleccioneEnCombo()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno) values (33002,'LUIS','I3'); insert into empleado (idEmpleado,idPersona,idPuesto) values (33002,33002,33002)");
            var repositorio = new RepositorioEmpleado();
            // With true, the combo starts with a "SELECCIONE..." row, and the name is in chofer.
            var combo = repositorio.catalogoEmpleadosPorPuesto(new Puesto { idPuesto = 33002 }, true, TipoConexion.Local).ToList();
            Assert.Equal(new[] { "SELECCIONE...", "LUIS I3" }, combo.Select(x => x.chofer));
            // The overload taking a list of puesto ids with false adds no placeholder. Puesto
            // 33003 has no employees here, so a single row comes back.
            Assert.Equal(33002, repositorio.catalogoEmpleadosPorPuesto(new List<int> { 33002, 33003 }, false, TipoConexion.Local).Single().idEmpleado);
        }
    }
}
