/*
 * Product and product family records. A product belongs to one branch by idSucursal and to one
 * family by idFamilia, and it starts active. It keeps a net price and a sale price as whole
 * numbers beside its stock limits.
 */
namespace Lib_Tortatix.Producto
{
    public class Producto
    {
        public int idProducto { get; set; }
        public string descripcion { get; set; } = "";
        public bool estado { get; set; } = true;
        public int idFamilia { get; set; }
        public string undMedida { get; set; } = "";
        public bool afecto { get; set; }
        public int precioNeto { get; set; }
        public int precioVta { get; set; }
        public int stockMinimo { get; set; }
        public int stockMaximo { get; set; }
        public int idSucursal { get; set; }
    }

    public class Familia
    {
        public int idFamilia { get; set; }
        public string familia { get; set; } = "";
    }
}
