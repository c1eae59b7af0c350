/*
 * Loads the payment-method catalog from the Planta connection and turns each row into a FormaPago.
 * The query text is built once in the constructor and reused by every entityList call. Adding,
 * removing and updating are not supported: those methods always throw NotSupportedException.
 */
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using System.Data;
using Common.Objetos;
using Common.ValueObjects;

namespace DataAccess.Repositories
{
    public class RepositorioFormaPago:RepositorioMaestro,IRepositorioFormaPago
    {
        /// <summary>
        /// Query text for the whole payment-method table, with no filter, built once per instance.
        /// </summary>
        string selectCatalogo;
        public RepositorioFormaPago()
        {
            selectCatalogo = string.Format("select idFormaPago,descripcion,cantidadMinima,comision,requiereReferencia from {0}", Tablas.FORMA_PAGO);
        }

        public long entityAdd(FormaPago entity, TipoConexion tipoConexion)
        {
            // Callers must not use this repository to create payment methods; the call always
            // throws.
            throw new NotSupportedException();
        }

        public IEnumerable<FormaPago> entityList()
        {
            List<FormaPago> formasPago = new List<FormaPago>();
            DataTable tablaFormasPago = new DataTable();
            // Always reads from Planta, whatever connection other repository calls use.
            tablaFormasPago = ExecuteReader(selectCatalogo, TipoConexion.Planta);
            if(tablaFormasPago.Rows.Count>0)
            {
                foreach (DataRow fila in tablaFormasPago.Rows)
                {
                    // Each column is read through ToString and parsed, so a NULL numeric column
                    // gives an empty string and makes Parse throw.
                    formasPago.Add(new FormaPago()
                    {
                        idFormaPago=int.Parse(fila["idFormaPago"].ToString()),
                        descripcion=fila["descripcion"].ToString(),
                        cantidadMinima=double.Parse(fila["cantidadMinima"].ToString()),
                        comision=double.Parse(fila["comision"].ToString()),
                        requiereReferencia=fila["requiereReferencia"].ToString().Equals("1")
                    });
                }
            }
            // Returns an empty list, not null, when the table has no rows.
            return formasPago;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(FormaPago entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
