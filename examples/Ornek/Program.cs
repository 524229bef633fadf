/*
 * Runs a console listener: it builds a Cozumleyici on the port named by the first argument and a
 * protocol file, prints each decoded group and each error as the library's events arrive, and
 * keeps the port open until a line is read from the console, after which the using block disposes
 * it.
 */
using System;
using System.IO;
using IndikatorCozumleyici;

namespace Ornek
{
    /// <summary>
    /// Kullanım: Ornek.exe PORT [PROTOKOL_DOSYASI]. Çözülen her grubu ve her hatayı yazar; Enter ile
    /// (ya da girdi bitince) çıkar.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Kullanım: Ornek.exe PORT [PROTOKOL_DOSYASI]");
                return;
            }
            // Without a second argument, the protocol file is protokol.xml beside the executable,
            // not in the current directory.
            string dosya = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "protokol.xml");
            using (Cozumleyici cozumleyici = new Cozumleyici(args[0], dosya))
            {
                cozumleyici.Protokol.onPaketGrupGeldi += GrupYaz;
                // The error handler prints the sender, not the event arguments.
                cozumleyici.Protokol.onHataOldu += (sender, e) => Console.WriteLine("Hata: " + sender);
                Console.WriteLine(args[0] + " dinleniyor; çıkmak için Enter.");
                Console.ReadLine();
            }
        }

        private static void GrupYaz(object sender, EventArgs e)
        {
            // The group arrives as the event sender, so it is cast here; e is not used.
            cProtokol.PaketGrup grup = (cProtokol.PaketGrup)sender;
            Console.WriteLine(grup.Ad + " (indikatör " + grup.IndikatorNo + ")");
            foreach (cProtokol.Paket paket in grup)
            {
                foreach (cProtokol.PaketDegisken degisken in paket.Degiskenler)
                {
                    Console.WriteLine("  " + degisken.Tip + ": " + degisken.SimdikiDeger);
                }
            }
        }
    }
}
