using System;
using System.Globalization;
using Xunit;

namespace IndikatorCozumleyici.Tests
{
    public class AlibiTestleri
    {
        #region Yardımcılar
        private static string Kayit(params int[] baytlar)
        {
            string sonuc = "";
            foreach (int b in baytlar)
            {
                sonuc += (char)b;
            }
            return sonuc;
        }

        /// <summary>
        /// "A" CR LF, üç başlık kaydı, "M OK" sonu ve her biri bir ayraçla biten iki fiş kaydı.
        /// </summary>
        private static string Dokum(string son)
        {
            string baslik = "AN1234".PadRight(16) + "XX012.345kg".PadRight(16)
                + Kayit(0x02, 0x4A, 0x6D, 0, 0, 1).PadRight(16);
            // Fiş 5: birim fiyat 1280, brüt 12345, dara 0, PLU 7; fiş 6: dara 345.
            string fis1 = Kayit(0, 0, 5, 0, 5, 0, 0, 0x30, 0x39, 0, 0, 0, 7) + "xx";
            string fis2 = Kayit(0, 0, 6, 0, 5, 0, 0, 0x30, 0x39, 0, 1, 0x59, 7) + "xx";
            return "A\r\n" + baslik + son + fis1 + "|" + fis2 + "|";
        }
        #endregion

        [Fact]
        public void RaporFisleriVeDarali_Toplami_Verir()
        {
            string a = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string rapor = new cProtokol().AlibiDegerlendir(Dokum("M OK          \r\n"));

            Assert.StartsWith("\tKanıt Hafızası Raporu  ", rapor);
            string beklenen = "";
            foreach (string[] fis in new[] { new[] { "5", "000" + a + "000", "0158" + a + "02" }, new[] { "6", "000" + a + "345", "0153" + a + "60" } })
            {
                beklenen += "\r\nFiş no        : " + fis[0]
                    + "\r\nTarih         : 15/01/25"
                    + "\r\nPLU           : 7"
                    + "\r\nBirim Fiyat   : 12" + a + "80"
                    + "\r\nBrüt Ağırlık  : 012" + a + "345 kg"
                    + "\r\nDara          : " + fis[1] + " kg"
                    + "\r\nToplam Tutar  : " + fis[2]
                    + "\r\n";
            }
            Assert.Equal(beklenen, rapor.Substring(rapor.IndexOf("\r\n", StringComparison.Ordinal)));
        }

        [Fact]
        public void HataVeyaEksikSon_Firlatir()
        {
            cProtokol protokol = new cProtokol();
            Exception hata = Assert.Throws<Exception>(() => protokol.AlibiDegerlendir(Dokum("M ER          \r\n")));
            Assert.Equal("İndikatör kanıt raporu hatası verdi.", hata.Message);
            hata = Assert.Throws<Exception>(() => protokol.AlibiDegerlendir(Dokum("")));
            Assert.Equal("Kanıt hafızası boş veya rapor doğru alınamadı.", hata.Message);
        }
    }
}
