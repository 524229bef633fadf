/*
 * Tests the evidence-memory report that cProtokol.AlibiDegerlendir builds from an indicator dump.
 * Dokum assembles the dump and changes only the status line that sits between the date records and
 * the receipt records. The tests check the report text for each receipt and the two error
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Xunit;

namespace IndikatorCozumleyici.Tests
{
    public class AlibiTestleri
    {
        #region Yardımcılar
        /// <summary>
        /// Verilen baytlar, boşlukla 16 bayta tamamlanır.
        /// </summary>
        private static byte[] Kayit(params int[] baytlar)
        {
            // Starting from 16 spaces keeps every record exactly 16 bytes, with unset bytes left
            // as padding; more than 16 values throw IndexOutOfRangeException.
            byte[] sonuc = Encoding.ASCII.GetBytes(new string(' ', 16));
            for (int i = 0; i < baytlar.Length; i++)
            {
                sonuc[i] = (byte)baytlar[i];
            }
            return sonuc;
        }

        /// <summary>
        /// İndikatörün baytları: "A" CR LF, iki ölçüm başlığı, fiş 1'den başlayan 123456 ve fiş 3'ten
        /// başlayan 131226 tarih kayıtları, son ve iki fiş; metin, portun çözdüğü gibi IBM857 ile.
        /// </summary>
        private static string Dokum(string son)
        {
            // The header pieces are padded to 16 characters so they line up with the 16-byte
            // records that follow.
            List<byte> baytlar = new List<byte>(Encoding.ASCII.GetBytes("A\r\n" + "AN0042".PadRight(16) + "XX012.345kg".PadRight(16)));
            baytlar.AddRange(Kayit(0x01, 0xE2, 0x40, 0, 0, 1));
            baytlar.AddRange(Kayit(0x02, 0x00, 0x9A, 0, 0, 3));
            // An empty string leaves out the status line entirely, and the error test relies on
            // that.
            baytlar.AddRange(Encoding.ASCII.GetBytes(son));
            // Fiş 1: birim fiyat 1000, brüt 2000, dara 0; fiş 4: birim fiyat 2500, brüt 10000, dara 500.
            baytlar.AddRange(Kayit(0, 0, 1, 0, 0x03, 0xE8, 0, 0x07, 0xD0, 0, 0, 0, 7));
            baytlar.AddRange(Kayit(0, 0, 4, 0, 0x09, 0xC4, 0, 0x27, 0x10, 0, 0x01, 0xF4, 7));
            // Decoding with IBM857 gives the text the port would hand over, bytes above 0x7F
            // included.
            return Encoding.GetEncoding("IBM857").GetString(baytlar.ToArray());
        }
        #endregion

        [Fact]
        public void RaporFisleriVeDarali_Toplami_Verir()
        {
            // The expected amounts use the current culture's decimal separator, so the test passes
            // whether it is a comma or a dot.
            string a = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string rapor = new cProtokol().AlibiDegerlendir(Dokum("M OK          \r\n"));

            Assert.StartsWith("\tKanıt Hafızası Raporu  ", rapor);
            string beklenen = "";
            // Each row holds receipt number, date, unit price, gross, tare and total. The totals
            // match net weight times unit price, for example receipt 4: (10.000 − 0.500) kg ×
            // 25.00 = 237.50.
            foreach (string[] fis in new[] { new[] { "1", "12/34/56", "10", "002", "000", "0020" + a + "00" }, new[] { "4", "13/12/26", "25", "010", "500", "0237" + a + "50" } })
            {
                beklenen += "\r\nFiş no        : " + fis[0]
                    + "\r\nTarih         : " + fis[1]
                    + "\r\nPLU           : 7"
                    + "\r\nBirim Fiyat   : " + fis[2] + a + "00"
                    + "\r\nBrüt Ağırlık  : " + fis[3] + a + "000 kg"
                    + "\r\nDara          : 000" + a + fis[4] + " kg"
                    + "\r\nToplam Tutar  : " + fis[5]
                    + "\r\n";
            }
            // Only the text after the first CRLF is compared; the title line is checked just by
            // its prefix above.
            Assert.Equal(beklenen, rapor.Substring(rapor.IndexOf("\r\n", StringComparison.Ordinal)));
        }

        [Fact]
        public void HataVeyaEksikSon_Firlatir()
        {
            cProtokol protokol = new cProtokol();
            // A status line of ER and a missing status line give different messages. Assert.Throws
            // matches the exact type, so both must be a plain Exception.
            Exception hata = Assert.Throws<Exception>(() => protokol.AlibiDegerlendir(Dokum("M ER          \r\n")));
            Assert.Equal("İndikatör kanıt raporu hatası verdi.", hata.Message);
            hata = Assert.Throws<Exception>(() => protokol.AlibiDegerlendir(Dokum("")));
            Assert.Equal("Kanıt hafızası boş veya rapor doğru alınamadı.", hata.Message);
        }
    }
}
