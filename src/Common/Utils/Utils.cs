using System;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

namespace Common.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Descripción de la conexión en uso, se agrega a los mensajes de error
        /// </summary>
        public static string CONEXION { get; set; } = "";

        public static string GetSha256(string texto)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(texto));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Deja solo la parte entera de un id leído como texto (ej. "123.0" o "123,0")
        /// </summary>
        public static string ajustarId(string id)
        {
            return id.Split('.', ',')[0].Trim();
        }

        public static TimeSpan CalculateTimeDifference(DateTime inicio, DateTime fin)
        {
            return fin - inicio;
        }

        public static bool inList<T>(T valor, T[] lista)
        {
            return lista.Contains(valor);
        }

        /// <summary>
        /// Id de entidad: código del modelo seguido de la fecha y hora hasta centésimas (yyyyMMddHHmmssff)
        /// </summary>
        public static string ObtenerIdEntidad(string codigoModelo)
        {
            return codigoModelo + DateTime.Now.ToString("yyyyMMddHHmmssff");
        }

        public static string GenerarNumeroUnico18Digitos()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssffff");
        }

        public static bool IsMailValid(string correo)
        {
            try
            {
                return new MailAddress(correo).Address == correo;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
