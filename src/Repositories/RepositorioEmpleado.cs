/*
 * Stores and queries employees in Tablas.EMPLEADO, on whichever connection the TipoConexion
 * argument selects. Most reads take their SQL text from ConsultaEmpleado and turn DataTable rows
 * into Empleado, CatalogoEmpleado or CatalogoChofer objects. Inserts, the status change and the
 * employee-client lookup use SQL built in the constructor. Each method replaces the inherited
 * parameters list before running, and empleadoPorId runs two queries off that one list. A new
 * employee on a local connection gets an id generated by the database from CODIGO_MODELO and the
 * current time, and obtenerCodigoEmpleado produces the next six-digit codigo.
 */
using Common.Catalogs;
using Common.Entities;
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
    public class RepositorioEmpleado : RepositorioMaestro,IRepositorioEmpleado
    {
        //insert
        private StringBuilder insert;
        //select
        private StringBuilder selectObtenerId;
        private StringBuilder selectEmpleadoCliente;
        //update
        private StringBuilder actualizarEstatus;
        public RepositorioEmpleado()
        {
            // Asks MySQL for a new id: CODIGO_MODELO followed by the first 16 characters of the
            // time formatted as yyyyMMddHHmmss plus six fraction digits, which keeps the 14
            // date-time digits and the first two fraction digits. entityAdd parses this with
            // long.Parse, so the prefix must be digits and the whole must fit in a long (19
            // digits), leaving room for at most three prefix digits.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idEmpleado");
            // MySQL binds these placeholders by name to the MySqlParameter entries added in
            // entityAdd, so every name here needs a matching entry there.
            insert = new StringBuilder($"insert into {Tablas.EMPLEADO} (idEmpleado,codigo,idPersona,idSucursal,estatus,telefono,celular,idPuesto,idCategoria,seguroSocial,sueldo,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,fechaIngreso,idArea,ajuste,montoFalta,montoFaltaJustificada,nacionalidad,montoInfonavit,procesarInfonavit,clavePersonal,atiende,realizaEntregas) values (@idEmpleado,@codigo,@idPersona,@idSucursal,@estatus,@telefono,@celular,@idPuesto,@idCategoria,@seguroSocial,@sueldo,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@fechaIngreso,@idArea,@ajuste,@montoFalta,@montoFaltaJustificada,@nacionalidad,@montoInfonavit,@procesarInfonavit,@clavePersonal,@atiende,@realizaEntregas)");
            selectEmpleadoCliente = new StringBuilder($"select idEmpleadoCliente,idEmpleado,idCliente from {Tablas.EMPLEADO_CLIENTE} where idEmpleado=@idEmpleado");
            // Changes only estatus and fechaModificacion, and is used by cambiarEstatusEmpleado.
            actualizarEstatus = new StringBuilder($"update {Tablas.EMPLEADO} set estatus=@estatus,fechaModificacion=@fechaModificacion where idEmpleado=@idEmpleado");
        }
        //contratos
        public long entityAdd(Empleado empleado, TipoConexion tipoConexion)
        {
            // Returns the employee id on success and 0 otherwise. The result is 0 when id
            // generation yields no row, when persona is null (nothing is inserted), or when the
            // insert affects no rows.
            var result = 0L;
            parameters = new List<MySqlParameter>();
            // An id is generated only when idEmpleado is 0 and the connection is local. In every
            // other case the current idEmpleado, even 0, goes into the insert unchanged.
            if(empleado.idEmpleado == 0  && tipoConexion == TipoConexion.Local)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", empleado.CODIGO_MODELO));
                //ejecutando select
                var data = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (data == null || data.Rows.Count == 0) { return result; }
                var r = data.Rows[0];

                // The generated id is written back into the caller's object before the insert
                // runs. It stays set even if persona turns out null or the insert affects no rows.
                empleado.idEmpleado = long.Parse(r["idEmpleado"].ToString());
            }

            if (empleado.persona != null)
            {
                // Clear drops @CODIGO_MODELO so the insert receives only its own placeholders.
                // When the id branch was skipped, the list is already empty.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idEmpleado", empleado.idEmpleado));
                // codigo, telefono, celular and seguroSocial are upper-cased and must be non-null,
                // and so must sucursal, puesto, categoria and area. Otherwise a
                // NullReferenceException is thrown before the insert runs.
                parameters.Add(new MySqlParameter("@codigo", empleado.codigo.ToUpper()));
                parameters.Add(new MySqlParameter("@idPersona", empleado.persona.idPersona));
                parameters.Add(new MySqlParameter("@idSucursal", empleado.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@estatus", empleado.estatus));
                parameters.Add(new MySqlParameter("@telefono", empleado.telefono.ToUpper()));
                parameters.Add(new MySqlParameter("@celular", empleado.celular.ToUpper()));
                parameters.Add(new MySqlParameter("@idPuesto", empleado.puesto.idPuesto));
                parameters.Add(new MySqlParameter("@idCategoria", empleado.categoria.idCategoria));
                parameters.Add(new MySqlParameter("@seguroSocial", empleado.seguroSocial.ToUpper()));
                parameters.Add(new MySqlParameter("@sueldo", empleado.sueldo));
                parameters.Add(new MySqlParameter("@fechaIngreso", empleado.fechaIngreso));
                parameters.Add(new MySqlParameter("@usuarioCreacion", empleado.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", empleado.fechaCreacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", empleado.usuarioModificacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", empleado.fechaModificacion));
                parameters.Add(new MySqlParameter("@idArea", empleado.area.idArea));
                parameters.Add(new MySqlParameter("@ajuste", empleado.ajuste));
                parameters.Add(new MySqlParameter("@montoFalta", empleado.montoFalta));
                parameters.Add(new MySqlParameter("@montoFaltaJustificada", empleado.montoFaltaJustificada));
                parameters.Add(new MySqlParameter("@nacionalidad", empleado.nacionalidad));
                parameters.Add(new MySqlParameter("@montoInfonavit", empleado.montoInfonavit));
                parameters.Add(new MySqlParameter("@procesarInfonavit", empleado.procesarInfonavit));
                parameters.Add(new MySqlParameter("@clavePersonal", empleado.clavePersonal));
                parameters.Add(new MySqlParameter("@atiende", empleado.atiende));
                parameters.Add(new MySqlParameter("@realizaEntregas", empleado.realizaEntregas));

                var x = ExecuteNonQuery(insert.ToString(), tipoConexion, "");
                // x is the affected-row count, and any positive count counts as success and yields
                // the id.
                if (x > 0)
                {
                    result = empleado.idEmpleado;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the employees of a branch using the text from ConsultaEmpleado.listaEmpleados with
        /// 0 as its second argument. sueldo, ajuste and montoInfonavit go through ToString and
        /// double.Parse, so both steps use the current culture. The two flags must come back as
        /// text that bool.Parse accepts (True or False).
        /// </summary>
        public IEnumerable<CatalogoEmpleado> catalogo(long idSucursal, TipoConexion tipoConexion)
        {
            var data = ExecuteReader(new ConsultaEmpleado().listaEmpleados(idSucursal,0).ToString(),tipoConexion);
            var lista = new List<CatalogoEmpleado>();
            if (data.Rows.Count>0)
            {
                foreach (DataRow row in data.Rows)
                {
                    // codigoNombreEmpleado joins code and name as "codigo - empleado" for display.
                    // filtro concatenates code, name, phones, branch, the EstatusEmpleado member
                    // name, nationality and position without separators, then upper-cases the
                    // result so all those fields can be searched as one string.
                    lista.Add(new CatalogoEmpleado() {
                        idEmpleado = long.Parse(row["idEmpleado"].ToString()),
                        codigo = row["codigo"].ToString(),
                        empleado = row["empleado"].ToString(),
                        telefono = row["telefono"].ToString(),
                        celular = row["celular"].ToString(),
                        sucursal = row["sucursal"].ToString(),
                        idPersona = long.Parse(row["idPersona"].ToString()),
                        codigoNombreEmpleado = $"{row["codigo"]} - {row["empleado"]}",
                        sueldo=double.Parse(  row["sueldo"].ToString()),
                        ajuste =double.Parse( row["ajuste"].ToString()),
                        estatus= ((EstatusEmpleado)int.Parse(row["estatus"].ToString())),
                        claveNacionalidad= row["claveNacionalidad"].ToString(),
                        nacionalidad= row["nacionalidad"].ToString(),
                        puesto= row["puesto"].ToString(),
                        montoInfonavit= double.Parse(row["montoInfonavit"].ToString()),
                        procesarInfonavit= bool.Parse(row["procesarInfonavit"].ToString()),
                        realizaEntregas= bool.Parse(row["realizaEntregas"].ToString()),
                        infonavit= row["infonavit"].ToString(),
                        filtro = $"{row["codigo"]}{row["empleado"]}{row["telefono"]}{row["celular"]}{row["sucursal"]}{((EstatusEmpleado)int.Parse(row["estatus"].ToString()))}{row["nacionalidad"]}{row["puesto"]}".ToUpper()
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Lists the employees of one position for a dropdown. puesto must be non-null because its
        /// idPuesto feeds ConsultaEmpleado.listaEmpleadosPorPuesto. A null result table is
        /// tolerated and yields only the -1 placeholder, or an empty list when esCombo is false.
        /// </summary>
        public IEnumerable<CatalogoChofer> catalogoEmpleadosPorPuesto(Puesto puesto,bool esCombo, TipoConexion tipoConexion)
        {
            var data = ExecuteReader(new ConsultaEmpleado().listaEmpleadosPorPuesto(puesto.idPuesto).ToString(),tipoConexion);
            var lista = new List<CatalogoChofer>();
            if (esCombo)
            {
                lista.Add(new CatalogoChofer()
                {
                    idEmpleado=-1,
                    chofer="SELECCIONE..."
                });
            }
            if (data != null && data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    lista.Add(new CatalogoChofer()
                    {
                        idEmpleado = long.Parse(row["idEmpleado"].ToString()),
                        chofer = row["chofer"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Sends the same fields as entityAdd except codigo, idPersona and the creation user and
        /// date, so the update cannot take those from the object. The statement text comes from
        /// ConsultaEmpleado.actualizarEmpleado and must use these placeholder names. Returns
        /// idEmpleado when at least one row is affected, and 0 otherwise.
        /// </summary>
        public long entityUpdate(Empleado empleado, TipoConexion tipoConexion)
        {
            var result = 0L;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@idSucursal", empleado.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", empleado.estatus));
            parameters.Add(new MySqlParameter("@telefono", empleado.telefono.ToUpper()));
            parameters.Add(new MySqlParameter("@celular", empleado.celular.ToUpper()));
            parameters.Add(new MySqlParameter("@idPuesto", empleado.puesto.idPuesto));
            parameters.Add(new MySqlParameter("@idCategoria", empleado.categoria.idCategoria));
            parameters.Add(new MySqlParameter("@seguroSocial", empleado.seguroSocial.ToUpper()));
            parameters.Add(new MySqlParameter("@sueldo", empleado.sueldo));
            parameters.Add(new MySqlParameter("@fechaIngreso", empleado.fechaIngreso));
            parameters.Add(new MySqlParameter("@usuarioModificacion", empleado.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", empleado.fechaModificacion));
            parameters.Add(new MySqlParameter("@idArea", empleado.area.idArea));
            parameters.Add(new MySqlParameter("@ajuste", empleado.ajuste));
            parameters.Add(new MySqlParameter("@montoFalta", empleado.montoFalta));
            parameters.Add(new MySqlParameter("@montoFaltaJustificada", empleado.montoFaltaJustificada));
            parameters.Add(new MySqlParameter("@nacionalidad", empleado.nacionalidad));
            parameters.Add(new MySqlParameter("@montoInfonavit", empleado.montoInfonavit));
            parameters.Add(new MySqlParameter("@procesarInfonavit", empleado.procesarInfonavit));
            parameters.Add(new MySqlParameter("@clavePersonal", empleado.clavePersonal));
            parameters.Add(new MySqlParameter("@atiende", empleado.atiende));
            parameters.Add(new MySqlParameter("@realizaEntregas", empleado.realizaEntregas));

            var x = ExecuteNonQuery(new ConsultaEmpleado().actualizarEmpleado().ToString(), tipoConexion, "");
            if (x > 0)
            {
                result = empleado.idEmpleado;
            } 
            return result;
        }

        /// <summary>
        /// Returns null when no row comes back. The related persona, sucursal, puesto, categoria
        /// and area objects hold only their ids, plus the branch abreviatura, and are not loaded in
        /// full. Dates are rebuilt with Convert.ToDateTime from their ToString text, so both steps
        /// use the current culture.
        /// </summary>
        public Empleado empleadoPorId(long idEmpleado, TipoConexion tipoConexion)
        {
            var empleado = (Empleado)null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado",idEmpleado));
            var data = ExecuteReaderParameters(new ConsultaEmpleado().empleadoPorId().ToString(), tipoConexion);
            if (data != null && data.Rows.Count > 0)
            {
                empleado = new Empleado();
                var row = data.Rows[0];
                empleado.idEmpleado = long.Parse(row["idEmpleado"].ToString()) ;
                empleado.codigo = row["codigo"].ToString();
                empleado.persona = new Persona() {
                    idPersona = long.Parse(row["idPersona"].ToString()),
                };
                empleado.sucursal = new Sucursal() {
                    idSucursal = long.Parse(row["idSucursal"].ToString()),
                    abreviatura = row["abreviatura"].ToString()
                };
                empleado.estatus = (EstatusEmpleado)int.Parse(row["estatus"].ToString());
                empleado.telefono = row["telefono"].ToString();
                empleado.celular = row["celular"].ToString();
                empleado.puesto = new Puesto() {
                    idPuesto = int.Parse(row["idPuesto"].ToString())
                };
                empleado.categoria = new Categoria() {
                    idCategoria = int.Parse(row["idCategoria"].ToString())
                };
                empleado.area = new Area() {
                    idArea = long.Parse(row["idArea"].ToString()) 
                };
                empleado.seguroSocial = row["seguroSocial"].ToString();
                empleado.sueldo = double.Parse(row["sueldo"].ToString()) ;
                empleado.fechaIngreso = Convert.ToDateTime(row["fechaIngreso"].ToString());
                empleado.usuarioCreacion = row["usuarioCreacion"].ToString();
                empleado.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                empleado.usuarioModificacion = row["usuarioModificacion"].ToString();
                empleado.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                empleado.ajuste =Double.Parse(row["ajuste"].ToString());
                empleado.montoFalta =Double.Parse(row["montoFalta"].ToString());
                empleado.montoFaltaJustificada =Double.Parse(row["montoFaltaJustificada"].ToString());
                empleado.nacionalidad =row["nacionalidad"].ToString();
                empleado.montoInfonavit =Double.Parse(row["montoInfonavit"].ToString());
                empleado.procesarInfonavit =bool.Parse(row["procesarInfonavit"].ToString());
                empleado.clavePersonal =row["clavePersonal"].ToString();
                empleado.atiende =row["atiende"].ToString();
                empleado.realizaEntregas =bool.Parse(row["realizaEntregas"].ToString());

                //select
                data = ExecuteReaderParameters(selectEmpleadoCliente.ToString(), tipoConexion);
                // The link query above ran with the parameters list still holding only @idEmpleado
                // from the first query, which is the one value selectEmpleadoCliente needs.
                // empleadoCliente stays null when no link exists, and when there are several links
                // only the first row is kept.
                empleado.empleadoCliente = null;
                if (data!=null &&  data.Rows.Count > 0)
                {
                    row = data.Rows[0];
                    empleado.empleadoCliente = new EmpleadoCliente() {
                        idEmpleadoCliente=int.Parse(row["idEmpleadoCliente"].ToString()),
                        idEmpleado=long.Parse(row["idEmpleado"].ToString()),
                        idCliente=long.Parse(row["idCliente"].ToString()),
                    };
                }
            }
            return empleado;
        }

        /// <summary>
        /// On a match only idEmpleado and codigo are filled, and every other member keeps its
        /// default. A null result means no row came back.
        /// </summary>
        public Empleado buscarEmpleadoPorCodigo(string codigoInterno, TipoConexion tipoConexion)
        {
            var empleado = (Empleado)null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", codigoInterno));
            var data = ExecuteReaderParameters(new ConsultaEmpleado().buscarEmpleadoPorCodigo().ToString(), tipoConexion);
            if (data != null && data.Rows.Count > 0)
            {
                empleado = new Empleado();
                var row = data.Rows[0];
                empleado.idEmpleado = long.Parse(row["idEmpleado"].ToString());
                empleado.codigo = row["codigo"].ToString();
            }
            return empleado;
        }

        /// <summary>
        /// Stores the enum as its integer value and stamps fechaModificacion with the local
        /// DateTime.Now. Returns true when at least one row is affected.
        /// </summary>
        public bool cambiarEstatusEmpleado(long idEmpleado, EstatusEmpleado estatus, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            var result = ExecuteNonQuery(actualizarEstatus.ToString(),tipoConexion,"");
            if (result > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the next employee code as MAX(codigo) plus one, zero-padded to six digits. With
        /// "000041" as the maximum it returns "000042". On an empty table MAX yields NULL, which is
        /// read as 0 and gives "000001". Stored codes must parse as int, and past 999999 the result
        /// just has more digits. The result is an empty string only if no row comes back.
        /// </summary>
        public string obtenerCodigoEmpleado(TipoConexion tipoConexion)
        {
            string result = "";
            var data = ExecuteReader($"select max(codigo) as codigo from {Tablas.EMPLEADO} ",tipoConexion);
            if (data.Rows.Count > 0)
            {
                var r = data.Rows[0];
                var ultimoCodigo = r["codigo"] == DBNull.Value ? 0 : int.Parse(r["codigo"].ToString());
                result = (ultimoCodigo + 1).ToString("000000");
            }
            return result;
        }

        public string obtenerBuscarClavePersonal(string clavePersonal, TipoConexion tipoConexion)
        {
            var nombreEmpleado = (string) null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@clavePersonal", clavePersonal));
            var data = ExecuteReaderParameters(new ConsultaEmpleado().obtenerBuscarClavePersonal().ToString(), tipoConexion);
            if (data != null && data.Rows.Count > 0)
            {
                var row = data.Rows[0];
                nombreEmpleado = row["atiende"].ToString();
            }
            return nombreEmpleado;
        }

        /// <summary>
        /// Does the same as the single-position overload but takes several position ids. The list
        /// goes straight to ConsultaEmpleado.listaEmpleadosPorPuesto, and the mapping and the -1
        /// placeholder are the same.
        /// </summary>
        public IEnumerable<CatalogoChofer> catalogoEmpleadosPorPuesto(List<int> puestos, bool esCombo, TipoConexion tipoConexion)
        {
            var data = ExecuteReader(new ConsultaEmpleado().listaEmpleadosPorPuesto(puestos).ToString(), tipoConexion);
            var lista = new List<CatalogoChofer>();
            if (esCombo)
            {
                lista.Add(new CatalogoChofer()
                {
                    idEmpleado = -1,
                    chofer = "SELECCIONE..."
                });
            }
            if (data != null && data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    lista.Add(new CatalogoChofer()
                    {
                        idEmpleado = long.Parse(row["idEmpleado"].ToString()),
                        chofer = row["chofer"].ToString(),
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Listing and removing full Empleado entities are not supported, and both throw
        /// NotSupportedException.
        /// </summary>
        public IEnumerable<Empleado> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
