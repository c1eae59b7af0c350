/*
 * Base class for repositories that runs SQL on MySQL connections obtained from getConnection and
 * on SQL Server connections from getSqlConnection. Each helper opens a fresh connection and
 * command, runs one statement and disposes both before it returns. Parameters come from the
 * protected lists that a derived class fills right before the call. Failures are not rethrown.
 * Instead, Procesos.procesandoBatch and Procesos.procesandoBatchService decide whether the user
 * sees an alert or the error goes to the Windows event log. The helper then returns a sentinel: -1
 * for counts, and null or an empty DataTable for reads.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public abstract class RepositorioMaestro : Conexion
    {
        /// <summary>
        /// Shared mutable state read by the MySQL helpers that take parameters. A derived class
        /// replaces it before each call, so whatever was set last is what the next helper binds.
        /// </summary>
        protected List<MySqlParameter> parameters = new List<MySqlParameter>();
        /// <summary>
        /// Parameter list for the SQL Server helpers. It starts as null, and those helpers then add
        /// nothing.
        /// </summary>
        protected List<System.Data.SqlClient.SqlParameter> sqlParameters;

        /// <summary>
        /// Returns the rows affected as reported by MySqlCommand.ExecuteNonQuery, or -1 on any
        /// exception. The info text, the data source, the database and the command text are
        /// collected first, so the event-log entry can include them if a later step fails.
        /// </summary>
        protected int ExecuteNonQuery(string transaccion, TipoConexion tipoConexion = TipoConexion.Local, string info = "")
        {
            int row = 0;
            string seccionCodigo = "";
            StringBuilder errors = new StringBuilder("");

            // Blank or whitespace-only info is left out of the log text.
            if (info != null && info.Trim().Length > 0)
            {
                errors.Append("Información adicional:" + info + "\n\n");
            }

            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    errors.Append("Datasource:" + connection.DataSource + ", Database:" + connection.Database + "\n\n");

                    errors.Append("Command:" + transaccion + "\n\n");
                    // seccionCodigo records the last step reached, so the alert can show whether
                    // the failure came from opening the connection, binding the parameters or
                    // executing.
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        // CommandTimeout is in seconds, so 1800 lets a statement run up to 30
                        // minutes.
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        // Every entry of the shared list is attached, even when the SQL text does
                        // not use it.
                        if (parameters != null)
                        {
                            foreach (MySqlParameter parameter in parameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        row = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Interactive mode, where neither batch flag is set: the user gets an alert, and
                // the full detail with message, inner exception and stack trace goes to the
                // general event source.
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteNonQuery" + Common.Utils.Utils.CONEXION);
                    errors.Append("Message:" + ex.Message  + "\n\n");
                    errors.Append(string.Format("InnerException:{0}\n\n", ex.InnerException));
                    errors.Append("StackTrace:" + ex.StackTrace);
                    EventLog.WriteEntry("RepositorioMaestroLormeZo", errors.ToString() + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                }

                // In batch-service mode only the message and the CONEXION value are logged. In
                // plain batch mode nothing is logged, and the caller sees only the -1.
                if (Procesos.procesandoBatchService)
                {
                    EventLog.WriteEntry("CuchillaBatchService", ex.Message + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                }

                row = -1;
            }

            return row;
        }

        /// <summary>
        /// Appends "; SELECT LAST_INSERT_ID();" to the statement, so the scalar result is the
        /// auto-increment value that MySQL generated on this connection. For example, an insert
        /// that creates id 42 returns 42. On failure it returns -1, with the same alert and logging
        /// rules as ExecuteNonQuery.
        /// </summary>
        protected int ExecuteScalar(string transaccion, TipoConexion tipoConexion, string info = "")
        {
            int moduloId = 0;
            string seccionCodigo = "";
            StringBuilder errors = new StringBuilder("");

            if (info != null && info.Trim().Length > 0)
            {
                errors.Append("Información adicional:" + info + "\n\n");
            }

            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    errors.Append("Datasource:" + connection.DataSource + ", Database:" + connection.Database + "\n\n");

                    errors.Append("Command:" + transaccion + "\n\n");
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion + "; SELECT LAST_INSERT_ID();";
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        if (parameters != null)
                        {
                            foreach (MySqlParameter parameter in parameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        // ExecuteScalar returns the first column of the first row from the last
                        // result set, which here is the LAST_INSERT_ID value. Convert.ToInt32 then
                        // narrows it to int.
                        moduloId = Convert.ToInt32(command.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteNonQuery" + Common.Utils.Utils.CONEXION);
                    errors.Append("Message:" + ex.Message + "\n\n");
                    errors.Append(string.Format("InnerException:{0}\n\n", ex.InnerException));
                    errors.Append("StackTrace:" + ex.StackTrace);
                    EventLog.WriteEntry("RepositorioMaestroLormeZo", errors.ToString() + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                }

                if (Procesos.procesandoBatchService)
                {
                    EventLog.WriteEntry("CuchillaBatchService", ex.Message + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                }

                moduloId = -1;
            }

            return moduloId;
        }

        /// <summary>
        /// Same as ExecuteReader, but it binds no parameters and loads the table inside a DataSet
        /// that has constraint checking switched off.
        /// </summary>
        protected DataTable ExecuteReaderSinPK(string transaccion, TipoConexion tipoConexion)
        {
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al ejecutar la sentencia";
                        MySqlDataReader reader = command.ExecuteReader();
                        using (DataTable dataTable = new DataTable())
                        {
                            seccionCodigo = "003 - Al cargar la información";

                            DataSet dataSet = new DataSet();
                            // The table joins a DataSet with EnforceConstraints false before Load
                            // runs, so constraints inferred from the reader schema, such as a
                            // primary key, do not reject rows that would break them.
                            dataSet.EnforceConstraints = false;
                            dataSet.Tables.Add(dataTable);
                            dataTable.Load(reader);
                            reader.Dispose();

                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteReader" + Common.Utils.Utils.CONEXION);
                    // Interactive failures return null, so callers that use Rows directly must
                    // handle null. In batch modes, execution falls through to the empty DataTable
                    // at the end.
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// Runs a plain text query without binding the shared parameters list, so the SQL must be
        /// complete as written. On success it returns the loaded rows. On failure it returns null
        /// in interactive mode, or an empty DataTable in batch modes after logging in batch-service
        /// mode.
        /// </summary>
        protected DataTable ExecuteReader(string transaccion, TipoConexion tipoConexion = TipoConexion.Local)
        {
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al ejecutar la sentencia";
                        MySqlDataReader reader = command.ExecuteReader();
                        using (DataTable dataTable = new DataTable())
                        {
                            seccionCodigo = "003 - Al cargar la información";
                            // Load reads the whole result set before the reader and the connection
                            // are disposed, so the returned rows do not depend on the closed
                            // connection.
                            dataTable.Load(reader);
                            reader.Dispose();

                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteReader" + Common.Utils.Utils.CONEXION);
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// Like ExecuteReader, but it binds the shared parameters list before it executes.
        /// </summary>
        protected DataTable ExecuteReaderParameters(string transaccion, TipoConexion tipoConexion = TipoConexion.Local)
        {
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        // A null list and an empty list are both skipped.
                        if (parameters != null && parameters.Count() > 0)
                        {
                            foreach (MySqlParameter parameter in this.parameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        MySqlDataReader reader = command.ExecuteReader();
                        using (DataTable dataTable = new DataTable())
                        {
                            seccionCodigo = "004 - Al cargar la información";
                            dataTable.Load(reader);
                            reader.Dispose();

                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteReaderParameters" + Common.Utils.Utils.CONEXION);
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        // Batch-service failures log more here than in the other helpers: inner
                        // exception, stack trace, the SQL text and the connection type. After
                        // that, each parameter gets its own entry with its name and value.
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + 
                            string.Format("{0}\n\n{1}\n\n{2}\n\nTransacción:{3}\n\nTipo Conexión:{4}", Common.Utils.Utils.CONEXION, ex.InnerException, ex.StackTrace, transaccion, tipoConexion), EventLogEntryType.Warning);

                        if (parameters != null && parameters.Count() > 0)
                        {
                            foreach (MySqlParameter parameter in this.parameters)
                            {
                                EventLog.WriteEntry("CuchillaBatchService - Parámetros", string.Format("Parámetros - {0}:{1}", parameter.ParameterName, parameter.Value), EventLogEntryType.Warning);
                            }
                        }
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// Runs transaccion as the name of a stored procedure and returns its result set as a
        /// DataTable, with the same failure rules as the other readers.
        /// </summary>
        protected DataTable ExecuteProcedure(string transaccion, TipoConexion tipoConexion)
        {
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        // AddWithValue builds a new parameter on this command from each name and
                        // value, instead of attaching the shared MySqlParameter objects
                        // themselves.
                        foreach (MySqlParameter parameter in this.parameters)
                        {
                            command.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        MySqlDataReader reader = command.ExecuteReader();
                        using (DataTable dataTable = new DataTable())
                        {
                            seccionCodigo = "004 - Al cargar la información";
                            dataTable.Load(reader);
                            reader.Dispose();

                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteProcedure" + Common.Utils.Utils.CONEXION);
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// SQL Server counterpart of ExecuteReaderParameters. It uses getSqlConnection and the
        /// sqlParameters list, and its error text and log entries carry " - SQL SERVER" instead of
        /// the CONEXION value.
        /// </summary>
        protected DataTable ExecuteReadersSql(string transaccion)
        {
            string seccionCodigo = "";
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = getSqlConnection())
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        // When sqlParameters is null or empty, the query runs with no parameters.
                        if (sqlParameters != null && sqlParameters.Count() > 0)
                        {
                            foreach (System.Data.SqlClient.SqlParameter parameter in this.sqlParameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader();
                        using (DataTable dataTable = new DataTable())
                        {
                            seccionCodigo = "004 - Al cargar la información";
                            dataTable.Load(reader);
                            reader.Dispose();

                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar."
                        + "\nERROR: " + ex.Message + "\n" + ex.InnerException + "\n" + seccionCodigo, "Error en ExecuteReaderParameters - SQL SERVER");
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + " - SQL SERVER", EventLogEntryType.Warning);
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// Combines ExecuteReaderParameters with the loading done by ExecuteReaderSinPK. It binds
        /// the shared parameters and loads into a table named "datos" inside a DataSet that has
        /// constraint checking switched off. On failure it logs in the same way as
        /// ExecuteReaderParameters.
        /// </summary>
        protected DataTable ExecuteReaderParametersInventario(string transaccion, TipoConexion tipoConexion)
        {
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        if (parameters != null && parameters.Count() > 0)
                        {
                            foreach (MySqlParameter parameter in this.parameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        MySqlDataReader reader = command.ExecuteReader();
                        // This table is not wrapped in a using block, and it stays attached to its
                        // DataSet when it is returned.
                        DataTable dataTable = new DataTable("datos");
                        DataSet dataSet = new DataSet();
                        dataSet.Tables.Add(dataTable);

                        seccionCodigo = "004 - Al cargar la información";
                        dataSet.EnforceConstraints = false;
                        dataTable.Load(reader);
                        reader.Dispose();

                        return dataTable;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteReaderParameters" + Common.Utils.Utils.CONEXION);
                    return null;
                }
                else
                {
                    if (Procesos.procesandoBatchService)
                    {
                        EventLog.WriteEntry("CuchillaBatchService", ex.Message + 
                            string.Format("{0}\n\n{1}\n\n{2}\n\nTransacción:{3}\n\nTipo Conexión:{4}", Common.Utils.Utils.CONEXION, ex.InnerException, ex.StackTrace, transaccion, tipoConexion), EventLogEntryType.Warning);

                        if (parameters != null && parameters.Count() > 0)
                        {
                            foreach (MySqlParameter parameter in this.parameters)
                            {
                                EventLog.WriteEntry("CuchillaBatchService - Parámetros", string.Format("Parámetros - {0}:{1}", parameter.ParameterName, parameter.Value), EventLogEntryType.Warning);
                            }
                        }
                    }
                }
            }

            return new DataTable();
        }

        /// <summary>
        /// SQL Server counterpart of ExecuteNonQuery. It binds sqlParameters and returns the rows
        /// affected, or -1 on failure.
        /// </summary>
        protected int ExecuteNonQuerySql(string transaccion, string info = "")
        {
            int row = 0;
            string seccionCodigo = "";
            StringBuilder errors = new StringBuilder("");

            if (info != null && info.Trim().Length > 0)
            {
                errors.Append("Información adicional:" + info + "\n\n");
            }

            try
            {
                using (System.Data.SqlClient.SqlConnection connection = getSqlConnection())
                {
                    errors.Append("Datasource:" + connection.DataSource + ", Database:" + connection.Database + "\n\n");

                    errors.Append("Command:" + transaccion + "\n\n");
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        if (sqlParameters != null && sqlParameters.Count() > 0)
                        {
                            foreach (System.Data.SqlClient.SqlParameter parameter in this.sqlParameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        row = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only interactive mode alerts and logs. In either batch mode the failure is
                // silent apart from the -1, because this helper has no batch-service branch.
                if (!Procesos.procesandoBatch && !Procesos.procesandoBatchService)
                {
                    Mensajes.alert("Ocurrió un error en la operación, Favor de validar." + 
                        "\nERROR: " + ex.Message + 
                        "\n" + ex.InnerException + 
                        "\n" + seccionCodigo, "Error en ExecuteNonQuery" + Common.Utils.Utils.CONEXION);
                    errors.Append("Message:" + ex.Message + "\n\n");
                    errors.Append(string.Format("InnerException:{0}\n\n", ex.InnerException));
                    errors.Append("StackTrace:" + ex.StackTrace);
                    EventLog.WriteEntry("RepositorioMaestroLormeZo", errors.ToString() + Common.Utils.Utils.CONEXION, EventLogEntryType.Warning);
                }

                row = -1;
            }

            return row;
        }

        /// <summary>
        /// Runs a MySQL non-query with the shared parameters. Whatever the batch flags are, a
        /// failure never shows an alert. It writes one entry to the ManejoErrores source and
        /// returns -1.
        /// </summary>
        protected int ExecuteNonQueryErrores(string transaccion, TipoConexion tipoConexion)
        {
            int row = 0;
            string seccionCodigo = "";
            try
            {
                using (MySqlConnection connection = getConnection(tipoConexion))
                {
                    seccionCodigo = "001 - Al abrir la conexión";
                    connection.Open();

                    using (MySqlCommand command = new MySqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = transaccion;
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 1800;

                        seccionCodigo = "002 - Al procesar los parámetros";
                        if (parameters != null)
                        {
                            foreach (MySqlParameter parameter in parameters)
                            {
                                command.Parameters.Add(parameter);
                            }
                        }

                        seccionCodigo = "003 - Al ejecutar la sentencia";
                        row = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The entry holds the message, the step reached and the SQL text. It has no inner
                // exception and no stack trace.
                EventLog.WriteEntry("ManejoErrores", ex.Message + "\n\nMensaje" + seccionCodigo + "\n\nTransacción:" + transaccion, EventLogEntryType.Warning);
                row = -1;
            }

            return row;
        }
    }
}
