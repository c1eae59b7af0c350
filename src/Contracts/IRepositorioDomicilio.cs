/*
 * Declares Domicilio access per persona, both as full Domicilio entities and as CatalogoDomicilio
 * rows, plus one CatalogoDomicilio list for clients.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
   public interface IRepositorioDomicilio : IRepositorioGenerico<Domicilio>
   {
      IEnumerable<CatalogoDomicilio> domiciliosPersonaCatalogo(long idPersona, TipoConexion tipoConexion);
      Domicilio domicilioPorId(long idDomicilio, TipoConexion tipoConexion);
      IEnumerable<Domicilio> domiciliosPersona(long idPersona, TipoConexion tipoConexion);
      IEnumerable<CatalogoDomicilio> clienteDomicilio(TipoConexion tipoConexion);
      /// <summary>
      /// Takes a whole Domicilio and returns CatalogoValidacionDomicilio rows instead of a bool.
      /// </summary>
      IEnumerable<CatalogoValidacionDomicilio> domiciliosSimilares(Domicilio domicilio, TipoConexion tipoConexion);
   }
}
