using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// The serial tests share /dev/ttyUSB0 and Windows Forms' message loop, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IndikatorCozumleyici.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair: the library opens Port, the test plays the indicator on Cihaz.
    /// </summary>
    internal sealed class SanalKablo : IDisposable
    {
        private readonly Process socat;
        private readonly string klasor;
        internal readonly string Port;
        internal readonly FileStream Cihaz;

        internal SanalKablo(string port = null)
        {
            klasor = Path.Combine(Path.GetTempPath(), "kablo" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(klasor);
            Port = port ?? Path.Combine(klasor, "port");
            string cihaz = Path.Combine(klasor, "cihaz");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + cihaz) { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(cihaz)); i++)
            {
                Thread.Sleep(50);
            }
            Cihaz = new FileStream(cihaz, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
        }

        internal void Yaz(string metin, int gecikme = 0)
        {
            Thread.Sleep(gecikme);
            byte[] baytlar = Encoding.GetEncoding("IBM857").GetBytes(metin);
            Cihaz.Write(baytlar, 0, baytlar.Length);
            Cihaz.Flush();
        }

        internal byte[] Oku(int sayi)
        {
            byte[] baytlar = new byte[sayi];
            for (int okunan = 0; okunan < sayi; )
            {
                okunan += Cihaz.Read(baytlar, okunan, sayi - okunan);
            }
            return baytlar;
        }

        public void Dispose()
        {
            // Kill sends SIGKILL, so socat cannot remove its links: the port link goes here.
            socat.Kill();
            socat.WaitForExit();
            File.Delete(Port);
            Cihaz.Dispose();
            Directory.Delete(klasor, true);
        }
    }
}
