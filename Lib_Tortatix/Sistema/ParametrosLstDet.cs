/*
 * One entry of a system parameter list, linked by idParametro, with two text values.
 */
namespace Lib_Tortatix.Sistema
{
    public class ParametrosLstDet
    {
        public int idDetParametro { get; set; }
        public int idParametro { get; set; }
        public string valor1 { get; set; } = "";
        public string valor2 { get; set; } = "";
    }
}
