/*
 * Builds the SQL text for payroll weeks, payroll concepts, employee movements and savings plans.
 * Each statement is returned as a new StringBuilder, and the caller runs it with its own @-named
 * parameters. Queries with optional filters start from a fixed base, append " and ..." clauses,
 * and append the order by last. Status and mode filters are written in as the integer value of the
 * enum. Table names come from Tablas or from the three private constants.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de la nómina: nóminas, conceptos, movimientos y ahorros
    /// </summary>
    public class ConsultaNomina
    {
        /// <summary>
        /// These tables are named here as literals instead of through Tablas.
        /// </summary>
        private const string CONCEPTO_NOMINA = "concepto_nomina";
        private const string USUARIO_CONCEPTO = "usuario_concepto";
        private const string AHORRO = "ahorro";

        /// <summary>
        /// The columns have no prefix, so listaNomina can qualify them by replacing each comma.
        /// </summary>
        private const string camposNomina = "idNomina,semana,fechaInicio,fechaFin,idSucursal,estatus,fechaBase,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,identificador";
        /// <summary>
        /// The columns are already qualified with alias M, so any query that uses them must alias
        /// the movement table as M.
        /// </summary>
        private const string camposMovimiento = "M.idMovimientoNomina,M.idNomina,M.idEmpleado,M.codigoConcepto,M.fechaMovimiento,M.monto,M.referencia,M.periodoSemanas,M.comentarios,M.usuarioCreacion,M.fechaCreacion,M.fechaModificacion,M.usuarioModificacion,M.ventanaMovimientos";
        private const string camposConcepto = "idConceptoNomina,codigoConcepto,descripcion,descuentoSemanal,modo,estatus";

        public StringBuilder altaMovimientoNomina()
        {
            // The insert also binds codigoModelo and idModelo, which camposMovimiento does not
            // select back.
            return new StringBuilder(string.Format("insert into {0} (idMovimientoNomina,idNomina,idEmpleado,codigoConcepto,fechaMovimiento,monto,referencia,periodoSemanas,comentarios,codigoModelo,idModelo,ventanaMovimientos,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idMovimientoNomina,@idNomina,@idEmpleado,@codigoConcepto,@fechaMovimiento,@monto,@referencia,@periodoSemanas,@comentarios,@codigoModelo,@idModelo,@ventanaMovimientos,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.NOMINA_MOVIMIENTO));
        }

        public StringBuilder modificarMovimientoNomina()
        {
            // Only the amount changes, and the row must match the movement, the payroll and the
            // employee together.
            return new StringBuilder(string.Format("update {0} set monto=@monto where idMovimientoNomina=@idMovimientoNomina and idNomina=@idNomina and idEmpleado=@idEmpleado", Tablas.NOMINA_MOVIMIENTO));
        }

        /// <summary>
        /// Conceptos activos; solo los cargos (deducciones) si se quitan las percepciones; solo los del usuario si se indican
        /// </summary>
        public StringBuilder listaConceptosNomina(bool quitarPercepciones, List<UsuarioConcepto> conceptos)
        {
            var consulta = new StringBuilder(string.Format("select {0} from {1} where estatus={2}", camposConcepto, CONCEPTO_NOMINA, (int)EstatusEntidad.Activo));
            if (quitarPercepciones)
            {
                // When percepciones are removed, only concepts whose modo is Cargo remain.
                consulta.Append(string.Format(" and modo={0}", (int)TipoMovimientoFinanciero.Cargo));
            }
            // A null or empty list adds no filter. Otherwise the codes are joined as they are, so
            // codes 3 and 7 give "codigoConcepto in (3,7)".
            if (conceptos != null && conceptos.Count > 0)
            {
                consulta.Append(string.Format(" and codigoConcepto in ({0})", string.Join(",", conceptos.Select(x => x.codigoConcepto))));
            }
            // The ordering goes last, after every optional filter.
            consulta.Append(" order by codigoConcepto");
            return consulta;
        }

        public StringBuilder listaConceptosVacaciones()
        {
            return new StringBuilder(string.Format("select {0} from {1} where estatus={2} and esVacaciones=1 order by codigoConcepto", camposConcepto, CONCEPTO_NOMINA, (int)EstatusEntidad.Activo));
        }

        public StringBuilder conceptosUsuario()
        {
            // These are the concepts assigned to @usuario; the rows can feed the conceptos list of
            // listaConceptosNomina.
            return new StringBuilder(string.Format("select id,usuario,codigoConcepto from {0} where usuario=@usuario", USUARIO_CONCEPTO));
        }

        /// <summary>
        /// Movimientos de la nómina de un empleado (de todos con idEmpleado 0); sin percepciones solo los cargos
        /// </summary>
        public StringBuilder movimientosNominaEmpleado(long idEmpleado, bool verPercepciones)
        {
            // Each movement is joined to its concept to add the description and modo. @idNomina is
            // always bound.
            var consulta = new StringBuilder(string.Format("select {0},C.descripcion as descripcionConcepto,C.modo from {1} M inner join {2} C on (C.codigoConcepto=M.codigoConcepto) where M.idNomina=@idNomina",
                camposMovimiento, Tablas.NOMINA_MOVIMIENTO, CONCEPTO_NOMINA));
            // An idEmpleado of 0 or less keeps every employee of the payroll.
            if (idEmpleado > 0)
            {
                consulta.Append(" and M.idEmpleado=@idEmpleado");
            }
            if (!verPercepciones)
            {
                consulta.Append(string.Format(" and C.modo={0}", (int)TipoMovimientoFinanciero.Cargo));
            }
            // Rows are ordered by employee and then by concept, so one employee's rows come
            // together.
            consulta.Append(" order by M.idEmpleado,M.codigoConcepto");
            return consulta;
        }

        public StringBuilder movimientosNominaPorIds(long idMovimientoNomina, long idEmpleado)
        {
            var consulta = new StringBuilder(string.Format("select {0} from {1} M where M.idMovimientoNomina=@idMovimientoNomina", camposMovimiento, Tablas.NOMINA_MOVIMIENTO));
            // The movement id is always bound; the employee narrows the match only when positive.
            if (idEmpleado > 0)
            {
                consulta.Append(" and M.idEmpleado=@idEmpleado");
            }
            return consulta;
        }

        /// <summary>
        /// Nómina por su identificador, o con idNomina 0 la de la sucursal que contiene la fecha del periodo
        /// </summary>
        public StringBuilder nominaPorFechaId(long idNomina)
        {
            // The text ends in "where ", so exactly one condition must follow.
            var consulta = new StringBuilder(string.Format("select {0} from {1} where ", camposNomina, Tablas.NOMINA));
            // With idNomina 0, the query matches the branch's payroll whose fechaInicio..fechaFin
            // range contains @fechaPeriodo. date() compares the day only, so both ends count.
            consulta.Append(idNomina > 0 ? "idNomina=@idNomina" : "idSucursal=@idSucursal and date(@fechaPeriodo) between date(fechaInicio) and date(fechaFin)");
            return consulta;
        }

        /// <summary>
        /// Nóminas del año y el identificador; de la sucursal si se indica; para descargar solo las cerradas
        /// </summary>
        public StringBuilder listaNomina(long idSucursal, bool esDescargar)
        {
            // Replace turns "idNomina,semana,..." into "idNomina,N.semana,...", and the "N." in
            // the format gives the first column its prefix. The left join keeps payrolls that have
            // no branch row, with a null sucursalStr.
            var consulta = new StringBuilder(string.Format("select N.{0},S.descripcion as sucursalStr from {1} N left join {2} S on (S.idSucursal=N.idSucursal) where year(N.fechaInicio)=@anio and N.identificador=@identificador",
                camposNomina.Replace(",", ",N."), Tablas.NOMINA, Tablas.SUCURSAL));
            // An idSucursal of 0 lists the payrolls of every branch.
            if (idSucursal > 0)
            {
                consulta.Append(" and N.idSucursal=@idSucursal");
            }
            if (esDescargar)
            {
                // A download takes only payrolls in the cerrada status.
                consulta.Append(string.Format(" and N.estatus={0}", (int)EstatusNomina.cerrada));
            }
            consulta.Append(" order by N.fechaInicio desc");
            return consulta;
        }

        public StringBuilder semanasNomina()
        {
            // Lists one branch's weeks of the year, oldest first.
            return new StringBuilder(string.Format("select idNomina,semana from {0} where idSucursal=@idSucursal and year(fechaInicio)=@anio order by fechaInicio", Tablas.NOMINA));
        }

        /// <summary>
        /// Tabla de los movimientos de una nómina; de un empleado, o de todos con idEmpleado -1
        /// </summary>
        public StringBuilder tablaMovimientosNomina(long idEmpleado)
        {
            // The inner joins drop movements whose concept or employee row is missing.
            var consulta = new StringBuilder(string.Format("select M.idEmpleado,E.codigo,M.codigoConcepto,C.descripcion,C.modo,M.monto,M.comentarios from {0} M inner join {1} C on (C.codigoConcepto=M.codigoConcepto) inner join {2} E on (E.idEmpleado=M.idEmpleado) where M.idNomina=@idNomina",
                Tablas.NOMINA_MOVIMIENTO, CONCEPTO_NOMINA, Tablas.EMPLEADO));
            // Only -1 means all employees. Here 0 still filters by @idEmpleado, unlike in
            // movimientosNominaEmpleado.
            if (idEmpleado != -1)
            {
                consulta.Append(" and M.idEmpleado=@idEmpleado");
            }
            consulta.Append(" order by E.codigo,M.codigoConcepto");
            return consulta;
        }

        /// <summary>
        /// Empleados inactivos que tienen movimientos en la nómina
        /// </summary>
        public StringBuilder validarEmpledosInactivosEnMovimientos()
        {
            // distinct returns each inactive employee once, however many movements they have.
            return new StringBuilder(string.Format("select distinct M.idEmpleado from {0} M inner join {1} E on (E.idEmpleado=M.idEmpleado) where M.idNomina=@idNomina and E.estatus={2}",
                Tablas.NOMINA_MOVIMIENTO, Tablas.EMPLEADO, (int)EstatusEmpleado.Inactivo));
        }

        public StringBuilder guardaAhorro()
        {
            return new StringBuilder(string.Format("insert into {0} (idAhorro,idEmpleado,fechaInicio,fechaUltimoMovimiento,montoAhorro,montoAhorrado,inicioOmision,finOmision,idSucursal,autoriza,comentarios,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idAhorro,@idEmpleado,@fechaInicio,@fechaUltimoMovimiento,@montoAhorro,@montoAhorrado,@inicioOmision,@finOmision,@idSucursal,@autoriza,@comentarios,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", AHORRO));
        }

        public StringBuilder actualizarAhorro(bool actualizarSoloEstatus)
        {
            // Status and audit columns are always set.
            var consulta = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion", AHORRO));
            if (!actualizarSoloEstatus)
            {
                // A full update also rewrites the amounts, the omission range, the authorizer and
                // the comments. idEmpleado, fechaInicio and idSucursal stay as they are.
                consulta.Append(",montoAhorro=@montoAhorro,montoAhorrado=@montoAhorrado,inicioOmision=@inicioOmision,finOmision=@finOmision,autoriza=@autoriza,comentarios=@comentarios");
            }
            consulta.Append(" where idAhorro=@idAhorro");
            return consulta;
        }

        /// <summary>
        /// Ahorro por su identificador, o los de un empleado en una sucursal
        /// </summary>
        public StringBuilder buscarAhorros(long idEmpleado, long idSucursal, long idAhorro)
        {
            // The text ends in "where ", so one of the two conditions below must follow.
            var consulta = new StringBuilder(string.Format("select A.idAhorro,A.idEmpleado,E.codigo,E.sueldo,E.ajuste,concat(E.codigo,' - ',E.atiende) as empleadoStr,A.fechaInicio,A.fechaUltimoMovimiento,A.montoAhorro,A.montoAhorrado,A.inicioOmision,A.finOmision,A.idSucursal,A.autoriza,A.comentarios,A.estatus,A.usuarioCreacion,A.fechaCreacion,A.usuarioModificacion,A.fechaModificacion " +
                "from {0} A inner join {1} E on (E.idEmpleado=A.idEmpleado) where ", AHORRO, Tablas.EMPLEADO));
            // A positive idAhorro selects that plan alone, unordered. Otherwise all of the
            // employee's plans in the branch come back, newest first.
            consulta.Append(idAhorro > 0 ? "A.idAhorro=@idAhorro" : "A.idEmpleado=@idEmpleado and A.idSucursal=@idSucursal order by A.fechaInicio desc");
            return consulta;
        }

        public StringBuilder guardarDetalleAhorro()
        {
            // One row is written per savings deduction, with the amounts before and after and the
            // payroll and movement it came from.
            return new StringBuilder(string.Format("insert into {0} (idDetalleAhorro,idAhorro,montoInicial,montoAhorro,montoFinal,idNomina,usuarioCreacion,fechaCreacion,comentarios,idMovimientoNomina) " +
                "values (@idDetalleAhorro,@idAhorro,@montoInicial,@montoAhorro,@montoFinal,@idNomina,@usuarioCreacion,@fechaCreacion,@comentarios,@idMovimientoNomina)", Tablas.DETALLE_AHORRO));
        }

        /// <summary>
        /// Detalles de un ahorro; el de una nómina si se indica
        /// </summary>
        public StringBuilder obtenerDetalleAhorro(bool porNomina)
        {
            var consulta = new StringBuilder(string.Format("select idDetalleAhorro,idAhorro,montoInicial,montoAhorro,montoFinal,idNomina,usuarioCreacion,fechaCreacion,comentarios from {0} where idAhorro=@idAhorro", Tablas.DETALLE_AHORRO));
            // With porNomina the query returns one payroll's detail, unordered; otherwise the
            // whole history, oldest first. idMovimientoNomina is not selected.
            consulta.Append(porNomina ? " and idNomina=@idNomina" : " order by fechaCreacion");
            return consulta;
        }
    }
}
