using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas T-SQL a la base de datos de CONTPAQi Comercial (SQL Server)
    /// </summary>
    public class ConsultaReporteSql
    {
        /// <summary>
        /// Facturas del concepto @concepto emitidas entre @fechaInicio y @fechaFin, con su UUID
        /// </summary>
        public StringBuilder reporteFacturas()
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append("select D.CSERIEDOCUMENTO as serie, D.CFOLIO as folio, D.CFECHA as fecha, D.CRAZONSOCIAL as razonSocial, D.CRFC as rfc, ");
            cadena.Append("D.CNETO as subtotal, D.CIMPUESTO1 as iva, D.CTOTAL as total, F.CUUID as UUID, D.CCANCELADO as cancelado ");
            cadena.Append("from [dbo].[admDocumentos] D ");
            cadena.Append("inner join [dbo].[admConceptos] C on (C.CIDCONCEPTODOCUMENTO=D.CIDCONCEPTODOCUMENTO) ");
            cadena.Append("left join [dbo].[admFoliosDigitales] F on (F.CIDDOCTODE=D.CIDDOCUMENTODE and F.CIDDOCTO=D.CIDDOCUMENTO) ");
            cadena.Append("where D.CFECHA between @fechaInicio and @fechaFin and C.CCODIGOCONCEPTO=@concepto ");
            cadena.Append("order by D.CSERIEDOCUMENTO, D.CFOLIO;");
            return cadena;
        }

        /// <summary>
        /// Códigos de producto que existen en CONTPAQi, de los parámetros nombrados (@codigo0,@codigo1,...)
        /// </summary>
        public StringBuilder validarProductosExistentes(string parametros)
        {
            return new StringBuilder(string.Format("select CCODIGOPRODUCTO from [dbo].[admProductos] where CCODIGOPRODUCTO in ({0});", parametros));
        }

        /// <summary>
        /// Movimientos del documento @serie/@folio: cuántos, su suma y el total del documento
        /// </summary>
        public StringBuilder validacionTotales()
        {
            StringBuilder cadena = new StringBuilder();
            cadena.Append("select count(M.CIDMOVIMIENTO) as cuantosProductos, isnull(sum(M.CTOTAL),0) as totalMovimientos, D.CTOTAL as totalDocumento ");
            cadena.Append("from [dbo].[admDocumentos] D ");
            cadena.Append("left join [dbo].[admMovimientos] M on (M.CIDDOCUMENTO=D.CIDDOCUMENTO) ");
            cadena.Append("where D.CSERIEDOCUMENTO=@serie and D.CFOLIO=@folio ");
            cadena.Append("group by D.CIDDOCUMENTO, D.CTOTAL;");
            return cadena;
        }
    }
}
