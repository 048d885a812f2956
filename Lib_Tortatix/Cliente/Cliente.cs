/*
 * Data of one customer, and the key pair used to ask for one. The rut is stored as a bare int, and
 * RutConDigito works out its text form again on every read, so changing rut is all it takes to
 * change both.
 */
namespace Lib_Tortatix.Cliente
{
    public class Cliente
    {
        public int idCliente { get; set; }
        public int rut { get; set; }
        public string razonSocial { get; set; } = "";
        public string giro { get; set; } = "";
        public string direccion { get; set; } = "";
        public string comuna { get; set; } = "";
        public string ciudad { get; set; } = "";
        public string correo { get; set; } = "";
        /// <summary>
        /// El rut como "numero-digito".
        /// </summary>
        public string RutConDigito => Util.IdToRut(rut);
    }

    public class GetClienteModel
    {
        public int cliente { get; set; }
        public int empresa { get; set; }
    }
}
