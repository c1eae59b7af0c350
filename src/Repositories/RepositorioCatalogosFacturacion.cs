/*
 * Reads the billing catalogs kept in MySQL tables and returns them as entity lists. It also
 * returns the issuer configured for a branch and inserts or fetches postal-code neighbourhoods.
 * Every catalog method follows the same path: it runs a fixed select and, when esCombo is true,
 * adds a "SELECCIONE..." placeholder as the first item. It then maps each row, and most items get
 * a display text of the form "code - description". Parameterized calls first replace the inherited
 * parameters field and then call an execute helper that receives only the SQL text, so that field
 * is state shared across calls on the same instance. Saving a neighbourhood can first ask the
 * database for a time-based id, then runs the insert built in the constructor.
 */
using Common.Entities;
using Common.FacturacionCommon;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Inherits ExecuteReader, ExecuteReaderParameters, ExecuteNonQuery and the shared parameters
    /// field from RepositorioMaestro; every method below goes through those helpers.
    /// </summary>
    public class RepositorioCatalogosFacturacion :RepositorioMaestro, IRepositorioCatalogosFacturacion
    {
        /// <summary>
        /// Insert for the postal-code table, built once in the constructor; it names five @
        /// parameters, and the save method supplies all five before running it.
        /// </summary>
        StringBuilder insert;
        StringBuilder selectObtenerIdCodigoPostal;
        const string CFDI_CODIGO_POSTAL = "cfdi_codigo_postal", CFDI_FORMA_PAGO = "cfdi_forma_pago", CFDI_METODO_PAGO = "cfdi_metodo_pago", CFDI_MONEDA = "cfdi_moneda", CFDI_REGIMEN_FISCAL = "cfdi_regimen_fiscal", CFDI_USO = "cfdi_uso", CFDI_TIPO_COMPROBANTE = "cfdi_tipo_comprobante", CFDI_EMISOR = Tablas.CFDI_EMISOR, CFDI_MOTIVO_CANCELACION = "cfdi_motivo_cancelacion", CFDI_EXPORTACION = "cfdi_exportacion", CFDI_OBJETO_IMPUESTO = "cfdi_objeto_impuesto", CFDI_UNIDAD = "cfdi_unidad", CFDI_IMPUESTO = "cfdi_impuesto", CFDI_TIPO_FACTOR = "cfdi_tipo_factor", CFDI_TASA_CUOTA = "cfdi_tasa_cuota"; // nombres de tablas que el archivo usa sin calificar
        /// <summary>
        /// Builds both SQL texts once; they hold no per-call values, so every save on this instance
        /// reuses them.
        /// </summary>
        public RepositorioCatalogosFacturacion()
        {
            insert = new StringBuilder(
               string.Format(
                   "insert into {0} (idCodigoPostal," +//1
                                     "codigoPostal, " +//2
                                     "descripcion, " +//3
                                     "estatus, " +//4
                                     "claveColonia" +//5
                                    ") values (" +
                                    "@idCodigoPostal," +//1
                                    "@codigoPostal," +//2
                                    "@descripcion," +//3
                                    "@estatus," +//4
                                    "@claveColonia" +//5
                                    ")",
                  CFDI_CODIGO_POSTAL
                   )
               );
            // NOW(3) formatted with %Y%m%d%H%i%s%f gives 14 date-time digits plus 6 fractional
            // digits. left(...,16) keeps the 14 and the first two fractional digits, so the value
            // changes every hundredth of a second. With a prefix of 7 the id is a 17-digit string.
            selectObtenerIdCodigoPostal = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idCodigoPostal");
        }

        /// <summary>
        /// Payment forms, sorted ascending by code. The optional placeholder uses "---" as its
        /// code. Each row keeps its raw code and gets a display text such as "01 - X" for code 01
        /// and description X.
        /// </summary>
        public IEnumerable<CfdiFormaPago> catalogoFormaPago(bool esCombo)
        {
            List<CfdiFormaPago> lista = new List<CfdiFormaPago>();
            // All catalog reads here use TipoConexion.NoAsignada; only the neighbourhood lookup by
            // id and the save take a connection type from the caller.
            DataTable dt = ExecuteReader(
               string.Format(
                   "select formaPago, descripcion from {0} order by formaPago",
                   CFDI_FORMA_PAGO), Common.ValueObjects.TipoConexion.NoAsignada);

            // The placeholder is added before the rows, so when present it is always at index 0.
            if (esCombo)
            {
                lista.Add(
                    new CfdiFormaPago()
                    {
                        formaPago =  "---",
                        descripcion = "SELECCIONE..."
                    });
            }

            // With zero rows the result is just the placeholder, or an empty list when esCombo is
            // false.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiFormaPago()
                    {
                        formaPago = row["formaPago"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["formaPago"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Payment methods follow the same mapping as payment forms, but they are ordered by code
        /// descending, and a null table is handled like an empty one.
        /// </summary>
        public IEnumerable<CfdiMetodoPago> catalogoMetodoPago(bool esCombo)
        {
            List<CfdiMetodoPago> lista = new List<CfdiMetodoPago>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select metodoPago, descripcion from {0} order by metodoPago desc",
                   CFDI_METODO_PAGO), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiMetodoPago()
                    {
                        metodoPago = "---",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiMetodoPago()
                    {
                        metodoPago = row["metodoPago"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["metodoPago"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Currencies have no ORDER BY, so they come in whatever order the database returns; the
        /// placeholder code is "---".
        /// </summary>
        public IEnumerable<CfdiMoneda> catalogoMoneda(bool esCombo)
        {
            List<CfdiMoneda> lista = new List<CfdiMoneda>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select moneda, descripcion from {0}",
                   CFDI_MONEDA), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiMoneda()
                    {
                        moneda = "---",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiMoneda()
                    {
                        moneda = row["moneda"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["moneda"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Tax regimes use "00" rather than "---" as the placeholder code, so a test for the
        /// placeholder must look for "00" in this list.
        /// </summary>
        public IEnumerable<CfdiRegimen> catalogoRegimenFiscal(bool esCombo)
        {
            List<CfdiRegimen> lista = new List<CfdiRegimen>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select regimenFiscal, descripcion from {0}",
                   CFDI_REGIMEN_FISCAL), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiRegimen()
                    {
                        regimenFiscal = "00",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiRegimen()
                    {
                        regimenFiscal = row["regimenFiscal"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["regimenFiscal"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Uses of the invoice, in database order; placeholder code "---", items shown as "code -
        /// description".
        /// </summary>
        public IEnumerable<CfdiUso> catalogoUsoCfdi(bool esCombo)
        {
            List<CfdiUso> lista = new List<CfdiUso>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select usoCfdi, descripcion from {0}",
                   CFDI_USO), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiUso()
                    {
                        usoCfdi = "---",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiUso()
                    {
                        usoCfdi = row["usoCfdi"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["usoCfdi"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Voucher types, in database order; placeholder code "---", items shown as "code -
        /// description".
        /// </summary>
        public IEnumerable<CfdiTipoComprobante> catalogoTipoComprobante(bool esCombo)
        {
            List<CfdiTipoComprobante> lista = new List<CfdiTipoComprobante>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select tipoDeComprobante, descripcion from {0}",
                   CFDI_TIPO_COMPROBANTE), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiTipoComprobante()
                    {
                        tipoDeComprobante = "---",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiTipoComprobante()
                    {
                        tipoDeComprobante = row["tipoDeComprobante"].ToString(),
                        descripcion = string.Format("{0} - {1}",row["tipoDeComprobante"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Returns the issuer configured for one branch, or null when no row matches; if several
        /// rows match, only the first is read.
        /// </summary>
        public CfdiEmisor emisorCfdi(long idSucursal)
        {
            CfdiEmisor entity = null;
            // The parameters field is replaced, not appended to. ExecuteReaderParameters receives
            // only the SQL text and connection type, so @idSucursal reaches it through this field.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dt = ExecuteReaderParameters(
               string.Format(
                   "select idEmisor,idSucursal,rfc,nombre,regimen,version,monedaDefault,lugarExpedicionCp,lugarExpedicion,serie,rutaComprobantes,rutaCsdCer,rutaCsdKey,clavePrivada,apiKey,urlServicio from {0} where idSucursal=@idSucursal",
                   CFDI_EMISOR), Common.ValueObjects.TipoConexion.NoAsignada);
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new CfdiEmisor();
                DataRow dr = dt.Rows[0];

                // DBNull.ToString() yields an empty string, so a NULL idEmisor or idSucursal makes
                // the Parse calls throw FormatException. NULL text columns simply become empty
                // strings.
                entity.idEmisor = int.Parse(dr["idEmisor"].ToString());
                entity.idSucursal = long.Parse(dr["idSucursal"].ToString());
                entity.rfc = dr["rfc"].ToString();
                entity.nombre = dr["nombre"].ToString();
                entity.regimen = dr["regimen"].ToString();
                entity.version = dr["version"].ToString();
                entity.monedaDefault = dr["monedaDefault"].ToString();
                entity.lugarExpedicionCp = dr["lugarExpedicionCp"].ToString();
                entity.lugarExpedicion = dr["lugarExpedicion"].ToString();
                entity.serie = dr["serie"].ToString();
                entity.rutaComprobantes = dr["rutaComprobantes"].ToString();
                entity.rutaCsdCer = dr["rutaCsdCer"].ToString();
                entity.rutaCsdKey = dr["rutaCsdKey"].ToString();
                entity.clavePrivada = dr["clavePrivada"].ToString();
                entity.apiKey = dr["apiKey"].ToString();
                entity.urlServicio = dr["urlServicio"].ToString();
            }
            return entity;
        }

        /// <summary>
        /// Cancellation reasons keep both the numeric id and the clave; the placeholder has id 0
        /// and clave "00", and each description reads "clave - description".
        /// </summary>
        public IEnumerable<CfdiMotivoCancelacion> catalogoMotivoCancelacion(bool esCombo)
        {
            List<CfdiMotivoCancelacion> lista = new List<CfdiMotivoCancelacion>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select idMotivoCancelacion, claveMotivo, descripcion from {0}",
                   CFDI_MOTIVO_CANCELACION), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiMotivoCancelacion()
                    {
                        idMotivoCancelacion = 0,
                        claveMotivo = "00",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // int.Parse throws if idMotivoCancelacion is NULL or not numeric, which aborts
                    // the whole list.
                    lista.Add(new CfdiMotivoCancelacion()
                    {
                        idMotivoCancelacion = int.Parse(row["idMotivoCancelacion"].ToString()),
                        claveMotivo = row["claveMotivo"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["claveMotivo"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Export keys, in database order; the placeholder key is "00" and items read "key -
        /// description".
        /// </summary>
        public IEnumerable<CfdiExportacion> catalogoExportacion(bool esCombo)
        {
            List<CfdiExportacion> lista = new List<CfdiExportacion>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select claveExportacion, descripcion from {0}",
                   CFDI_EXPORTACION), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiExportacion()
                    {
                        claveExportacion = "00",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiExportacion()
                    {
                        claveExportacion = row["claveExportacion"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["claveExportacion"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Tax-object codes, in database order; the placeholder code is "00" and items read "code -
        /// description".
        /// </summary>
        public IEnumerable<CfdiObjetoImpuesto> catalogoObjetoImpuesto(bool esCombo)
        {
            List<CfdiObjetoImpuesto> lista = new List<CfdiObjetoImpuesto>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select objetoImpuesto, descripcion from {0}",
                   CFDI_OBJETO_IMPUESTO), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiObjetoImpuesto()
                    {
                        objetoImpuesto = "00",
                        descripcion = "SELECCIONE..."
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiObjetoImpuesto()
                    {
                        objetoImpuesto = row["objetoImpuesto"].ToString(),
                        descripcion = string.Format("{0} - {1}", row["objetoImpuesto"].ToString(), row["descripcion"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Units are copied as stored, with no combined display text; the placeholder puts
        /// "SELECCIONE..." in unidad, with id 0 and an empty clave.
        /// </summary>
        public IEnumerable<CfdiUnidad> catalogoUnidad(bool esCombo)
        {
            List<CfdiUnidad> lista = new List<CfdiUnidad>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select idUnidad, unidad, clave from {0}",
                   CFDI_UNIDAD), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiUnidad()
                    {
                        idUnidad = 0,
                        unidad = "SELECCIONE...",
                        clave = "",
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiUnidad()
                    {
                        idUnidad = int.Parse(row["idUnidad"].ToString()),
                        unidad = row["unidad"].ToString(),
                        clave = row["clave"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Unlike most catalogs here, descripcion is copied without the "code - " prefix; the
        /// placeholder key is "00".
        /// </summary>
        public IEnumerable<CfdiImpuesto> catalogoImpuesto(bool esCombo)
        {
            List<CfdiImpuesto> lista = new List<CfdiImpuesto>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select claveImpuesto, descripcion from {0}",
                   CFDI_IMPUESTO), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiImpuesto()
                    {
                        claveImpuesto = "00",
                        descripcion = "SELECCIONE...",
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiImpuesto()
                    {
                        claveImpuesto = row["claveImpuesto"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Factor types carry a single field, so the placeholder text goes into tipoFactor itself.
        /// </summary>
        public IEnumerable<CfdiTipoFactor> catalogoTipoFactor(bool esCombo)
        {
            List<CfdiTipoFactor> lista = new List<CfdiTipoFactor>();
            DataTable dt = ExecuteReader(
               string.Format(
                   "select tipoFactor from {0}",
                   CFDI_TIPO_FACTOR), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiTipoFactor()
                    {
                        tipoFactor = "SELECCIONE...",                        
                    });
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiTipoFactor()
                    {
                        tipoFactor = row["tipoFactor"].ToString(),                        
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Returns the rates for one tax and factor pair. A null impuesto or factor is sent as an
        /// empty string, so the query then matches only rows stored with empty values. DISTINCT
        /// collapses rows repeating the same valor, impuesto and factor.
        /// </summary>
        public IEnumerable<CfdiTasaCuota> catalogoTasaCuota(bool esCombo, string impuesto, string factor)
        {
            List<CfdiTasaCuota> lista = new List<CfdiTasaCuota>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@impuesto", impuesto ?? ""));
            parameters.Add(new MySqlParameter("@factor", factor ?? ""));
            DataTable dt = ExecuteReaderParameters(
               string.Format(
                   "select distinct valor,impuesto,factor from {0} where impuesto=@impuesto and factor=@factor",
                   CFDI_TASA_CUOTA), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                // The placeholder fills all three fields with markers, putting the prompt text in
                // impuesto.
                lista.Add(
                    new CfdiTasaCuota()
                    {
                        valor = "---",
                        impuesto = "SELECCIONE...",
                        factor = "----"
                    });
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new CfdiTasaCuota()
                    {
                        valor = row["valor"].ToString(),
                        impuesto = row["impuesto"].ToString(),
                        factor = row["factor"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Neighbourhoods for one postal code; a null code is searched as an empty string. Each
        /// item keeps the raw clave and name and also gets a display text built below.
        /// </summary>
        public IEnumerable<CfdiCodigoPostal> catalogoColoniasCodigoPostal(bool esCombo, string codigoPostal)
        {
            List<CfdiCodigoPostal> lista = new List<CfdiCodigoPostal>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigoPostal", codigoPostal ?? ""));
            DataTable dt = ExecuteReaderParameters(
               string.Format(
                   "select distinct idCodigoPostal,codigoPostal,descripcion,estatus,claveColonia from {0} where codigoPostal=@codigoPostal",
                   CFDI_CODIGO_POSTAL), Common.ValueObjects.TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new CfdiCodigoPostal()
                    {
                        idCodigoPostal = 0,
                        descripcion = "SELECCIONE...",
                        codigoPostal = "00000",
                        estatus = 0,
                        claveColonia = "-----"
                    });
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // These two strings are reassigned on every iteration; they only carry the current
                // row's values into the new item.
                string claveColonia = "";
                string colonia = "";
                foreach (DataRow row in dt.Rows)
                {
                    // The display text is "[clave] - [name]", so clave 0012 and name Centro give
                    // "[0012] - [Centro]". When the trimmed clave is empty, only the name is
                    // shown. The item's claveColonia keeps the untrimmed value.
                    claveColonia = row["claveColonia"].ToString().Trim();                    
                    colonia = "[" +claveColonia+ "] - [" + row["descripcion"].ToString()+"]";
                    if (claveColonia.Trim().Length == 0)
                        colonia = row["descripcion"].ToString();
                    // long.Parse and int.Parse throw if idCodigoPostal or estatus is NULL or not
                    // numeric.
                    lista.Add(new CfdiCodigoPostal()
                    {
                        idCodigoPostal = long.Parse(row["idCodigoPostal"].ToString()),
                        descripcion = colonia,
                        codigoPostal = row["codigoPostal"].ToString(),
                        estatus = int.Parse(row["estatus"].ToString()),
                        claveColonia = row["claveColonia"].ToString(),
                        nombreColonia = row["descripcion"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Inserts a neighbourhood and returns its id, or 0 when no id could be generated. The
        /// argument is changed: a generated id is written back into cfdiCodigoPostal.idCodigoPostal
        /// before the insert.
        /// </summary>
        public long guardarColoniaContpaqi(CfdiCodigoPostal cfdiCodigoPostal, TipoConexion tipoConexion)
        {
            long idResultado = 0;
            parameters = new List<MySqlParameter>();
            // An id is generated only when the given id is 0 and the connection type is
            // NoAsignada; any other connection type inserts the id exactly as passed, including 0.
            if (cfdiCodigoPostal.idCodigoPostal == 0 && tipoConexion == TipoConexion.NoAsignada)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", cfdiCodigoPostal.CODIGO_MODELO));
                // long.Parse below throws if CODIGO_MODELO is not numeric or the concatenation no
                // longer fits in a long; the 16 timestamp digits leave room for at most three
                // prefix digits.
                DataTable dtResultado = ExecuteReaderParameters(selectObtenerIdCodigoPostal.ToString(), tipoConexion);
                if (dtResultado == null || dtResultado.Rows.Count == 0)
                {
                    // When no id comes back, nothing is inserted and the caller receives 0.
                    return idResultado;
                }
                DataRow dr = dtResultado.Rows[0];
                cfdiCodigoPostal.idCodigoPostal = long.Parse(dr["idCodigoPostal"].ToString());
            }
            // When an id was generated, @CODIGO_MODELO stays in the list next to the five insert
            // parameters; the insert text only references those five.
            parameters.Add(new MySqlParameter("@idCodigoPostal", cfdiCodigoPostal.idCodigoPostal));
            parameters.Add(new MySqlParameter("@codigoPostal", cfdiCodigoPostal.codigoPostal));
            parameters.Add(new MySqlParameter("@descripcion", cfdiCodigoPostal.descripcion));
            parameters.Add(new MySqlParameter("@estatus", cfdiCodigoPostal.estatus));
            parameters.Add(new MySqlParameter("@claveColonia", cfdiCodigoPostal.claveColonia));
            // ExecuteNonQuery's count serves only as a success test: a positive value is replaced
            // by the row's id, otherwise that raw value is returned as is.
            idResultado = ExecuteNonQuery(insert.ToString(), tipoConexion);
            if (idResultado > 0)
            {
                idResultado = cfdiCodigoPostal.idCodigoPostal;
            }
            return idResultado;
        }

        /// <summary>
        /// Looks up one neighbourhood with the caller's connection type and returns null if it is
        /// absent; the display text follows the same "[clave] - [name]" rule as the postal-code
        /// catalog.
        /// </summary>
        public CfdiCodigoPostal codigoPostalPorId(long idCodigoPostal, TipoConexion tipoConexion)
        {
            CfdiCodigoPostal codigoPostal = null;
            // The id is a long, so string.Format writes it into the WHERE clause as plain digits.
            DataTable dt = ExecuteReader(
               string.Format(
                   "select idCodigoPostal,codigoPostal,descripcion,estatus,claveColonia from {0} where idCodigoPostal={1}",
                   CFDI_CODIGO_POSTAL, idCodigoPostal), tipoConexion);

            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];

                string claveColonia = "";
                string colonia = "";
                claveColonia = row["claveColonia"].ToString().Trim();
                colonia = "[" + claveColonia + "] - [" + row["descripcion"].ToString() + "]";
                if (claveColonia.Trim().Length == 0)
                    colonia = row["descripcion"].ToString();
                codigoPostal = new CfdiCodigoPostal()
                {
                    idCodigoPostal = long.Parse(row["idCodigoPostal"].ToString()),
                    descripcion = colonia,
                    codigoPostal = row["codigoPostal"].ToString(),
                    estatus = int.Parse(row["estatus"].ToString()),
                    claveColonia = row["claveColonia"].ToString(),
                    nombreColonia = row["descripcion"].ToString(),
                };
            }
            return codigoPostal;
        }

        /// <summary>
        /// The generic add, remove, update and list members are not offered for these catalogs;
        /// each one throws NotSupportedException.
        /// </summary>
        public long entityAdd(CfdiTipoComprobante entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(CfdiTipoComprobante entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CfdiTipoComprobante> entityList()
        {
            throw new NotSupportedException();
        }
    }
}
