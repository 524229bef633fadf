/*
 * Unit tests for rules outside the serial path: Genel.TEMGenel.OlayCalistir calling handlers
 * across threads, the texts of ComObject.HataGoster, the range error of the PLU constructor, and
 * PaketGrup equality, ordering and ElemaniMi lookup. Grup builds a group from packet names in the
 * given order. Sayac is a Windows Forms control whose handler counts its calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace IndikatorCozumleyici.Tests
{
    public class KuralTestleri
    {
        private static cProtokol.PaketGrup Grup(params string[] adlar)
        {
            cProtokol.PaketGrup grup = new cProtokol.PaketGrup();
            foreach (string ad in adlar)
            {
                grup.PaketEkle(ad);
            }
            return grup;
        }

        private sealed class Sayac : Control
        {
            internal int Sayi;

            internal void Say(object sender, EventArgs e)
            {
                Sayi++;
            }
        }

        [Fact]
        public void OlayCalistir_BaskaIsParcacigindanHerIsleyiciBirKezCalisir()
        {
            using (Sayac sayac = new Sayac())
            {
                // The handle is made on this thread, so a call from another thread needs Invoke.
                IntPtr tutamac = sayac.Handle;
                int duz = 0;
                EventHandler olay = (s, e) => duz++;
                olay += sayac.Say;
                // OlayCalistir runs on a pool thread. This loop pumps the messages of the
                // control's thread with DoEvents, so a call passed to that thread can run and the
                // task can finish.
                Task calisan = Task.Run(() => Genel.TEMGenel.OlayCalistir(olay, this, EventArgs.Empty));
                while (!calisan.IsCompleted)
                {
                    Application.DoEvents();
                }

                // Each handler ran exactly once: the plain lambda and the control's method alike.
                Assert.Equal(1, duz);
                Assert.Equal(1, sayac.Sayi);
            }
        }

        [Fact]
        public void HataGoster_KodaGoreMetinVerir()
        {
            Assert.StartsWith("Başlangıç verisi gelmedi.", ComObject.HataGoster((int)ComObject.HataKodlari.BZamanAsimi));
            Assert.StartsWith("Veri alma sırasında zaman aşımı", ComObject.HataGoster((int)ComObject.HataKodlari.VZamanAsimi));
            Assert.StartsWith("Haberleşme hatası (8) oluştu.", ComObject.HataGoster((int)ComObject.HataKodlari.Frame));
            // Zero has no text of its own and gets the unknown-error message.
            Assert.Equal("Hata bilinmiyor.", ComObject.HataGoster(0));
        }

        [Fact]
        public void KaynakMetni_HataIletisindeGelir()
        {
            // PLU number 0 is rejected with ArgumentOutOfRangeException.
            ArgumentOutOfRangeException hata = Assert.Throws<ArgumentOutOfRangeException>(() => new Genel.TEMGenel.PLU(0, ""));
            Assert.StartsWith("PLU numarası yanlış.", hata.Message);
        }

        [Fact]
        public void PaketGrup_EsitlikIcermeVeSiralama()
        {
            cProtokol.PaketGrup abc = Grup("A", "B", "C");
            cProtokol.PaketGrup bc = Grup("B", "C");
            cProtokol.PaketGrup ac = Grup("A", "C");

            // Equality compares packet names in order: the same names in the same order are equal,
            // B,C against C,B is not, and comparing with null gives false instead of throwing.
            Assert.True(abc == Grup("A", "B", "C"));
            Assert.False(bc == Grup("C", "B"));
            Assert.False(abc == null);
            // ABC is greater than BC, whose packets it holds in the same order at its end, but not
            // greater than AC or C,D. The shorter BC is not greater than ABC.
            Assert.True(abc > bc);
            Assert.False(abc > ac);
            Assert.False(abc > Grup("C", "D"));
            Assert.False(bc > abc);

            List<cProtokol.PaketGrup> liste = new List<cProtokol.PaketGrup> { bc, ac, abc };
            int fark;
            // ElemaniMi reorders the list, so abc ends up first. It returns 1 for bc with fark set
            // to 1, and 0 for abc with fark set to -1.
            Assert.Equal(1, bc.ElemaniMi(liste, out fark));
            Assert.Equal(1, fark);
            Assert.Same(abc, liste[0]);
            Assert.Equal(0, abc.ElemaniMi(liste, out fark));
            Assert.Equal(-1, fark);

            // Many groups of the same size sort without an inconsistent-comparer error.
            List<cProtokol.PaketGrup> tekler = new List<cProtokol.PaketGrup>();
            for (int i = 0; i < 20; i++)
            {
                tekler.Add(Grup("A"));
            }
            // The call must complete over twenty equal single-packet groups; the expected result
            // is 0.
            Assert.Equal(0, abc.ElemaniMi(tekler, out fark));
        }
    }
}
