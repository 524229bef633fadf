/*
 * Exercises ComObject over a socat pseudo-terminal pair. The test plays the indicator on
 * SanalKablo's Cihaz end: it reads what SendData writes and writes replies with delays to drive
 * the start and data timeouts, cancellation and the repeat count. Afterwards it checks HataKodu,
 * sData and the DataReceived event.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace IndikatorCozumleyici.Tests
{
    public class ComObjectTestleri
    {
        [Fact]
        public void SendData_KomutuGonderirVeCevabiBekler()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (ComObject co = new ComObject(kablo.Port, new ComPortParams()))
            {
                // The assertion below expects this one-character string to leave the port as byte
                // 255, not 237.
                string ozel = Encoding.GetEncoding("IBM857").GetString(new byte[] { 237 });
                // An earlier wait for two replies does not carry over: the send ends on the first.
                co.VeriBekle(1, 1, "OK", 2);
                // Reading and replying run on another task because SendData blocks this thread
                // while it waits for the reply.
                Task<byte[]> komut = Task.Run(() =>
                {
                    byte[] gelen = kablo.Oku(4);
                    kablo.Yaz("CEVAP OK\r\n");
                    return gelen;
                });
                // OK is the text whose arrival ends the wait.
                co.SendData("K" + ozel + "\r\n", 30, 30, "OK");

                // Four bytes are expected because the CRLF goes out as written.
                Assert.Equal(new byte[] { (byte)'K', 255, 13, 10 }, komut.Result);
                Assert.Equal(0, co.HataKodu);
                Assert.Equal("CEVAP OK\r\n", co.sData);
            }
        }

        [Fact]
        public void SendData_CevapYoksaVeyaYarimKalirsaZamanAsimi_IptalKoduKalir()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (ComObject co = new ComObject(kablo.Port, new ComPortParams()))
            {
                // The data timeout case comes first: a late tick of its start timer could only
                // give the start timeout that the second case expects anyway.
                Task.Run(() => kablo.Yaz("YARIM", 300));
                // YARIM arrives after 300 ms and never contains OK, so the wait ends with a data
                // timeout and keeps the partial text in sData.
                co.SendData("K\r\n", 5, 30, "OK");
                Assert.Equal((int)ComObject.HataKodlari.VZamanAsimi, co.HataKodu);
                Assert.Equal("YARIM", co.sData);

                // Nothing is written this time, so the wait ends with the start timeout.
                co.SendData("K\r\n", 5, 5, "OK");
                Assert.Equal((int)ComObject.HataKodlari.BZamanAsimi, co.HataKodu);

                // A cancelled wait's start timeout no longer fires afterwards.
                Task.Run(() =>
                {
                    Thread.Sleep(200);
                    co.BeklemeIptal();
                });
                // The other task cancels at 200 ms; the later sleep outlasts the start timeout,
                // which shows that the code stays KullaniciIptalEtti.
                co.VeriBekle(0, 5, "OK");
                Thread.Sleep(600);
                Assert.Equal((int)ComObject.HataKodlari.KullaniciIptalEtti, co.HataKodu);
            }
        }

        [Fact]
        public void VeriBekle_IkinciTekrardaBiterVeOlayVeriyiTasir()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (ComObject co = new ComObject(kablo.Port, new ComPortParams()))
            {
                string olaydaki = "";
                // The handler copies sData from the sender when the port's thread raises
                // DataReceived.
                co.DataReceived += (s, e) => olaydaki = ((ComObject)s).sData;
                Task.Run(() =>
                {
                    kablo.Yaz("OK\r\n", 200);
                    kablo.Yaz("OK\r\n", 300);
                    // The third OK comes a second after the second one, once the wait has already
                    // ended, so it must not show up in sData.
                    kablo.Yaz("OK\r\n", 1000);
                });
                co.VeriBekle(30, 30, "OK", 2);

                Assert.Equal(0, co.HataKodu);
                Assert.Equal("OK\r\nOK\r\n", co.sData);
                // The event is raised on the port's thread just after the wait has ended.
                Thread.Sleep(200);
                Assert.Equal("OK\r\nOK\r\n", olaydaki);
            }
        }

        [Fact]
        public void SendData_BaytlariDegistirmedenGonderir()
        {
            using (SanalKablo kablo = new SanalKablo())
            using (ComObject co = new ComObject(kablo.Port, new ComPortParams()))
            {
                byte[] veri = { 1, 237, 255, 13, 10 };
                Task<byte[]> gelen = Task.Run(() => kablo.Oku(veri.Length));
                // The byte-array overload is expected to pass every byte through unchanged,
                // including 237, 255 and the line end.
                co.SendData(veri);
                Assert.Equal(veri, gelen.Result);
            }
        }

        [Fact]
        public void TarayanKurucu_UsbPortunuAcarVeDisposeKapatir()
        {
            using (SanalKablo kablo = new SanalKablo("/dev/ttyUSB0"))
            {
                // The constructor without a port name is expected to find and open /dev/ttyUSB0,
                // the link that SanalKablo created above.
                ComObject co = new ComObject(new ComPortParams());
                var port = co.sPort;
                Assert.Equal("/dev/ttyUSB0", port.PortName);
                Assert.True(port.IsOpen);

                // Dispose both closes the port and sets sPort to null.
                co.Dispose();
                Assert.False(port.IsOpen);
                Assert.Null(co.sPort);
            }
        }
    }
}
