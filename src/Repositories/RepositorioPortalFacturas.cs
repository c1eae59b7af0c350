/*
 * Moves invoice-portal schedule records between connections. Schedules are read by branch and
 * status, and new ones are stored after a duplicate check and a fresh folio; product lists and
 * comments are also written. Most writes run first on the connection the caller names and then
 * again on DBOnline. The DBOnline run depends on the first run's success for inserts and product
 * data, but not for comments. Each method rebuilds or clears the inherited parameters list before
 * its statements, and statement texts come from ConsultaFacturaPortal.
 */
using Common.Entities;
using Common.Querys;
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using DataAccess.Contracts;
using Common.Contpaqi;
using Common.ValueObjects;
using Common.Utils;

namespace DataAccess.Repositories
{
    public class RepositorioPortalFacturas : RepositorioMaestro, IRepositorioPortalFacturas, IRepositorioGenerico<PortalFacturas>
    {
        #region Constructores
        public RepositorioPortalFacturas() : base() { }        
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Reads schedule records for a branch and status on the given connection. It returns null,
        /// not an empty list, when nothing is found, so callers must check for null. A value that
        /// fails to parse in any numeric, enum or date column throws.
        /// </summary>
        public List<PortalFacturas> buscarProgramacion(long idSucursal, EstatusCfdi estatus, TipoConexion tipoConexion)
        {
            List<PortalFacturas> lista = null;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            this.parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            // The code filter passed to the query builder is null here, so the statement text
            // varies only with the status.
            DataTable dt = ExecuteReaderParameters(new ConsultaFacturaPortal().buscarProgramacion(null, estatus).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                lista = new List<PortalFacturas>();
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new PortalFacturas
                    {
                        idFacturaPortal = row["idFacturaPortal"].ToString(),
                        codigoFacturacion = row["codigoFacturacion"].ToString(),
                        idDatosFiscales = row["idDatosFiscales"].ToString(),
                        idSucursal = row["idSucursal"].ToString(),
                        serie = row["serie"].ToString(),
                        folio = int.Parse(row["folio"].ToString()),
                        total = double.Parse(row["total"].ToString()),
                        comentarios = row["comentarios"].ToString(),
                        estatus = (EstatusCfdi)int.Parse(row["estatus"].ToString()),
                        estatusElemento = (EstatusVentas)int.Parse(row["estatusElemento"].ToString()),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        usuarioModificacion = row["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                        idDocumento = long.Parse(row["idDocumento"].ToString()),
                        formaPago = row["formaPago"].ToString(),
                        regimenFiscal = row["regimenFiscal"].ToString(),
                        usoCfdi = row["usoCfdi"].ToString(),
                        fechaElemento = Convert.ToDateTime(row["fechaElemento"].ToString()),
                        consecutivoElemento = int.Parse(row["consecutivoElemento"].ToString()),
                        tipoElemento = (TipoElemento)int.Parse(row["tipoElemento"].ToString()),
                        idElemento = long.Parse(row["idElemento"].ToString()),
                        contacto = row["contacto"].ToString()
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Metodo para guardar informacion de la programacion en la tabla
        /// </summary>
        /// <param name="listaProgramacion"></param>
        /// <param name="configuracion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public List<PortalFacturas> guardarProgramacion(List<PortalFacturas> listaProgramacion, ConfiguracionContpaqi configuracion, TipoConexion tipoConexion)
        {
            // A schedule is considered only when its idSucursal text parses to the configured
            // branch; a non-numeric idSucursal throws.
            foreach(PortalFacturas programacion in listaProgramacion)
            {
                if (configuracion.idSucursal != long.Parse(programacion.idSucursal))
                    continue;
                // Clears the shared list instead of creating a new one, then looks the facturación
                // code up on the base default connection, passing EstatusCfdi.ninguno to the query
                // builder.
                this.parameters.Clear();
                this.parameters.Add(new MySqlParameter("@codigoFacturacion", programacion.codigoFacturacion));
                DataTable dt = ExecuteReaderParameters(new ConsultaFacturaPortal().buscarProgramacion(programacion.codigoFacturacion, EstatusCfdi.ninguno).ToString());
                // An existing row for the code means it is already stored, so it is skipped; this
                // keeps repeated runs over the same list from inserting the same code twice.
                if (dt != null && dt.Rows.Count > 0)
                {                    
                    continue;
                }
                // The insert result is not checked. The method returns the same list it was given,
                // including entries that were skipped or not inserted.
                insertarProgramacion(programacion, configuracion, tipoConexion);
            }
            return listaProgramacion;
        }

        #endregion


        #region Metodos Privados
        /// <summary>
        /// Stores one new schedule with a Contpaqi folio. Only schedules whose folio is still 0 are
        /// handled; one with a folio already set returns false without a write.
        /// </summary>
        private bool insertarProgramacion(PortalFacturas programacion, ConfiguracionContpaqi configuracion, TipoConexion tipoConexion)
        {
            bool resultado = false;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idSucursal", programacion.idSucursal));
            this.parameters.Add(new MySqlParameter("@serie", configuracion.serie));
            this.parameters.Add(new MySqlParameter("@idEmpresaContpaq", configuracion.idEmpresaContpaq));
            this.parameters.Add(new MySqlParameter("@codigoConcepto", configuracion.codigoConcepto));
            if(programacion.folio == 0)
            {
                // The next folio is read on the caller's connection using the configured serie,
                // company, concept and branch parameters set above. When a row comes back, the
                // schedule also takes the configured serie, the seleccionado status and a
                // processing comment.
                DataTable dtFolio = ExecuteReaderParameters(new ConsultaFacturaPortal().selectFolioContpaqi().ToString(), tipoConexion);
                if(dtFolio != null && dtFolio.Rows.Count > 0)
                {
                    DataRow row = dtFolio.Rows[0];
                    programacion.folio = int.Parse(row["folio"].ToString());
                    programacion.serie = configuracion.serie;
                    programacion.estatus = EstatusCfdi.seleccionado;
                    programacion.comentarios = "Registro procesado para su generación.";
                }
                // If no folio row was found, the folio is still 0 and nothing is inserted.
                if (programacion.folio == 0)
                    return false;
                // A fresh parameter list replaces the folio lookup parameters, so the insert and
                // the following update see only the schedule's own values.
                this.parameters = new List<MySqlParameter>();
                this.parameters.Add(new MySqlParameter("@idFacturaPortal", programacion.idFacturaPortal));
                this.parameters.Add(new MySqlParameter("@codigoFacturacion", programacion.codigoFacturacion));
                this.parameters.Add(new MySqlParameter("@idDatosFiscales", programacion.idDatosFiscales));
                this.parameters.Add(new MySqlParameter("@idSucursal", programacion.idSucursal));
                this.parameters.Add(new MySqlParameter("@serie", programacion.serie));
                this.parameters.Add(new MySqlParameter("@folio", programacion.folio));
                this.parameters.Add(new MySqlParameter("@total", programacion.total));
                this.parameters.Add(new MySqlParameter("@comentarios", programacion.comentarios));
                this.parameters.Add(new MySqlParameter("@estatus", programacion.estatus));
                this.parameters.Add(new MySqlParameter("@usuarioCreacion", programacion.usuarioCreacion));
                this.parameters.Add(new MySqlParameter("@fechaCreacion", programacion.fechaCreacion));
                this.parameters.Add(new MySqlParameter("@usuarioModificacion", programacion.usuarioModificacion));
                this.parameters.Add(new MySqlParameter("@fechaModificacion", programacion.fechaModificacion));
                this.parameters.Add(new MySqlParameter("@usoCfdi", programacion.usoCfdi));
                this.parameters.Add(new MySqlParameter("@formaPago", programacion.formaPago));
                this.parameters.Add(new MySqlParameter("@regimenFiscal", programacion.regimenFiscal));
                this.parameters.Add(new MySqlParameter("@tipoElemento", (int)programacion.tipoElemento));
                this.parameters.Add(new MySqlParameter("@contacto", programacion.contacto));
                // The insert goes to the caller's connection first. Only when it adds a row is the
                // matching update run on DBOnline with the same parameters, and true is returned
                // only when both statements affect a row.
                int result = ExecuteNonQuery(new ConsultaFacturaPortal().insertarProgramacion().ToString(), tipoConexion);
                if (result > 0)
                {
                    result = ExecuteNonQuery(new ConsultaFacturaPortal().actualizarProgramacion().ToString(), TipoConexion.DBOnline);
                    if (result > 0)
                        resultado = true;
                }
            }
            return resultado;
        }
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Metodo para guardar la relacion de productos que aparecen en el comprobante generado
        /// </summary>
        /// <param name="portalFacturas"></param>
        /// <param name="productosContpaqi"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public PortalFacturas procesarInformacionElemento(PortalFacturas portalFacturas, List<ProductoContpaqi> productosContpaqi, TipoConexion tipoConexion)
        {
            // Writes the product relation for a generated invoice using the schedule's ids,
            // statuses and element data; the statement text itself is built from the product list.
            this.parameters = new List<MySqlParameter>();            
            this.parameters.Add(new MySqlParameter("@idFacturaPortal", portalFacturas.idFacturaPortal));
            this.parameters.Add(new MySqlParameter("@usuarioCreacion", portalFacturas.usuarioCreacion));
            this.parameters.Add(new MySqlParameter("@estatusElemento", (int)portalFacturas.estatusElemento));
            this.parameters.Add(new MySqlParameter("@estatus", (int)portalFacturas.estatus));
            this.parameters.Add(new MySqlParameter("@consecutivoElemento", portalFacturas.consecutivoElemento));
            this.parameters.Add(new MySqlParameter("@fechaElemento", portalFacturas.fechaElemento));
            this.parameters.Add(new MySqlParameter("@idElemento", portalFacturas.idElemento));

            // The same statement runs on the caller's connection and then, only if that run
            // affected a row, on DBOnline. Neither count is returned, and the schedule passed in
            // is returned as it came.
            int result = ExecuteNonQuery(new ConsultaFacturaPortal().procesarInformacionElemento(productosContpaqi).ToString(), tipoConexion);
            if(result > 0)
            {
                result = ExecuteNonQuery(new ConsultaFacturaPortal().procesarInformacionElemento(productosContpaqi).ToString(), TipoConexion.DBOnline);
            }
            return portalFacturas;
        }

        /// <summary>
        /// Lists the products stored for one schedule on the given connection, and returns null
        /// when there are none. A column that fails to parse throws.
        /// </summary>
        public List<ProductoContpaqi> productosProgramacion(PortalFacturas programacion, TipoConexion tipoConexion)
        {
            List<ProductoContpaqi> result = null;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idFacturaPortal", programacion.idFacturaPortal));
            DataTable dt = ExecuteReaderParameters(new ConsultaFacturaPortal().productosProgramacion().ToString(),tipoConexion);
            if(dt != null && dt.Rows.Count > 0)
            {
                result = new List<ProductoContpaqi>();
                foreach(DataRow row in dt.Rows)
                {
                    result.Add(new ProductoContpaqi {
                        idProductoContpaqi = int.Parse(row["idProductoContpaqi"].ToString()),
                        idFacturaPortal = long.Parse(row["idFacturaPortal"].ToString()),
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        codigoProducto = row["codigoProducto"].ToString(),
                        codigoUnidadBase = row["codigoUnidadBase"].ToString(),
                        controlExistencia = int.Parse(row["controlExistencia"].ToString()),
                        tipoProducto = int.Parse(row["tipoProducto"].ToString()),
                        fechaAltaProducto = Convert.ToDateTime(row["fechaAltaProducto"].ToString()),
                        codigoAlmacen = row["codigoAlmacen"].ToString(),
                        unidades = double.Parse(row["unidades"].ToString()),
                        precio = double.Parse(row["precio"].ToString()),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString())
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the comment and status of a schedule, with the statement text chosen by status.
        /// It runs on the caller's connection and then always on DBOnline, and the return value
        /// reflects only the DBOnline count.
        /// </summary>
        public bool actualizarComentarios(PortalFacturas programacion, TipoConexion tipoConexion)
        {
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idFacturaPortal", programacion.idFacturaPortal));
            this.parameters.Add(new MySqlParameter("@codigoFacturacion", programacion.codigoFacturacion));
            this.parameters.Add(new MySqlParameter("@comentarios", programacion.comentarios));
            this.parameters.Add(new MySqlParameter("@estatus", (int)programacion.estatus));
            int result = ExecuteNonQuery(new ConsultaFacturaPortal().actualizarComentarios(programacion.estatus).ToString(), tipoConexion);
            result = ExecuteNonQuery(new ConsultaFacturaPortal().actualizarComentarios(programacion.estatus).ToString(), TipoConexion.DBOnline);
            return result > 0;
        }
        #endregion

        #region implements

        /// <summary>
        /// None of the generic CRUD operations are supported; all four throw NotSupportedException.
        /// </summary>
        public long entityAdd(PortalFacturas entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<PortalFacturas> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(PortalFacturas entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
