// Stand-in for System.IO.Ports.SerialPort, compiled only where the OS is not Windows.
// This machine has no serial port, and Mono's SerialPort can neither open a pseudo-terminal nor
// raise DataReceived. This class opens the PortName path (one end of a socat pty pair, which
// behaves like a null-modem cable) as a plain file, reads it on a background thread and raises
// DataReceived there, as the real port does. Only the members that ComObject calls are here; the
// Handshake, Parity, StopBits and event-handler types stay Mono's.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public class SerialPort : IDisposable
    {
        #region Değişkenler
        private FileStream akis;
        private List<byte> gelenler = new List<byte>();
        #endregion

        public string PortName { get; set; }
        public Encoding Encoding { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }
        public Parity Parity { get; set; }

        /// <summary>
        /// Raised on the reading thread. The event arguments are null: their constructor is not
        /// public, and ComObject does not read them.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived;
        /// <summary>
        /// A pseudo-terminal reports no line errors, so this is never raised.
        /// </summary>
        public event SerialErrorReceivedEventHandler ErrorReceived;

        public SerialPort()
        {
            PortName = "/dev/ttyUSB0";
            Encoding = Encoding.ASCII;
            BaudRate = 9600;
            DataBits = 8;
            StopBits = StopBits.One;
        }

        /// <summary>
        /// On Linux a USB serial adapter shows up as /dev/ttyUSB0, /dev/ttyUSB1 and so on.
        /// </summary>
        public static string[] GetPortNames()
        {
            string[] portlar = Directory.GetFiles("/dev", "ttyUSB*");
            Array.Sort(portlar);
            return portlar;
        }

        public bool IsOpen
        {
            get
            {
                return akis != null;
            }
        }

        public void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("Port zaten açık.");
            }
            akis = new FileStream(PortName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Thread okuyucu = new Thread(Oku);
            okuyucu.IsBackground = true;
            okuyucu.Start(akis);
        }

        private void Oku(object acik)
        {
            FileStream okunan = (FileStream)acik;
            byte[] tampon = new byte[4096];
            try
            {
                int sayi;
                while ((sayi = okunan.Read(tampon, 0, tampon.Length)) > 0 && okunan == akis)
                {
                    lock (gelenler)
                    {
                        for (int i = 0; i < sayi; i++)
                        {
                            gelenler.Add(tampon[i]);
                        }
                    }
                    SerialDataReceivedEventHandler olay = DataReceived;
                    if (olay != null)
                    {
                        olay(this, null);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Returns what has arrived since the last call, decoded with Encoding.
        /// </summary>
        public string ReadExisting()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("Port kapalı.");
            }
            lock (gelenler)
            {
                string sonuc = Encoding.GetString(gelenler.ToArray());
                gelenler.Clear();
                return sonuc;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("Port kapalı.");
            }
            akis.Write(buffer, offset, count);
            akis.Flush();
        }

        public void Close()
        {
            if (akis != null)
            {
                akis.Dispose();
                akis = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
