using System;

namespace Common.Cache
{
    public static class Mensajes
    {
        public static int numeroFilasPorPagina { get; set; } = 40;

        /// <summary>
        /// Aviso al usuario; sin interfaz gráfica se escribe en la salida de errores
        /// </summary>
        public static void alert(string mensaje, string titulo)
        {
            Console.Error.WriteLine("{0}: {1}", titulo, mensaje);
        }
    }
}
