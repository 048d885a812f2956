using System.Text.RegularExpressions;

namespace Lib_Tortatix
{
    /// <summary>
    /// Reglas del RUT chileno y de los montos de la factura y la guia.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Verdadero solo para un RUT bien escrito (con o sin puntos, guion antes del digito) cuyo
        /// digito verificador corresponde.
        /// </summary>
        public static bool ValidaRut(string rut)
        {
            var m = Regex.Match((rut ?? "").Replace(".", "").Trim(), @"^(\d{1,8})-([0-9kK])$");
            return m.Success && ObtenerDigitoVerificadorDelRut(int.Parse(m.Groups[1].Value)) == m.Groups[2].Value.ToUpper();
        }

        /// <summary>
        /// El numero del RUT sin su digito verificador.
        /// </summary>
        public static int RutToId(string rut)
        {
            return int.Parse(rut.Replace(".", "").Trim().Split('-')[0]);
        }

        /// <summary>
        /// Modulo 11: 11 da "0" y 10 da "K".
        /// </summary>
        public static string ObtenerDigitoVerificadorDelRut(int rut)
        {
            int suma = 0, factor = 2;
            for (; rut > 0; rut /= 10)
            {
                suma += (rut % 10) * factor;
                factor = factor == 7 ? 2 : factor + 1;
            }
            int dv = 11 - (suma % 11);
            return dv == 11 ? "0" : dv == 10 ? "K" : dv.ToString();
        }

        public static string IdToRut(int id)
        {
            return id.ToString() + "-" + ObtenerDigitoVerificadorDelRut(id);
        }

        /// <summary>
        /// Precio sin impuesto, a 2 decimales: 1000 al 19% da 840.34.
        /// </summary>
        public static double Neto(double precio, int iva)
        {
            return Math.Round(precio / (1 + iva / 100.0), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Redondea a un peso entero, la mitad lejos de cero.
        /// </summary>
        public static int Redondear(double monto)
        {
            return (int)Math.Round(monto, MidpointRounding.AwayFromZero);
        }

        public static int IVA(int neto, int iva)
        {
            return Redondear(neto * iva / 100.0);
        }
    }
}
