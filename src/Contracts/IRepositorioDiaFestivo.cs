/*
 * Adds DiaFestivo lookups: all entries for an int anio, or one entry by idDiaFestivo or by fecha,
 * with buscarPorFecha passed next to them.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioDiaFestivo : IRepositorioGenerico<DiaFestivo>
   {
      List<DiaFestivo> diasFestivos(int anio, TipoConexion tipoConexion);
      DiaFestivo diaFestivo(long idDiaFestivo, DateTime fecha, bool buscarPorFecha, TipoConexion tipoConexion);
   }
}
