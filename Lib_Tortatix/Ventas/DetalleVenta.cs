/*
 * One sale line; cantidad is a double so fractional quantities fit, while precio and subTotal stay
 * whole numbers.
 */
namespace Lib_Tortatix.Ventas
{
    public class DetalleVenta
    {
        public string nombreProducto { get; set; } = "";
        public string descripcionProducto { get; set; } = "";
        public double cantidad { get; set; }
        public int precio { get; set; }
        public int subTotal { get; set; }
        public string undMedida { get; set; } = "";
    }
}
