/*
 * Stores and reads customers, their incidents, their employee links and their tax data with fiscal
 * e-mail addresses, all through parameterized MySQL statements. Every public method fills the
 * inherited parameters list and then runs one or more reads or writes on the chosen local or
 * remote connection, so statements that run in a row share whatever that list holds at the time.
 * New keys are made by the server from a model code plus a timestamp, but only in the cases each
 * method checks. Tax data keeps up to three addresses packed into one column and also keeps a
 * separate address table, and the loading methods merge the two.
 */
using System;
using System.Collections.Generic;
using Common.Catalogs;
using Common.Entities;
using System.Data;
using MySql.Data.MySqlClient;
using Common.Querys;
using System.Text;
using DataAccess.Contracts;
using Common.Utils;
using Common.Cache;
using Common.ValueObjects;
using Common.Objetos;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Most SQL is built once per instance in the constructor, while other statements come from
    /// ConsultaCliente on each call. Because methods replace or clear the shared parameters list,
    /// the steps inside one method must run in the order written, and one instance should not run
    /// two of these methods at the same time.
    /// </summary>
    public class RepositorioCliente : RepositorioMaestro, IRepositorioCliente
    {
        /// <summary>
        /// Each field holds one SQL text with the table name already filled in. They are never
        /// changed after construction, and each use reads them with ToString().
        /// </summary>
        StringBuilder insert;
        StringBuilder selectObtenerId;
        StringBuilder selectClientePorId;
        StringBuilder selectObtenerIdIncidencia;
        StringBuilder selectBuscarIncidencia;
        StringBuilder selectIncidenciaPorId;
        StringBuilder selectSaldoFavor;
        StringBuilder selectObtenerIdDatosFiscales;
        StringBuilder selectObtenerIdCorreoDatosFiscales;
        StringBuilder selectValidarRfcExistente;
        StringBuilder selectValidarClienteEmpleado;
        StringBuilder insertarClienteEmpleado;
        StringBuilder updateAsignarDatosFiscalesCliente;
        StringBuilder selectValidacionRelacionExistente;
        public RepositorioCliente()
        {
            // The four key queries below work the same way. date_format gives 14 digits from year
            // to second, then six digits of microseconds, and left(…,16) keeps only the first two
            // of those, so the key is the model code followed by a timestamp to the hundredth of a
            // second. Two inserts of the same model in the same hundredth would get the same key.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idCliente");
            selectObtenerIdIncidencia = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idIncidenciaCliente");
            selectObtenerIdDatosFiscales = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDatosFiscales");
            selectObtenerIdCorreoDatosFiscales = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idCorreoDatosFiscales");
            insert = new StringBuilder(String.Format("insert into {0} (idCliente,idPersona,telefono,celular,recibe,alerta,idSegmentoCliente,correo,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,aplicaCredito,creditoMaximo) values (@idCliente,@idPersona,@telefono,@celular,@recibe,@alerta,@idSegmentoCliente,@correo,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@aplicaCredito,@creditoMaximo)", Tablas.CLIENTE));
            selectClientePorId = new StringBuilder(String.Format("select idCliente, idPersona, telefono, celular, recibe, alerta, idSegmentoCliente, correo, estatus, usuarioCreacion, fechaCreacion, fechaModificacion, usuarioModificacion, aplicaCredito, creditoMaximo from {0} where idCliente=@idCliente",Tablas.CLIENTE));
            selectBuscarIncidencia = new StringBuilder(String.Format("select idIncidenciaCliente from {0} where idCliente=@idCliente and estatus=0", Tablas.INCIDENCIA_CLIENTE));
            selectIncidenciaPorId = new StringBuilder(String.Format("select idIncidenciaCliente,idCliente,estatus,tipo,consecutivoRemision,monto,descripcion,idSucursal,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,sucursalEstatus,comentarioEstatus from {0} where idIncidenciaCliente=@idIncidenciaCliente",Tablas.INCIDENCIA_CLIENTE));
            selectSaldoFavor = new StringBuilder(String.Format("select ifnull(sum(saldoActual),0) as saldoFavor from {0} where idCliente=@idCliente;",Tablas.SALDO_FAVOR));
            // The second format slot is filled with the literal text "{0}", so this SQL keeps a
            // placeholder that validarRfcExistente fills later with an optional extra condition.
            selectValidarRfcExistente = new StringBuilder(String.Format("select idDatosFiscales from {0} where rfc=@rfc {1}", Tablas.DATOS_FISCALES,"{0}"));
            selectValidarClienteEmpleado = new StringBuilder(String.Format("select idEmpleadoCliente, idEmpleado, idCliente from {0} where idCliente=@idCliente", Tablas.EMPLEADO_CLIENTE));
            insertarClienteEmpleado = new StringBuilder(String.Format("insert into {0}(idCliente, idEmpleado) values (@idCliente,@idEmpleado) ", Tablas.EMPLEADO_CLIENTE));
            updateAsignarDatosFiscalesCliente = new StringBuilder(String.Format("update {0} set idCliente=@idCliente,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idDatosFiscales=@idDatosFiscales ", Tablas.DATOS_FISCALES));
            // Checks whether the given customer is already linked to the given tax record.
            // relacionarDatosFiscalesCliente runs it before the update, and a matching row stops
            // the update.
            selectValidacionRelacionExistente = new StringBuilder(String.Format("select idCliente from datosfiscales where idCliente=@idCliente and idDatosFiscales in (@idDatosFiscales) ", Tablas.DATOS_FISCALES));
        }


        /// <summary>
        /// Inserts a customer and returns its key, or 0 when nothing was inserted.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public long entityAdd(Cliente cliente, TipoConexion tipoConexion)
        {
            long result = 0;
            int cant;
            DataTable dt;
            DataRow row;

            parameters = new List<MySqlParameter>();
            // A key is made on the server only for a new customer written to the remote database.
            // A local write uses the idCliente the caller supplied, even when it is 0.
            if (cliente.idCliente == 0 && tipoConexion==TipoConexion.REMOTO)
            {
                //obtenemos el id del nuevo registro
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", cliente.CODIGO_MODELO));
                dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If the key query returns nothing, the method stops before any insert and returns
                // 0.
                if (dt == null || dt.Rows.Count == 0)
                    return result;
                row = dt.Rows[0];
                // The key is written back into the caller's object, so the caller sees the new id
                // even if a later step inserts nothing.
                cliente.idCliente = long.Parse(row["idCliente"].ToString());
            }

            // With no persona there is no insert and the result stays 0. The key made above may
            // still have been assigned to cliente.idCliente.
            if (cliente.persona != null)
            {
                // Clear removes @CODIGO_MODELO, so the insert gets only its own parameters. Phone,
                // mobile, recibe and alerta are stored in upper case and the e-mail in lower case,
                // and each of these must be non-null or ToUpper/ToLower throws.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idCliente", cliente.idCliente));
                parameters.Add(new MySqlParameter("@idPersona", cliente.persona.idPersona));
                parameters.Add(new MySqlParameter("@telefono", cliente.telefono.ToUpper()));
                parameters.Add(new MySqlParameter("@celular", cliente.celular.ToUpper()));
                parameters.Add(new MySqlParameter("@recibe", cliente.recibe.ToUpper()));
                parameters.Add(new MySqlParameter("@alerta", cliente.alerta.ToUpper()));
                parameters.Add(new MySqlParameter("@idSegmentoCliente", cliente.segmentoCliente.idSegmentoCliente));
                parameters.Add(new MySqlParameter("@correo", cliente.correo.ToLower()));
                parameters.Add(new MySqlParameter("@estatus", cliente.estatus));
                parameters.Add(new MySqlParameter("@usuarioCreacion", cliente.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", cliente.fechaCreacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", cliente.fechaModificacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", cliente.usuarioModificacion));
                parameters.Add(new MySqlParameter("@aplicaCredito", cliente.aplicaCredito));
                parameters.Add(new MySqlParameter("@creditoMaximo", cliente.creditoMaximo));
                cant = ExecuteNonQuery(insert.ToString(), tipoConexion);       
                if (cant > 0)
                {
                    // The employee link is attempted only after the insert wrote at least one row,
                    // and only when the caller asked for it with a positive employee id.
                    if (cliente.altaEmpleadoCliente && cliente.idEmpleado > 0)
                    {
                        altaEmpleadoCliente(cliente.idCliente, cliente.idEmpleado, tipoConexion);
                    }
                    result = cliente.idCliente;

                }
            }

            return result;
        }



        /// <summary>
        /// Removal is not offered by this repository. Any call throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing through the generic contract is not offered either. catalogo and
        /// catalogoDatosFiscales provide the lists.
        /// </summary>
        public IEnumerable<Cliente> entityList()
        {
            throw new NotSupportedException();
        }

        void altaEmpleadoCliente(long idCliente, long idEmpleado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            DataTable dt = ExecuteReaderParameters(selectValidarClienteEmpleado.ToString(),tipoConexion);
            if (dt != null && dt.Rows.Count == 0)
            {
                int cant = ExecuteNonQuery(insertarClienteEmpleado.ToString(), tipoConexion);
            }

        }


        /// <summary>
        /// Builds the customer catalogue from the remote database, optionally filtered by credit
        /// through ConsultaCliente, and returns an empty list when there are no rows.
        /// </summary>
        public IEnumerable<CatalogoCliente> catalogo(Boolean aplicaCredito)
        {
            string validarEmpleado;
            DataTable dt = ExecuteReader(new ConsultaCliente().listaClientes(aplicaCredito).ToString(), TipoConexion.REMOTO);
            List<CatalogoCliente> lista = new List<CatalogoCliente>();

            if (dt != null && dt.Rows.Count > 0)
            {
                validarEmpleado = "";
                foreach (DataRow row in dt.Rows)
                {
                    // The suffix is reset for each row so a mark from an earlier employee row does
                    // not carry over. A row whose idEmpleado reads anything other than "0" gets "
                    // - [EMPLEADO]" after its name, for example "JUAN PEREZ - [EMPLEADO]".
                    validarEmpleado = "";
                    if (!row["idEmpleado"].ToString().Equals("0"))
                    {
                        validarEmpleado = " - [EMPLEADO]";
                    }

                    // filtro joins name, phone, mobile and address name in upper case with single
                    // spaces, giving one string to search in. credito shows the same flag as
                    // aplicaCredito as "SI" or "NO". Each numeric and boolean column is parsed
                    // from its text form, so a value that does not parse throws.
                    lista.Add(new CatalogoCliente()
                    {
                        idCliente = long.Parse(row["idCliente"].ToString()),
                        cliente = row["cliente"].ToString() + validarEmpleado,
                        telefono = row["telefono"].ToString(),
                        celular = row["celular"].ToString(),
                        rfc = row["rfc"].ToString(),
                        correo = row["correo"].ToString().ToLower(),
                        idPersona = long.Parse(row["idPersona"].ToString()),
                        aplicaCredito= Convert.ToBoolean(row["aplicaCredito"].ToString()),
                        creditoMaximo= double.Parse(row["creditoMaximo"].ToString()),
                        filtro = row["cliente"].ToString().ToUpper()+ " "
                        +row["telefono"].ToString().ToUpper()+ " "
                        +row["celular"].ToString().ToUpper() + " "
                        +row["nombreDomicilio"].ToString().ToUpper(),
                        segmento= row["segmento"].ToString(),
                        credito= Convert.ToBoolean(row["aplicaCredito"].ToString()) ?"SI" :"NO",
                        fechaCreacion = row["fechaCreacion"].ToString(),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaModificacion = row["fechaModificacion"].ToString(),
                        usuarioModificacion = row["usuarioModificacion"].ToString()
                    }) ;
                }
            }
            return lista;
        }

        /// <summary>
        /// Updates the editable customer fields and returns the customer id when at least one row
        /// changed, otherwise 0. idPersona and the creation user and date are not sent, so an
        /// update cannot change them. The same upper- and lower-case rules as the insert apply.
        /// </summary>
        public long entityUpdate(Cliente cliente, TipoConexion tipoConexion)
        {
            long result = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", cliente.idCliente));
            parameters.Add(new MySqlParameter("@telefono", cliente.telefono.ToUpper()));
            parameters.Add(new MySqlParameter("@celular", cliente.celular.ToUpper()));
            parameters.Add(new MySqlParameter("@recibe", cliente.recibe.ToUpper()));
            parameters.Add(new MySqlParameter("@alerta", cliente.alerta.ToUpper()));
            parameters.Add(new MySqlParameter("@idSegmentoCliente", cliente.segmentoCliente.idSegmentoCliente));
            parameters.Add(new MySqlParameter("@correo", cliente.correo.ToLower()));
            parameters.Add(new MySqlParameter("@estatus", cliente.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", cliente.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", cliente.usuarioModificacion));
            parameters.Add(new MySqlParameter("@aplicaCredito", cliente.aplicaCredito));
            parameters.Add(new MySqlParameter("@creditoMaximo", cliente.creditoMaximo));

            int cant = ExecuteNonQuery(new ConsultaCliente().actualizarCliente().ToString(),tipoConexion);
            if (cant > 0)
            {
                result = cliente.idCliente;
            }
            return result;
        }


        /// <summary>
        /// Loads one customer and then adds three extra facts with three more queries: whether it
        /// has an open incident, its total credit balance and its employee link. Returns null when
        /// the id is not found.
        /// </summary>
        public Cliente clientePorId(long idCliente, TipoConexion tipoConexion)
        {
            Cliente cliente = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            DataTable dt = ExecuteReaderParameters(selectClientePorId.ToString(),tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                cliente = new Cliente();
                DataRow row = dt.Rows[0];
                cliente.idCliente =long.Parse(row["idCliente"].ToString());
                // Only the keys of persona and segmentoCliente are filled in here. Their other
                // fields stay at their defaults.
                cliente.persona = new Persona() { idPersona = long.Parse(row["idPersona"].ToString()) };
                cliente.telefono = row["telefono"].ToString();
                cliente.celular = row["celular"].ToString();
                cliente.recibe = row["recibe"].ToString();
                cliente.alerta = row["alerta"].ToString();
                cliente.segmentoCliente = new SegmentoCliente() { idSegmentoCliente = int.Parse(row["idSegmentoCliente"].ToString()) };
                cliente.correo = row["correo"].ToString();
                cliente.estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString());
                cliente.usuarioCreacion = row["usuarioCreacion"].ToString();
                cliente.fechaCreacion =Convert.ToDateTime(row["fechaCreacion"].ToString());
                cliente.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                cliente.usuarioModificacion = row["usuarioModificacion"].ToString();
                cliente.aplicaCredito = Convert.ToBoolean(row["aplicaCredito"].ToString());
                cliente.creditoMaximo = double.Parse(row["creditoMaximo"].ToString());

                // This query and the two after it reuse the @idCliente parameter still in the list
                // from the first query, so no parameter work may be put between them. Any incident
                // row with estatus 0 sets tieneIncidencia, and otherwise it keeps its default.
                dt = ExecuteReaderParameters(selectBuscarIncidencia.ToString(),tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    cliente.tieneIncidencia = true;
                }

                // The query wraps the sum in ifnull, so a customer with no balance rows gets 0 and
                // not a null that would break the parse.
                dt = ExecuteReaderParameters(selectSaldoFavor.ToString(),tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                   row = dt.Rows[0];                  
                   cliente.saldoFavor = double.Parse(row["saldoFavor"].ToString());                    
                }



                // Only the first link row is used. Without a link, empleadoCliente stays unset.
                dt = ExecuteReaderParameters(selectValidarClienteEmpleado.ToString(), tipoConexion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    cliente.empleadoCliente = new EmpleadoCliente()
                    {
                        idCliente = idCliente,
                        idEmpleado = long.Parse(row["idEmpleado"].ToString())
                    };
                }
            }

            return cliente;
        }

        /// <summary>
        /// Returns true when the ConsultaCliente phone search finds at least one row, and false
        /// when it finds none or gets no table.
        /// </summary>
        public bool buscarClientePorTelefono(string telefono, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@telefono", telefono));
            DataTable dt = ExecuteReaderParameters(new ConsultaCliente().buscarClientePorTelefono().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the raw table of the phone search so the caller can look at the matching rows
        /// itself. The result can be null or empty.
        /// </summary>
        public DataTable buscarClientePorTelefonoValidacion(string telefono, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@telefono", telefono));
            DataTable dt = ExecuteReaderParameters(new ConsultaCliente().buscarClientePorTelefonoValidacion().ToString(), tipoConexion);
            return dt;
        }




        /// <summary>
        /// Saves a new incident and returns its id, or 0 when the key query or the insert fails.
        /// The key is made only for remote writes with id 0, as in entityAdd.
        /// </summary>
        public long guardarIncidencia(IncidenciaCliente incidenciaCliente, TipoConexion tipoConexion)
        {
            long result = 0;
            int cant;
            DataTable dt;
            DataRow row;

            parameters = new List<MySqlParameter>();
            if (incidenciaCliente.idIncidenciaCliente == 0 && tipoConexion == TipoConexion.REMOTO)
            {
                //obtenemos el id del nuevo registro
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", incidenciaCliente.CODIGO_MODELO));
                dt = ExecuteReaderParameters(selectObtenerIdIncidencia.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                    return result;
                row = dt.Rows[0];
                incidenciaCliente.idIncidenciaCliente = long.Parse(row["idIncidenciaCliente"].ToString());
            }

            // The parameter list is rebuilt for the insert. cliente and sucursal must be set and
            // descripcion and comentarioEstatus must be non-null, because all four are read here
            // and the two texts are stored in upper case.
            parameters.Clear();          
            parameters.Add(new MySqlParameter("@idIncidenciaCliente", incidenciaCliente.idIncidenciaCliente));           
            parameters.Add(new MySqlParameter("@idCliente", incidenciaCliente.cliente.idCliente));
            parameters.Add(new MySqlParameter("@estatus", incidenciaCliente.estatus));
            parameters.Add(new MySqlParameter("@tipo", incidenciaCliente.tipo));
            parameters.Add(new MySqlParameter("@consecutivoRemision", incidenciaCliente.consecutivoRemision));
            parameters.Add(new MySqlParameter("@monto", incidenciaCliente.monto));
            parameters.Add(new MySqlParameter("@descripcion", incidenciaCliente.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@idSucursal", incidenciaCliente.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@fechaCreacion", incidenciaCliente.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", incidenciaCliente.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", incidenciaCliente.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", incidenciaCliente.usuarioModificacion));
            parameters.Add(new MySqlParameter("@comentarioEstatus", incidenciaCliente.comentarioEstatus.ToUpper()));

            cant = ExecuteNonQuery(new ConsultaCliente().guardarIncidencia().ToString(), tipoConexion);
            if (cant > 0)
            {
                result = incidenciaCliente.idIncidenciaCliente;
            }

            return result;
        }




        /// <summary>
        /// Changes only the status, its comment, the branch that set the status and the
        /// modification audit fields, and returns the incident id when at least one row changed,
        /// otherwise 0. sucursalEstatus must be set.
        /// </summary>
        public long actualizarIncidencia(IncidenciaCliente incidenciaCliente, TipoConexion tipoConexion)
        {
            long result = 0;
            parameters = new List<MySqlParameter>();           

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idIncidenciaCliente", incidenciaCliente.idIncidenciaCliente));           
            parameters.Add(new MySqlParameter("@estatus", incidenciaCliente.estatus));            
            parameters.Add(new MySqlParameter("@fechaModificacion", incidenciaCliente.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", incidenciaCliente.usuarioModificacion));
            parameters.Add(new MySqlParameter("@comentarioEstatus", incidenciaCliente.comentarioEstatus.ToUpper()));
            parameters.Add(new MySqlParameter("@sucursalEstatus", incidenciaCliente.sucursalEstatus.idSucursal));           

            int cant = ExecuteNonQuery(new ConsultaCliente().actualizarIncidencia().ToString(), tipoConexion);
            if (cant > 0)
            {
                result = incidenciaCliente.idIncidenciaCliente;
            }
            return result;
        }

        /// <summary>
        /// Loads one incident by id, or returns null when it is not found. The status and type
        /// columns are cast straight to their enums from the stored integers.
        /// </summary>
        public IncidenciaCliente incidenciaClientePorId(long idIncidenciaCliente, TipoConexion tipoConexion)
        {
            IncidenciaCliente incidencia = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idIncidenciaCliente", idIncidenciaCliente));
            DataTable dt = ExecuteReaderParameters(selectIncidenciaPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                incidencia = new IncidenciaCliente();
                DataRow row = dt.Rows[0];
                incidencia.idIncidenciaCliente = long.Parse(row["idIncidenciaCliente"].ToString());
                incidencia.cliente = new Cliente() { idCliente = long.Parse(row["idCliente"].ToString()) };
                incidencia.estatus = (EstatusIncidenciaCliente)int.Parse(row["estatus"].ToString());
                incidencia.tipo = (TipoIncidenciaCliente)int.Parse(row["tipo"].ToString());
                incidencia.consecutivoRemision = int.Parse(row["consecutivoRemision"].ToString());
                incidencia.monto = double.Parse(row["monto"].ToString());
                incidencia.descripcion = row["descripcion"].ToString();
                incidencia.sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                incidencia.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                incidencia.usuarioCreacion = row["usuarioCreacion"].ToString();
                incidencia.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                incidencia.usuarioModificacion = row["usuarioModificacion"].ToString();
                // The status branch may be empty in the table. Only a non-blank value creates a
                // Sucursal, otherwise sucursalEstatus stays unset.
                if (row["sucursalEstatus"].ToString().Trim().Length>0)
                {
                    incidencia.sucursalEstatus = new Sucursal() { idSucursal =long.Parse(row["sucursalEstatus"].ToString()) };
                }
                incidencia.comentarioEstatus = row["comentarioEstatus"].ToString();
            }

            return incidencia;
        }



        /// <summary>
        /// Inserts a tax record, then saves its extra e-mail addresses, and returns the record id
        /// or 0.
        /// </summary>
        public long registrarDatosFiscales(DatosFiscales datosFiscales, TipoConexion tipoConexion)
        {
            long result = 0L;
            int filasAfectadas;
            DataTable dt;
            DataRow row;

            parameters = new List<MySqlParameter>();
            // Unlike the other inserts, a local write also gets a server-made key when
            // vieneDeProgramacion is set. Other local writes keep the caller's idDatosFiscales.
            if (datosFiscales.idDatosFiscales == 0 && (tipoConexion == TipoConexion.REMOTO || (tipoConexion== TipoConexion.LOCAL && datosFiscales.vieneDeProgramacion)))
            {
                //obtenemos el id del nuevo registro
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", datosFiscales.CODIGO_MODELO));
                dt = ExecuteReaderParameters(selectObtenerIdDatosFiscales.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                    return result;
                row = dt.Rows[0];
                datosFiscales.idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString());
            }

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDatosFiscales", datosFiscales.idDatosFiscales));
            parameters.Add(new MySqlParameter("@idCliente", datosFiscales.idCliente));
            parameters.Add(new MySqlParameter("@nombreRazonSocial", datosFiscales.nombreRazonSocial));
            parameters.Add(new MySqlParameter("@rfc", datosFiscales.rfc));
            parameters.Add(new MySqlParameter("@idPais", datosFiscales.pais.idPais));
            parameters.Add(new MySqlParameter("@idEstado", datosFiscales.estado.idEstado));
            parameters.Add(new MySqlParameter("@idMunicipio", datosFiscales.municipio.idMunicipio));
            parameters.Add(new MySqlParameter("@idCiudad", datosFiscales.ciudad.idCiudad));
            parameters.Add(new MySqlParameter("@colonia", datosFiscales.colonia));
            parameters.Add(new MySqlParameter("@codigoPostal",datosFiscales.codigoPostal));
            parameters.Add(new MySqlParameter("@calle", datosFiscales.calle));
            parameters.Add(new MySqlParameter("@numeroExterior", datosFiscales.numeroExterior));
            parameters.Add(new MySqlParameter("@numeroInterior", datosFiscales.numeroInterior));
            parameters.Add(new MySqlParameter("@telefono", datosFiscales.telefono));
            parameters.Add(new MySqlParameter("@correo", datosFiscales.correo + "*#*" + datosFiscales.correo2 + "*#*"+ datosFiscales.correo3));
            parameters.Add(new MySqlParameter("@usuarioCreacion", datosFiscales.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", datosFiscales.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", datosFiscales.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", datosFiscales.usuarioModificacion));
            parameters.Add(new MySqlParameter("@regimenFiscal", datosFiscales.regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", datosFiscales.usoCfdi));
            filasAfectadas = ExecuteNonQuery(new ConsultaCliente().registrarDatosFiscales().ToString(), tipoConexion);
            if (filasAfectadas > 0)
            {
                // The extra addresses are saved only after the record itself was written. Each one
                // is first given the record id so that new rows point at this record.
                if (datosFiscales.correos != null && datosFiscales.correos.Count() > 0)
                {
                    datosFiscales.correos.ForEach(x => x.idDatosFiscales = datosFiscales.idDatosFiscales);
                    obtenerGuardarCorreosDatosFiscales(datosFiscales.correos, datosFiscales.idDatosFiscales, AccionesEntidad.GUARDAR,tipoConexion);
                }

                result = datosFiscales.idDatosFiscales;
            }
            return result;
        }



        /// <summary>
        /// Updates every field of a tax record except its creation audit fields, then saves its
        /// extra addresses the same way the insert does, and returns the id when at least one row
        /// changed, otherwise 0.
        /// </summary>
        public long actualizarDatosFiscales(DatosFiscales datosFiscales, TipoConexion tipoConexion)
        {
            long result = 0L;
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDatosFiscales", datosFiscales.idDatosFiscales));
            parameters.Add(new MySqlParameter("@idCliente", datosFiscales.idCliente));
            parameters.Add(new MySqlParameter("@nombreRazonSocial", datosFiscales.nombreRazonSocial));
            parameters.Add(new MySqlParameter("@rfc", datosFiscales.rfc));
            parameters.Add(new MySqlParameter("@idPais", datosFiscales.pais.idPais));
            parameters.Add(new MySqlParameter("@idEstado", datosFiscales.estado.idEstado));
            parameters.Add(new MySqlParameter("@idMunicipio", datosFiscales.municipio.idMunicipio));
            parameters.Add(new MySqlParameter("@idCiudad", datosFiscales.ciudad.idCiudad));
            parameters.Add(new MySqlParameter("@colonia", datosFiscales.colonia));
            parameters.Add(new MySqlParameter("@codigoPostal", datosFiscales.codigoPostal));
            parameters.Add(new MySqlParameter("@calle", datosFiscales.calle));
            parameters.Add(new MySqlParameter("@numeroExterior", datosFiscales.numeroExterior));
            parameters.Add(new MySqlParameter("@numeroInterior", datosFiscales.numeroInterior));
            parameters.Add(new MySqlParameter("@telefono", datosFiscales.telefono));
            parameters.Add(new MySqlParameter("@correo", datosFiscales.correo + "*#*" + datosFiscales.correo2 + "*#*" + datosFiscales.correo3));
            parameters.Add(new MySqlParameter("@fechaModificacion", datosFiscales.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", datosFiscales.usuarioModificacion));
            parameters.Add(new MySqlParameter("@regimenFiscal", datosFiscales.regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", datosFiscales.usoCfdi));
            int cant = ExecuteNonQuery(new ConsultaCliente().actualizarDatosFiscales().ToString(), tipoConexion);
            if (cant > 0)
            {

                if (datosFiscales.correos != null && datosFiscales.correos.Count() > 0)
                {
                    datosFiscales.correos.ForEach(x => x.idDatosFiscales = datosFiscales.idDatosFiscales);
                    obtenerGuardarCorreosDatosFiscales(datosFiscales.correos, datosFiscales.idDatosFiscales, AccionesEntidad.GUARDAR,tipoConexion);
                }

                result = datosFiscales.idDatosFiscales;
            }
            return result;
        }


        /// <summary>
        /// Loads one tax record. ConsultaCliente chooses the WHERE clause from the two flags, and
        /// all three parameters are always sent so that any variant finds the ones it uses. Only
        /// the first row is read, and null is returned when nothing matches.
        /// </summary>
        public DatosFiscales obtenerDatosFiscales(long idCliente, long idDatosFiscales, bool porIdDatosFiscales,string rfc, bool porRfc, TipoConexion tipoConexion)
        {
            DatosFiscales datosFiscales = null;

            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            parameters.Add(new MySqlParameter("@idDatosFiscales", idDatosFiscales));
            parameters.Add(new MySqlParameter("@rfc", rfc));
            DataTable dt = ExecuteReaderParameters(new ConsultaCliente().obtenerDatosFiscales(porIdDatosFiscales, porRfc).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];               
                datosFiscales = new DatosFiscales();
                datosFiscales.idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString());
                datosFiscales.idCliente = long.Parse(row["idCliente"].ToString());
                datosFiscales.nombreRazonSocial = row["nombreRazonSocial"].ToString();
                datosFiscales.rfc = row["rfc"].ToString();
                datosFiscales.pais = new Pais() { idPais = int.Parse(row["idPais"].ToString()), descripcion= row["pais"].ToString() };
                datosFiscales.estado = new Estado() { idEstado = int.Parse(row["idEstado"].ToString()), descripcion = row["estado"].ToString() };
                datosFiscales.municipio = new Municipio() { idMunicipio = int.Parse(row["idMunicipio"].ToString()), descripcion = row["municipio"].ToString() };
                datosFiscales.ciudad = new Ciudad() { idCiudad = int.Parse(row["idCiudad"].ToString()), descripcion = row["ciudad"].ToString() };
                datosFiscales.colonia = row["colonia"].ToString();
                datosFiscales.codigoPostal = row["codigoPostal"].ToString();
                datosFiscales.calle = row["calle"].ToString();
                datosFiscales.numeroExterior = row["numeroExterior"].ToString();
                datosFiscales.numeroInterior = row["numeroInterior"].ToString();
                datosFiscales.telefono = row["telefono"].ToString();
                string[] correos = row["correo"].ToString().Split(new string[] { "*#*" }, StringSplitOptions.None);
                datosFiscales.correo = correos[0];
                if (correos.Count() > 1)
                {
                    datosFiscales.correo2 = correos[1];
                }
                if (correos.Count() > 2)
                {
                    datosFiscales.correo3 = correos[2];
                }
                datosFiscales.usuarioCreacion = row["usuarioCreacion"].ToString();
                datosFiscales.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                datosFiscales.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                datosFiscales.usuarioModificacion = row["usuarioModificacion"].ToString();
                datosFiscales.regimenFiscal = row["regimenFiscal"].ToString();
                datosFiscales.usoCfdi = row["usoCfdi"].ToString();
                // Addresses are first read from their own table, which gives null when there are
                // none. Then the packed addresses not already in that list are added, so the final
                // list is never null.
                datosFiscales.correos = obtenerGuardarCorreosDatosFiscales(null, datosFiscales.idDatosFiscales, AccionesEntidad.CONSULTAR, tipoConexion);
                datosFiscales.correos = agregarCorreosBase(datosFiscales);
            }
            return datosFiscales;
        }



        List<CorreoDatosFiscales> agregarCorreosBase(DatosFiscales datosFiscales)
        {
            List<string> correos = new List<string>() { datosFiscales.correo, datosFiscales.correo2, datosFiscales.correo3 };
            CorreoDatosFiscales correo = null;
            if (datosFiscales.correos == null)
            {
                datosFiscales.correos = new List<CorreoDatosFiscales>();        
            }
            foreach (string mail in correos)
            {
                if (mail != null && mail.Trim().Length > 0)
                {
                    correo = datosFiscales.correos.Where(x => x.correo.Trim() == mail.Trim()).FirstOrDefault();
                    if (correo == null)
                    {                        
                        datosFiscales.correos.Add(new CorreoDatosFiscales
                        {
                            idCorreoDatosFiscales=0L,
                            correo=mail.Trim(),
                            existente=false,
                            idDatosFiscales=datosFiscales.idDatosFiscales,
                            estatus= EstatusEntidad.ACTIVO
                        });
                    }
                }
            }

            return datosFiscales.correos;

        }

        /// <summary>
        /// Changes only the tax regime and CFDI use of one record and returns the number of rows
        /// the update reports, which is 0 when the id is not found.
        /// </summary>
        public int actualizarRegimenFiscal(long idDatosFiscales, string regimenFiscal, string usoCfdi, TipoConexion tipoConexion)
        {
            int result = 0;
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDatosFiscales", idDatosFiscales));
            parameters.Add(new MySqlParameter("@regimenFiscal", regimenFiscal));
            parameters.Add(new MySqlParameter("@usoCfdi", usoCfdi));
            int cant = ExecuteNonQuery(new ConsultaCliente().actualizarRegimenFiscal().ToString(), tipoConexion);

            return cant;
        }


        /// <summary>
        /// Returns every tax record with display and search fields. filtro joins name, RFC,
        /// customer and address in upper case with no separator, unlike the spaced filter in
        /// catalogo.
        /// </summary>
        public IEnumerable<DatosFiscales> catalogoDatosFiscales(TipoConexion tipoConexion)
        {
            List<DatosFiscales> datosFiscales = new List<DatosFiscales>();
            DataTable dt = ExecuteReader(new ConsultaCliente().catalogoDatosFiscales().ToString(), tipoConexion);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    datosFiscales.Add(new DatosFiscales()
                    {
                        idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString()),
                        idCliente = long.Parse(row["idCliente"].ToString()),
                        nombreRazonSocial = row["nombreRazonSocial"].ToString(),
                        rfc = row["rfc"].ToString(),
                        colonia = row["colonia"].ToString(),
                        codigoPostal = row["codigoPostal"].ToString(),
                        calle = row["calle"].ToString(),
                        numeroExterior = row["numeroExterior"].ToString(),
                        numeroInterior = row["numeroInterior"].ToString(),
                        telefono = row["telefono"].ToString(),
                        correo = row["correo"].ToString(),
                        filtro = row["nombreRazonSocial"].ToString().ToUpper()
                        + row["rfc"].ToString().ToUpper()
                        + row["cliente"].ToString().ToUpper()
                        + row["direccion"].ToString().ToUpper(),
                        esCliente = row["esCliente"].ToString(),
                        cliente = row["cliente"].ToString(),
                        direccion = row["direccion"].ToString().ToUpper()

                    });
                }
            }

            return datosFiscales;
        }


        /// <summary>
        /// Reports whether an RFC is already registered. A non-zero idCliente adds a condition that
        /// leaves out that customer's own records. For example, with idCliente 15, a match that
        /// belongs only to customer 15 returns false, while with idCliente 0 any match returns
        /// true.
        /// </summary>
        public bool validarRfcExistente(string rfc, long idCliente, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@rfc", rfc));
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            string cond = "and idCliente<>@idCliente";
            if (idCliente == 0L)
            {
                cond = "";
            }
            DataTable dt = ExecuteReaderParameters(string.Format(selectValidarRfcExistente.ToString(),cond), tipoConexion);
            return (dt != null && dt.Rows.Count > 0);
        }



        /// <summary>
        /// Assigns a tax record to a customer and stamps the modification date and the logged-in
        /// user. Returns -1 when that pair is already linked, otherwise the number of rows the
        /// update reports. The check and the update share one parameter list, so all four
        /// parameters are added before the check runs.
        /// </summary>
        public int relacionarDatosFiscalesCliente(long idDatosFiscales, long idCliente, TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>(); 
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDatosFiscales", idDatosFiscales));
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            int cant = 0;
            DataTable dt = ExecuteReaderParameters(selectValidacionRelacionExistente.ToString(), tipoConexion);
            if (dt == null || dt.Rows.Count == 0)
            {                
                return ExecuteNonQuery(updateAsignarDatosFiscalesCliente.ToString(), tipoConexion);
            }
            else
            {
                return -1;
            }


        }

        /// <summary>
        /// Lists the tax records of one customer as catalogue entries by using the shared query
        /// with both flags off, and with 0 and an empty RFC as the unused parameters. Returns null,
        /// not an empty list, when the customer has none.
        /// </summary>
        public List<CatalogoDatosFiscales> obtenerDatosFiscales(long idCliente, TipoConexion tipoConexion)
        {            
            List<CatalogoDatosFiscales> datosFiscales = null;

            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            parameters.Add(new MySqlParameter("@idDatosFiscales", 0));
            parameters.Add(new MySqlParameter("@rfc", ""));
            DataTable dt = ExecuteReaderParameters(new ConsultaCliente().obtenerDatosFiscales(false, false).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                datosFiscales = new List<CatalogoDatosFiscales>();
                foreach (DataRow row in dt.Rows)
                {
                    datosFiscales.Add(new CatalogoDatosFiscales()
                    {
                        idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString()),
                        rfc = row["rfc"].ToString(),
                        nombreRazonSocial = row["nombreRazonSocial"].ToString()
                    });
                }                
                    
                  
            }
          
            return datosFiscales;
        }



        /// <summary>
        /// With GUARDAR it saves each given address first, then in every case reads back the
        /// addresses of the record and returns them marked existente, or null when there are none.
        /// </summary>
        public List<CorreoDatosFiscales> obtenerGuardarCorreosDatosFiscales(List<CorreoDatosFiscales> correos,  long idDatosFiscales, AccionesEntidad accion, TipoConexion tipoConexion)
        {
            List<CorreoDatosFiscales> datosFiscales = null;
            parameters = new List<MySqlParameter>();
            parameters.Clear();           
            parameters.Add(new MySqlParameter("@idDatosFiscales", idDatosFiscales));            
            if (accion == AccionesEntidad.GUARDAR && correos != null && correos.Count() > 0)
            {
                foreach (CorreoDatosFiscales correo in correos)
                {
                    // Blank addresses and addresses that fail Utils.IsMailValid are skipped
                    // without any error, so the returned list can hold fewer addresses than were
                    // sent.
                    if (correo.correo.Trim().Length > 0 && Utils.IsMailValid(correo.correo.Trim()))
                    {
                        // Each save replaces the shared parameters list. After the loop the read
                        // below runs with the list built by the last save, which also holds an
                        // @idDatosFiscales value; the callers in this class set that to the same
                        // record id before calling.
                        guardarCorreoDatosFiscales(correo, tipoConexion);
                    }                    
                }                
               
            }

            // The read is always built with CONSULTAR, whatever action was asked for, and is given
            // the incoming list, which may be null.
            DataTable dt = ExecuteReaderParameters(new ConsultaCliente().obtenerGuardarCorreosDatosFiscales(correos, AccionesEntidad.CONSULTAR).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                datosFiscales = new List<CorreoDatosFiscales>();
                foreach (DataRow row in dt.Rows)
                {
                    datosFiscales.Add(new CorreoDatosFiscales()
                    {
                        idCorreoDatosFiscales = long.Parse(row["idCorreoDatosFiscales"].ToString()),
                        idDatosFiscales = long.Parse(row["idDatosFiscales"].ToString()),
                        correo = row["correo"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                        existente=true
                    });
                }


            }

            return datosFiscales;
        }


        /// <summary>
        /// Updates an address that already has an id. Otherwise it inserts the address, first
        /// getting a server-made key when the write is remote. Returns the same object, with its id
        /// and existente flag updated.
        /// </summary>
        public CorreoDatosFiscales guardarCorreoDatosFiscales(CorreoDatosFiscales correoDatosFiscales, TipoConexion tipoConexion)
        {            
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCorreoDatosFiscales", correoDatosFiscales.idCorreoDatosFiscales));
            parameters.Add(new MySqlParameter("@idDatosFiscales", correoDatosFiscales.idDatosFiscales));
            parameters.Add(new MySqlParameter("@correo", correoDatosFiscales.correo));
            if (correoDatosFiscales.idCorreoDatosFiscales>0)
            {
                // An existing address is rewritten with EDITAR and marked as existing. The
                // affected-row count is not checked.
                int cant = ExecuteNonQuery(new ConsultaCliente().obtenerGuardarCorreosDatosFiscales(new List<CorreoDatosFiscales>() { correoDatosFiscales }, AccionesEntidad.EDITAR).ToString(), tipoConexion);
                correoDatosFiscales.existente = true;
            }
            else
            {
                //obtenemos el id del nuevo registro
                if (correoDatosFiscales.idCorreoDatosFiscales == 0 && tipoConexion == TipoConexion.REMOTO)
                {                    
                    // The key query sends @CODIGO_MODELO in the same list as the address
                    // parameters, so the insert below receives it too.
                    parameters.Add(new MySqlParameter("@CODIGO_MODELO", correoDatosFiscales.CODIGO_MODELO));
                    DataTable dt = ExecuteReaderParameters(selectObtenerIdCorreoDatosFiscales.ToString(), tipoConexion);
                    // If no key comes back, the address is returned with id 0 and nothing is
                    // written.
                    if (dt == null || dt.Rows.Count == 0)
                        return correoDatosFiscales;
                    DataRow row = dt.Rows[0];
                    correoDatosFiscales.idCorreoDatosFiscales = long.Parse(row["idCorreoDatosFiscales"].ToString());
                }
                // Status is sent as its integer value and only on insert. Edits keep the status
                // already stored.
                parameters.Add(new MySqlParameter("@estatus", (int)correoDatosFiscales.estatus));
                List<CorreoDatosFiscales> lista = new List<CorreoDatosFiscales>() { correoDatosFiscales };
                int cant = ExecuteNonQuery(new ConsultaCliente().obtenerGuardarCorreosDatosFiscales(lista, AccionesEntidad.GUARDAR).ToString(), tipoConexion);
            }
            return correoDatosFiscales;
        }

    }
}
