using System.Collections.Generic;

namespace Common.Manager
{
    public static class Listas
    {
        /// <summary>
        /// Conceptos de consumo (productos, uniformes) cuyos movimientos se generan hasta que el consumo se aprueba
        /// </summary>
        public static List<string> conceptosAprobados()
        {
            return new List<string> { "008", "014", "026" };
        }
    }
}
