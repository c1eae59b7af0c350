/*
 * Tests the CFDI catalog repository. Each catalog read returns its own key and description, with
 * most descriptions formed as 'key - description' and unidad and impuesto left plain. Passing true
 * adds a leading selection row, and the key of that row differs by catalog. Further tests read the
 * emisor of a sucursal, which is null when none is stored. They also save colonias by postal code:
 * a new colonia gets an id, and reads show its description with the colonia key.
 */
using Common.FacturacionCommon;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCatalogosFacturacionTests
    {
        [Fact]
        public void catalogosSatDevuelvenClaveYDescripcionConOpcionInicialEnCombo()
        {
            // Every catalog gets a Z12 row; cfdi_tasa_cuota gets the same 0.120000 row twice plus
            // one 0.500000 Cuota row, which lets the tasa checks below show duplicates collapsed
            // and the factor filter applied.
            Db.execute("insert into cfdi_forma_pago values ('Z12','FORMA I12'); insert into cfdi_metodo_pago values ('Z12','METODO I12');" +
                "insert into cfdi_moneda values ('Z12','MONEDA I12'); insert into cfdi_regimen_fiscal values ('Z12','REGIMEN I12');" +
                "insert into cfdi_uso values ('Z12','USO I12'); insert into cfdi_tipo_comprobante values ('Z12','TIPO I12');" +
                "insert into cfdi_motivo_cancelacion (claveMotivo,descripcion) values ('Z12','MOTIVO I12'); insert into cfdi_exportacion values ('Z12','EXPORTACION I12');" +
                "insert into cfdi_objeto_impuesto values ('Z12','OBJETO I12'); insert into cfdi_unidad (unidad,clave) values ('UNIDAD I12','Z12');" +
                "insert into cfdi_impuesto values ('Z12','IMPUESTO I12'); insert into cfdi_tipo_factor values ('FactorI12');" +
                "insert into cfdi_tasa_cuota values ('0.120000','Z12','FactorI12'),('0.120000','Z12','FactorI12'),('0.500000','Z12','Cuota')");
            var repositorio = new RepositorioCatalogosFacturacion();

            Assert.Equal("Z12 - FORMA I12", repositorio.catalogoFormaPago(false).Single(x => x.formaPago == "Z12").descripcion);
            Assert.Equal("Z12 - METODO I12", repositorio.catalogoMetodoPago(false).Single(x => x.metodoPago == "Z12").descripcion);
            Assert.Equal("Z12 - MONEDA I12", repositorio.catalogoMoneda(false).Single(x => x.moneda == "Z12").descripcion);
            Assert.Equal("Z12 - REGIMEN I12", repositorio.catalogoRegimenFiscal(false).Single(x => x.regimenFiscal == "Z12").descripcion);
            Assert.Equal("Z12 - USO I12", repositorio.catalogoUsoCfdi(false).Single(x => x.usoCfdi == "Z12").descripcion);
            Assert.Equal("Z12 - TIPO I12", repositorio.catalogoTipoComprobante(false).Single(x => x.tipoDeComprobante == "Z12").descripcion);
            Assert.Equal("Z12 - MOTIVO I12", repositorio.catalogoMotivoCancelacion(false).Single(x => x.claveMotivo == "Z12").descripcion);
            Assert.Equal("Z12 - EXPORTACION I12", repositorio.catalogoExportacion(false).Single(x => x.claveExportacion == "Z12").descripcion);
            Assert.Equal("Z12 - OBJETO I12", repositorio.catalogoObjetoImpuesto(false).Single(x => x.objetoImpuesto == "Z12").descripcion);
            // Unlike the catalogs above, unidad and impuesto return the description without the
            // key prefix.
            Assert.Equal("UNIDAD I12", repositorio.catalogoUnidad(false).Single(x => x.clave == "Z12").unidad);
            Assert.Equal("IMPUESTO I12", repositorio.catalogoImpuesto(false).Single(x => x.claveImpuesto == "Z12").descripcion);
            Assert.Single(repositorio.catalogoTipoFactor(false), x => x.tipoFactor == "FactorI12");

            // en combo la primera opción es la de selección, y la lista lleva una fila más
            Assert.Equal("---", repositorio.catalogoFormaPago(true).First().formaPago);
            // The selection row's key depends on the catalog: '00' for regimen fiscal and idUnidad
            // 0 for unidad, rather than the '---' used for forma de pago.
            Assert.Equal("00", repositorio.catalogoRegimenFiscal(true).First().regimenFiscal);
            Assert.Equal(0, repositorio.catalogoUnidad(true).First().idUnidad);
            Assert.Equal(repositorio.catalogoUsoCfdi(false).Count() + 1, repositorio.catalogoUsoCfdi(true).Count());

            // tasa o cuota: distintas, del impuesto y factor pedidos; sin impuesto no hay ninguna
            Assert.Equal("0.120000", repositorio.catalogoTasaCuota(false, "Z12", "FactorI12").Single().valor);
            // For factor Cuota only the 0.500000 value qualifies, so the combo list is the '---'
            // row followed by that value.
            Assert.Equal(new[] { "---", "0.500000" }, repositorio.catalogoTasaCuota(true, "Z12", "Cuota").Select(x => x.valor));
            Assert.Empty(repositorio.catalogoTasaCuota(false, null, "Cuota"));
        }

        [Fact]
        public void emisorDeLaSucursalONuloSiNoTiene()
        {
            Db.execute("insert into cfdi_emisor (idSucursal,rfc,nombre,regimen,version,monedaDefault,lugarExpedicionCp,serie,apiKey) values (91201,'AAA010101AAA','EMISOR I12','601','4.0','MXN','64000','FI12','llave')");
            var repositorio = new RepositorioCatalogosFacturacion();
            // The lookup is by idSucursal; sucursal 91299 has no emisor row and gives null rather
            // than an empty object.
            var emisor = repositorio.emisorCfdi(91201);
            Assert.Equal("EMISOR I12", emisor.nombre);
            Assert.Equal("601", emisor.regimen);
            Assert.Equal("FI12", emisor.serie);
            Assert.Equal("llave", emisor.apiKey);
            Assert.Null(repositorio.emisorCfdi(91299));
        }

        [Fact]
        public void coloniaNuevaRecibeIdDelModeloYSeMuestraConSuClave()
        {
            var repositorio = new RepositorioCatalogosFacturacion();
            var colonia = new CfdiCodigoPostal { codigoPostal = "91212", descripcion = "CENTRO I12", estatus = 1, claveColonia = "0012" };
            // The colonia has no id, so the call assigns one, returns it and also writes it into
            // idCodigoPostal; the test expects it to start with 41.
            long id = repositorio.guardarColoniaContpaqi(colonia, TipoConexion.NoAsignada);
            Assert.StartsWith("41", id.ToString());
            Assert.Equal(id, colonia.idCodigoPostal);

            // con id ya asignado se guarda tal cual
            Assert.Equal(91212001, repositorio.guardarColoniaContpaqi(new CfdiCodigoPostal { idCodigoPostal = 91212001, codigoPostal = "91212", descripcion = "SIN CLAVE I12", claveColonia = "" }, TipoConexion.Local));

            var guardada = repositorio.codigoPostalPorId(id, TipoConexion.NoAsignada);
            // With claveColonia 0012, the read description becomes '[0012] - [CENTRO I12]' while
            // nombreColonia keeps the bare name; the colonia saved with an empty clave keeps its
            // description unchanged.
            Assert.Equal("[0012] - [CENTRO I12]", guardada.descripcion);
            Assert.Equal("CENTRO I12", guardada.nombreColonia);
            Assert.Equal("SIN CLAVE I12", repositorio.codigoPostalPorId(91212001, TipoConexion.Local).descripcion);
            // An id with no stored colonia returns null.
            Assert.Null(repositorio.codigoPostalPorId(1, TipoConexion.Local));

            var colonias = repositorio.catalogoColoniasCodigoPostal(true, "91212").ToList();
            Assert.Equal("SELECCIONE...", colonias[0].descripcion);
            // Three rows: the SELECCIONE... entry plus the two colonias saved under 91212; with a
            // null postal code the plain list is empty.
            Assert.Equal(3, colonias.Count);
            Assert.Empty(repositorio.catalogoColoniasCodigoPostal(false, null));
        }
    }
}
