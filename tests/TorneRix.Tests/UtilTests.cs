/*
 * Checks the static helpers for RUT validation, for converting between a RUT string and its
 * numeric id, and for line amounts at 19% IVA.
 */
using Lib_Tortatix;

namespace TorneRix.Tests
{
    public class UtilTests
    {
        /// <summary>
        /// Dots are optional, the check digit K can be upper or lower case, a wrong check digit
        /// fails, and an empty string is rejected.
        /// </summary>
        [Theory]
        [InlineData("77654321-7", true)]
        [InlineData("77.654.321-7", true)]
        [InlineData("77.654.321-8", false)]
        [InlineData("15.678.902-k", true)]
        [InlineData("15678902-K", true)]
        [InlineData("", false)]
        public void ValidaRut_acepta_solo_el_digito_que_corresponde(string rut, bool valido)
        {
            Assert.Equal(valido, Util.ValidaRut(rut));
        }

        [Fact]
        public void RutToId_e_IdToRut_van_y_vuelven()
        {
            // RutToId drops the dots and the check digit; IdToRut adds the check digit back
            // without dots.
            Assert.Equal(15678902, Util.RutToId("15.678.902-K"));
            Assert.Equal("15678902-K", Util.IdToRut(15678902));
            Assert.Equal(77654321, Util.RutToId(Util.IdToRut(77654321)));
        }

        [Fact]
        public void Montos_de_una_linea_al_19_por_ciento()
        {
            double neto = Util.Neto(1000, 19);
            // 1000 / 1.19 = 840.336…, which the test expects as 840.34.
            Assert.Equal(840.34, neto);
            // Three units come to 840.34 × 3 = 2521.02, which rounds to 2521.
            Assert.Equal(2521, Util.Redondear(neto * 3));
            // 19% of 2521 is 478.99, and the test expects 479.
            Assert.Equal(479, Util.IVA(2521, 19));
        }
    }
}
