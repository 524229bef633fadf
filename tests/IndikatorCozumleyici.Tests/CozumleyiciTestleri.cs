/*
 * Runs end-to-end tests of Cozumleyici reading from a socat pseudo-terminal. Dinle turns each
 * onPaketGrupGeldi and onHataOldu event into one line of text. The test writes indicator output
 * through SanalKablo, Bekle waits for the events, and the collected lines are compared with the
 * expected ones. The cases cover noise and split lines under protokol.xml, checksum checking with
 * two methods, two-packet groups from fis.xml, manual mode with its raw buffer, and the default
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace IndikatorCozumleyici.Tests
{
    public class CozumleyiciTestleri
    {
        #region Yardımcılar
        private static readonly string Klasor = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Expected weights use this separator because the decoded values are compared in the
        /// current culture.
        /// </summary>
        private static readonly string Ayrac = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        /// <summary>
        /// Her grubu geldiği anda "Ad/IndikatorNo" ve değişkenlerinin "Tip=SimdikiDeger" metni olarak,
        /// her hatayı da "!" ile başlayarak yazar.
        /// </summary>
        private static List<string> Dinle(Cozumleyici c)
        {
            List<string> olaylar = new List<string>();
            c.Protokol.onPaketGrupGeldi += (s, e) =>
            {
                cProtokol.PaketGrup grup = (cProtokol.PaketGrup)s;
                string metin = grup.Ad + "/" + grup.IndikatorNo;
                foreach (cProtokol.Paket paket in grup)
                {
                    foreach (cProtokol.PaketDegisken d in paket.Degiskenler)
                    {
                        // Sabit variables are left out, so the expected text lists only the
                        // variable fields.
                        if (d.Tip != cProtokol.DegiskenTip.D_tip.Sabit)
                        {
                            metin += " " + d.Tip + "=" + d.SimdikiDeger;
                        }
                    }
                }
                // The events arrive on the port's reading thread, so adding to the list is done
                // under the lock.
                lock (olaylar)
                {
                    olaylar.Add(metin);
                }
            };
            c.Protokol.onHataOldu += (s, e) =>
            {
                lock (olaylar)
                {
                    olaylar.Add("!" + s);
                }
            };
            return olaylar;
        }

        private static void Bekle(List<string> olaylar, int sayi)
        {
            // Polls up to 100 times at 50 ms, about 5 seconds in all, then sleeps another 500 ms
            // so that any extra, unexpected event also lands before the assertion.
            for (int i = 0; i < 100 && olaylar.Count < sayi; i++)
            {
                Thread.Sleep(50);
            }
            Thread.Sleep(500);
        }

        private static string Tartim(string agirlik)
        {
            // Builds the expected text for an ST01 line. The weight keeps its leading spaces and
            // only its dot is swapped for the culture's separator, so " 12.345" becomes " 12,345"
            // under a comma culture.
            return "Olcum/1 Kimlik=01 Agirlik=" + agirlik.Replace(".", Ayrac) + " Birim=kg";
        }
        #endregion

        [Fact]
        public void VarsayilanProtokol_GurultuVeBolunmusSatiriCozer()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (Cozumleyici c = new Cozumleyici(kablo.Port, Path.Combine(Klasor, "protokol.xml")))
            {
                List<string> olaylar = Dinle(c);
                // The leading x# comes before the first packet and must be skipped.
                kablo.Yaz("x#ST01 12.345kgD9\r\nST01  0.500kgXX\r\n");
                // The third line is split across two writes 300 ms apart and must still decode as
                // one packet.
                kablo.Yaz("ST01  1.0", 300);
                kablo.Yaz("00kgYY\r\n", 300);
                Bekle(olaylar, 3);

                Assert.Equal(new[] { Tartim(" 12.345") + " ChkSum=D9", Tartim("  0.500") + " ChkSum=XX", Tartim("  1.000") + " ChkSum=YY" }, olaylar);
            }
        }

        [Fact]
        public void ChecksumKontrolu_DogruyuKabulEderYanlisiBildirir()
        {
            string kantar = Encoding.GetEncoding("IBM857").GetString(new byte[] { 0x8B });
            using (SanalKablo kablo = new SanalKablo())
            using (Cozumleyici c = new Cozumleyici(kablo.Port, Path.Combine(Klasor, "protokol.xml")))
            {
                List<string> olaylar = Dinle(c);
                // With checking turned on, D9 is expected to match the line and D8 not, so the
                // second line gives the error event instead of a group.
                c.Protokol.ChecksumKontrol = true;
                kablo.Yaz("ST01 12.345kgD9\r\nST01 12.345kgD8\r\n");
                Bekle(olaylar, 2);
                // Switching the method mid-run changes which checksum is accepted: under
                // KantarYazilimi the line ending in 0 followed by byte 0x8B passes, and the line
                // ending in 01 fails.
                c.Protokol.CheckSumHesaplamaYontemi = cProtokol.CheckSumTip.KantarYazilimi;
                kablo.Yaz("ST01 12.345kg0" + kantar + "\r\nST01 12.345kg01\r\n");
                Bekle(olaylar, 4);

                Assert.Equal(new[] { Tartim(" 12.345") + " ChkSum=D9", "!Checksum hatası", Tartim(" 12.345") + " ChkSum=0" + kantar, "!Checksum hatası" }, olaylar);
            }
        }

        [Fact]
        public void IkiPaketliGrup_IkisiGelinceTamYarimKalinceBeklemeSonundaGelir()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (Cozumleyici c = new Cozumleyici(kablo.Port, Path.Combine(Klasor, "fis.xml")))
            {
                List<string> olaylar = Dinle(c);
                // Yarım kalan grup, paket beklemesi dolunca eldeki paketlerle gelir.
                kablo.Yaz("HD071312260945\r\n");
                Bekle(olaylar, 1);
                Assert.Equal(new[] { "Fis/7 Kimlik=07 Tarih=13.12.26 Saat=09:45" }, olaylar);

                // Aynı paketle başlayan kısa "Baslik" grubu, tam uyan "Fis"in adını almaz.
                kablo.Yaz("HD071312260945\r\nPL 12  1.500\r\n");
                Bekle(olaylar, 2);
                // The PL 12 line is expected back as Plu=012.
                Assert.Equal("Fis/7 Kimlik=07 Tarih=13.12.26 Saat=09:45 Plu=012 Agirlik=  1" + Ayrac + "500", olaylar[1]);

                // Başka paketle başlayan "Urunler" grubu, önce denenen "Fis" uymasa da bulunur.
                kablo.Yaz("PL 13  2.000\r\n");
                Bekle(olaylar, 3);
                // The count check makes sure the lone PL line produced exactly one event, with no
                // extra group or error.
                Assert.Equal(3, olaylar.Count);
                Assert.Equal("Urunler/7 Plu=013 Agirlik=  2" + Ayrac + "000", olaylar[2]);
            }
        }

        [Fact]
        public void ElleKip_HamVeriyiTutarVeIptalOtomatigeDoner()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (Cozumleyici c = new Cozumleyici(kablo.Port, Path.Combine(Klasor, "protokol.xml")))
            {
                // In manual mode the received text is kept in SeriTampon instead of producing
                // group events.
                c.Protokol.SMod = cProtokol.SeriMod.ManualDegerlendirme;
                kablo.Yaz("ST01 12.345kgD9\r\n");
                Thread.Sleep(500);
                Assert.Equal("ST01 12.345kgD9\r\n", c.Protokol.SeriTampon);
                // Reading SeriTampon empties it, so the second read returns an empty string.
                Assert.Equal("", c.Protokol.SeriTampon);

                Task.Run(() =>
                {
                    Thread.Sleep(300);
                    // AlibiOkumaIptal cancels the ComObject's wait and, as asserted below, sets
                    // SMod back to automatic.
                    c.Protokol.AlibiOkumaIptal(c.co);
                });
                // The test expects the cancel from the other task, not a timeout, to end this
                // wait.
                c.co.VeriBekle(0, 0, "M OK");
                Assert.Equal((int)ComObject.HataKodlari.KullaniciIptalEtti, c.co.HataKodu);
                Assert.Equal(cProtokol.SeriMod.OtomatikDegerlendirme, c.Protokol.SMod);
            }
        }

        [Fact]
        public void VarsayilanKurucu_CalismaKlasorundekiProtokolleUsbPortunuCozer()
        {
            string onceki = Environment.CurrentDirectory;
            // The parameterless constructor reads its protocol from the working directory, so the
            // test moves there and restores the old directory in finally.
            Environment.CurrentDirectory = Klasor;
            try
            {
                using (SanalKablo kablo = new SanalKablo("/dev/ttyUSB0"))
                using (Cozumleyici c = new Cozumleyici())
                {
                    List<string> olaylar = Dinle(c);
                    kablo.Yaz("ST01 12.345kgD9\r\n");
                    Bekle(olaylar, 1);
                    Assert.Equal(new[] { Tartim(" 12.345") + " ChkSum=D9" }, olaylar);
                }
            }
            finally
            {
                Environment.CurrentDirectory = onceki;
            }
        }
    }
}
