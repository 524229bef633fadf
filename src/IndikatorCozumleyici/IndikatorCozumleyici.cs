/*
 * Drives a serial port for request and reply exchanges. ComObject opens a port, appends each
 * incoming chunk to a shared text buffer, and lets a caller block in a message-pumping loop until
 * an expected string appears a set number of times, a timeout fires, or the wait is cancelled. Two
 * repeating timers back each wait, one for the first reply bytes and one for gaps between chunks.
 * Whichever thread ends a wait sets a shared exit flag, and timeouts and cancels also set an error
 * code read afterwards through HataKodu. Cozumleyici pairs one ComObject with a protocol object
 * subscribed to its DataReceived.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Timers;

namespace IndikatorCozumleyici
{
    /// <summary>
    /// Owns one SerialPort and its two wait timers. The finalizer's Dispose(false) leaves the port
    /// alone, so only an explicit Dispose closes it.
    /// </summary>
    public class ComObject : IDisposable
    {
        /// <summary>
        /// Public so callers can reach the port directly; it is null after Dispose.
        /// </summary>
        public System.IO.Ports.SerialPort sPort;
        /// <summary>
        /// Data timeout timer: once chunks are arriving, it ends the wait when the next chunk is
        /// late, because every chunk restarts it.
        /// </summary>
        private System.Timers.Timer vtmr = new System.Timers.Timer();
        /// <summary>
        /// Start timeout timer: ends the wait when nothing at all arrives after the wait begins.
        /// </summary>
        private System.Timers.Timer btmr = new System.Timers.Timer();

        /// <summary>
        /// Text received since the last reset. It is appended to on the serial thread and cleared
        /// by ResetObject and SendData, so during a wait it holds every chunk of the current reply.
        /// </summary>
        private string sdata = string.Empty;
        /// <summary>
        /// Marker searched for in sdata; when it is empty, onDataReceived does not look for a match
        /// at all.
        /// </summary>
        private string beklenenveri = string.Empty;

        /// <summary>
        /// Timeout lengths in tenths of a second, 0 meaning none.
        /// </summary>
        private int vZamanAsim = 1;
        private int bZamanAsim = 1;
        /// <summary>
        /// Index of the last match, -1 before any; ChkRaise_PoolDataReceivedEvent resets it on each
        /// call, so the assignments elsewhere only give a starting value.
        /// </summary>
        private int sonBulunanYer = 0;

        private bool IlkVeriGeldi;
        /// <summary>
        /// Polled by the wait loops. It is set on the serial thread on a match, on timer threads on
        /// a timeout, or by BeklemeIptal, and cleared only by ResetObject.
        /// </summary>
        private bool ExitLoop;

        private int hataKodu;
        /// <summary>
        /// How many occurrences of beklenenveri end a wait; 0 means the first occurrence does.
        /// </summary>
        private int BeklenenTekrarSayisi;
        private int tekrar;

        internal delegate void PoolDataReceivedDelegate(object sender, EventArgs e);
        internal delegate void SerialErrorDelegate(object sender, EventArgs e);
        internal delegate void PoolTimeOutDelegate(object sender, EventArgs e);
        public delegate void DataReceivedDelegate(object sender, EventArgs e);
        internal delegate void PoolStartTimeOutDelegate(object sender, EventArgs e);

        /// <summary>
        /// When true, the matching timer keeps running but its ticks are ignored; a match sets
        /// vZamanAsimiIptal and each chunk sets bZamanAsimiIptal.
        /// </summary>
        private bool vZamanAsimiIptal;
        private bool bZamanAsimiIptal;

        private PoolDataReceivedDelegate poolDataReceived;
        /// <summary>
        /// Each event's add and remove lock on the instance, so subscriptions made from different
        /// threads do not overwrite each other.
        /// </summary>
        internal event PoolDataReceivedDelegate PoolDataReceived
        {
            add
            {
                lock (this)
                {
                    poolDataReceived += value;
                }
            }
            remove
            {
                lock (this)
                {
                    poolDataReceived -= value;
                }
            }
        }
        private SerialErrorDelegate serialError;
        /// <summary>
        /// Raised only by onErrorReceived, which only the constructor taking a port name attaches.
        /// </summary>
        internal event SerialErrorDelegate SerialErrorOccoured
        {
            add
            {
                lock (this)
                {
                    serialError += value;
                }
            }
            remove
            {
                lock (this)
                {
                    serialError -= value;
                }
            }
        }
        private PoolTimeOutDelegate poolTimeOut;
        /// <summary>
        /// Raised on a timer thread when the data timeout ends a wait.
        /// </summary>
        internal event PoolTimeOutDelegate PoolTimeOut
        {
            add
            {
                lock (this)
                {
                    poolTimeOut += value;
                }
            }
            remove
            {
                lock (this)
                {
                    poolTimeOut -= value;
                }
            }
        }
        private DataReceivedDelegate dataReceived;
        public event DataReceivedDelegate DataReceived
        {
            add
            {
                lock (this)
                {
                    dataReceived += value;
                }
            }
            remove
            {
                lock (this)
                {
                    dataReceived -= value;
                }
            }
        }
        private PoolStartTimeOutDelegate startTimeOut;
        /// <summary>
        /// Raised on a timer thread when the start timeout ends a wait while IlkVeriGeldi is false.
        /// </summary>
        internal event PoolStartTimeOutDelegate StartTimeOut
        {
            add
            {
                lock (this)
                {
                    startTimeOut += value;
                }
            }
            remove
            {
                lock (this)
                {
                    startTimeOut -= value;
                }
            }
        }
        private ElapsedEventHandler btimerEventHandler;
        private ElapsedEventHandler vtimerEventHandler;
        /// <summary>
        /// Serializes ChkRaise_PoolDataReceivedEvent between the serial thread and the thread
        /// running a wait.
        /// </summary>
        object lockobject = new object();

        #region Constructors
        /// <summary>
        /// Opens the named port with the given parameters; any exception from Open, such as for a
        /// busy or absent port, escapes to the caller.
        /// </summary>
        public ComObject(string Portname, ComPortParams Parametreler)
        {
            Baslangic();
            this.sPort.PortName = Portname;
            GetConnParameters(Parametreler);
            sPort.Open();
            // Reads and discards whatever is already waiting at the port, so it cannot be taken as
            // part of the first reply.
            sPort.ReadExisting();
            sPort.DataReceived += new SerialDataReceivedEventHandler(onDataReceived);
            // Only objects made by this constructor report line errors through
            // SerialErrorOccoured.
            sPort.ErrorReceived += new SerialErrorReceivedEventHandler(onErrorReceived);
        }
        /// <summary>
        /// Tries each port name the system reports, in order, and keeps the first one that opens
        /// with the given parameters.
        /// </summary>
        public ComObject(ComPortParams Parametreler)
        {
            Baslangic();
            // Bütün portları denıyor
            foreach (string port in System.IO.Ports.SerialPort.GetPortNames())
            {
                sPort.PortName = port;
                try
                {
                    GetConnParameters(Parametreler);
                    sPort.Open();
                    sPort.ReadExisting();
                    sPort.DataReceived += new SerialDataReceivedEventHandler(onDataReceived);
                }
                catch (System.UnauthorizedAccessException)
                {
                    // Open refuses a port held by another process this way; the port never opened,
                    // so there is nothing to close.
                    continue;
                }
                catch
                {
                    // Open may have succeeded before the failure, so the port is closed before the
                    // next name is tried.
                    sPort.Close();
                    continue;
                }
                break;
            }
            // Reached with a closed port when no name opened or the system lists none; the object
            // still exists, and PortName then returns the text set here.
            if (!sPort.IsOpen)
            {
                sPort.PortName = "Boş port yok";
                Genel.TEMGenel.ShowErrorMessage("Boş seri port bulunamadı.\nLütfen seri portunuzu kullanan programları kapadıktan sonra tekrar deneyin", "HATA");
            }
        }
        /// <summary>
        /// Shared setup for both constructors; it must run first because it creates sPort and hooks
        /// the tick handlers to the timers.
        /// </summary>
        private void Baslangic()
        {
            try
            {
                btimerEventHandler += new ElapsedEventHandler(btimertick);
                vtimerEventHandler += new ElapsedEventHandler(vtimertick);
                sPort = new SerialPort();
                // Received text is decoded with the encoding named by TEMGenel.Encodings.IBM857,
                // the same one the string SendData overloads encode with.
                sPort.Encoding = System.Text.Encoding.GetEncoding(Genel.TEMGenel.Encodings.IBM857);
                IlkVeriGeldi = false;
                btmr.Elapsed += btimerEventHandler;
                vtmr.Elapsed += vtimerEventHandler;
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With Disposing false, as from the finalizer, nothing is released. Otherwise handlers are
        /// dropped and timers disposed, with any error there swallowed, and the finally block
        /// closes and disposes the port regardless.
        /// </summary>
        public void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                try
                {
                    this.poolDataReceived = null;
                    this.serialError = null;
                    this.poolTimeOut = null;
                    this.dataReceived = null;
                    this.startTimeOut = null;
                    this.btimerEventHandler = null;
                    this.vtimerEventHandler = null;
                    this.vtmr.Dispose();
                    this.btmr.Dispose();
                }
                catch
                {
                }
                finally
                {
                    this.sPort.Close();
                    this.sPort.Dispose();
                    this.sPort = null;
                }
            }
        }
        ~ComObject()
        {
            Dispose(false);
        }
        #endregion
        #region Olaylar
        /// <summary>
        /// Runs on the port's event thread for each chunk. Restarting the timers first makes the
        /// data timeout measure the gap since this chunk and unmutes it.
        /// </summary>
        private void onDataReceived(object sender, EventArgs e)
        {
            try
            {
                ResetTimer(false);
                // Must come after ResetTimer, which clears it; from here on the start timeout
                // cannot end this wait.
                bZamanAsimiIptal = true;
                sdata += sPort.ReadExisting();
                // Without an expected marker, a chunk never ends the wait here.
                if (!string.IsNullOrEmpty(beklenenveri))
                    ChkRaise_PoolDataReceivedEvent();
                // Fires for every non-empty buffer, with or without a pending wait, and
                // subscribers read the whole accumulated sData, not just the new chunk.
                if (dataReceived != null && sdata != string.Empty)
                    Genel.TEMGenel.OlayCalistir(dataReceived, this, new EventArgs());
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Rescans the whole buffer from index 0 on every call, so a marker split across two chunks
        /// is found once the second arrives. Searching from one past the last match lets matches
        /// overlap: the marker "AA" in "AAA" is found at 0 and 1, counting two. With sdata "OK.OK."
        /// and BeklenenTekrarSayisi 2, matches at 0 and 3 reach the count and end the wait.
        /// </summary>
        private void ChkRaise_PoolDataReceivedEvent()
        {
            lock (lockobject)
            {
                try
                {
                    // Covers the calls made right after ResetObject, before anything has arrived.
                    if (string.IsNullOrEmpty(sdata))
                        return;
                    sonBulunanYer = -1;
                    tekrar = 0;
                    //istenen tekrar sayısına bakılıyor.
                    while (sdata.Length != sonBulunanYer + 1)
                    {
                        sonBulunanYer = sdata.IndexOf(beklenenveri, sonBulunanYer + 1);
                        if (sonBulunanYer == -1)
                            break;
                        tekrar++;
                        if (tekrar == this.BeklenenTekrarSayisi || this.BeklenenTekrarSayisi == 0)
                        {
                            ExitLoop = true;
                            // Mutes the data timeout so its next tick cannot turn this success
                            // into a timeout.
                            vZamanAsimiIptal = true;
                            if (poolDataReceived != null)
                                Genel.TEMGenel.OlayCalistir(poolDataReceived, this, new EventArgs());
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // On the serial thread this lands in onDataReceived's catch; on the waiting
                    // thread it reaches SendData's catch or the VeriBekle caller.
                    throw new System.Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// Stores the SerialError value as the error code only when someone is subscribed; it does
        /// not end a pending wait.
        /// </summary>
        private void onErrorReceived(object sender, EventArgs e)
        {
            if (serialError != null)
            {
                hataKodu = (int)((SerialErrorReceivedEventArgs)e).EventType;
                Genel.TEMGenel.OlayCalistir(serialError, this, new EventArgs());
            }
        }
        #endregion

        private void GetConnParameters(ComPortParams Parametreler)
        {
            sPort.BaudRate = Parametreler.Baudrate;
            sPort.DataBits = Parametreler.Databits;
            sPort.StopBits = Parametreler.Stopbits;
            sPort.Handshake = Parametreler.Handshake;
            sPort.Parity = Parametreler.Parity;
        }
        #region Özellikler
        /// <summary>
        /// Empty after Dispose, when sPort is null.
        /// </summary>
        internal string PortName
        {
            get
            {
                if (sPort != null)
                    return sPort.PortName;
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Exposes the live buffer; assigning it changes what the next search sees and what later
        /// chunks are appended to.
        /// </summary>
        public string sData
        {
            get
            {
                return sdata;
            }
            set
            {
                sdata = value;
            }
        }
        #endregion
        #region Veri Bekle
        /// <summary>
        /// Waits with no expected marker, so only a timeout or BeklemeIptal ends it: with
        /// vZamanAsimi 5, the reply ends after 500 ms of silence between chunks, leaving it all in
        /// sData and HataKodu at VZamanAsimi.
        /// </summary>
        public void VeriBekle(int vZamanAsimi, int bZamanAsimi)
        {
            beklenenveri = "";
            vZamanAsim = vZamanAsimi;
            bZamanAsim = bZamanAsimi;
            BeklenenTekrarSayisi = 0;
            sonBulunanYer = -1;
            tekrar = 0;
            ResetObject();
            // Blocks the caller but pumps window messages, so UI handlers can run during the wait
            // and end it through BeklemeIptal.
            while (!ExitLoop)
                Application.DoEvents();
        }
        public void VeriBekle(int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            this.VeriBekle(vZamanAsimi, bZamanAsimi, BeklenenVeri, 0);
        }
        /// <summary>
        /// TekrarSayisi 0 ends the wait on the first occurrence of BeklenenVeri.
        /// </summary>
        public void VeriBekle(int vZamanAsimi, int bZamanAsimi, string BeklenenVeri, int TekrarSayisi)
        {
            vZamanAsim = vZamanAsimi;
            bZamanAsim = bZamanAsimi;
            beklenenveri = BeklenenVeri;
            sonBulunanYer = -1;
            tekrar = 0;
            BeklenenTekrarSayisi = TekrarSayisi;
            ResetObject();
            ChkRaise_PoolDataReceivedEvent();
            while (!ExitLoop)
                Application.DoEvents();
        }
        /// <summary>
        /// Prepares a new wait: bytes already waiting at the port are read and discarded so an
        /// earlier reply cannot match, the flags and error code are cleared, and both timers
        /// restart.
        /// </summary>
        private void ResetObject()
        {
            sdata = sPort.ReadExisting();
            sdata = string.Empty;
            ExitLoop = false;
            IlkVeriGeldi = false;
            this.hataKodu = 0;
            vZamanAsimiIptal = false;
            bZamanAsimiIptal = false;
            ResetTimer(true);
        }
        /// <summary>
        /// Timeouts are in tenths of a second: 30 gives an Interval of 3000 ms. With IlkCagirma
        /// true, the data timeout is muted until the first chunk arrives, and only the start
        /// timeout can fire. A timeout of 0 means none: its Interval is left as it is, since
        /// System.Timers.Timer refuses 0, and the tick handlers ignore that timer.
        /// </summary>
        private void ResetTimer(bool IlkCagirma)
        {
            btmr.Stop();
            if (bZamanAsim != 0)
                btmr.Interval = (bZamanAsim * 100);
            btmr.Start();
            bZamanAsimiIptal = false;

            vtmr.Stop();
            if (vZamanAsim != 0)
                vtmr.Interval = (vZamanAsim * 100);

            vtmr.Start();
            vZamanAsimiIptal = IlkCagirma;
        }
        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread and repeats it until the timer
        /// is restarted, or stopped when a wait ends by a timeout or a cancel.
        /// </summary>
        private void vtimertick(object sender, EventArgs e)
        {
            if (vZamanAsim != 0 && !vZamanAsimiIptal)
            {
                // The wait is over, so neither timer may tick again until the next one.
                vtmr.Stop();
                btmr.Stop();
                if (poolTimeOut != null)
                    poolTimeOut(this, new EventArgs());
                // Set only after PoolTimeOut handlers return, so they still see the previous code
                // and the wait loop keeps running until they finish.
                hataKodu = (int)HataKodlari.VZamanAsimi;
                ExitLoop = true;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread like vtimertick; it ends only a wait in which no chunk has
        /// arrived, since onDataReceived mutes it. With bZamanAsim 30 and no reply for 3 s,
        /// HataKodu becomes BZamanAsimi.
        /// </summary>
        private void btimertick(object sender, EventArgs e)
        {
            if (bZamanAsim != 0 && !bZamanAsimiIptal)
            {
                vtmr.Stop();
                btmr.Stop();
                hataKodu = (int)HataKodlari.BZamanAsimi;
                // Unlike vtimertick, the code and exit flag are set before the event, so the wait
                // loop may return while StartTimeOut handlers are still running.
                ExitLoop = true;
                // Hiç ilk veri gelmediği durumlarda bu olay çalıştırılıyor.
                if (startTimeOut != null)
                    if (!IlkVeriGeldi)
                        startTimeOut(this, new EventArgs());
            }
        }
        //proceslerden çıkmak için
        internal void BeklemeIptal()
        {
            // Stopping both timers keeps a later tick from replacing the cancel code with a
            // timeout code.
            vtmr.Stop();
            btmr.Stop();
            ExitLoop = true;
            hataKodu = (int)HataKodlari.KullaniciIptalEtti;
        }
        #endregion
        #region Veri Gönder

        /// <summary>
        /// Writes without waiting or touching the timers; only the buffer is cleared, so the reply
        /// arrives through DataReceived.
        /// </summary>
        public void SendData(string Data)
        {
            try
            {
                this.sData = string.Empty;
                byte[] b = Encoding.GetEncoding(Genel.TEMGenel.Encodings.IBM857).GetBytes(Data);
                for (int i = 0; i < b.Length; i++)
                {
                    // Every byte 237 produced by the encoding is sent as 255 instead.
                    if (b[i] == 237)
                        b[i] = 255;
                }

                sPort.Write(b, 0, b.Length);
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Sends, then blocks until the first occurrence of BeklenenVeri, a timeout or a cancel; an
        /// exception on this thread goes to ExceptionHandler and ends the wait early.
        /// </summary>
        public void SendData(string Data, Int32 vZamanAsimi, Int32 bZamanAsimi, string BeklenenVeri)
        {
            try
            {
                this.sData = string.Empty;
                byte[] b = Encoding.GetEncoding(Genel.TEMGenel.Encodings.IBM857).GetBytes(Data);
                for (int i = 0; i < b.Length; i++)
                {
                    if (b[i] == 237)
                        b[i] = 255;
                }

                vZamanAsim = vZamanAsimi;
                bZamanAsim = bZamanAsimi;
                beklenenveri = BeklenenVeri;
                BeklenenTekrarSayisi = 0;
                sonBulunanYer = -1;
                // The reset precedes the write, since resetting afterwards could clear a fast
                // reply from the buffer and restart the timers too late.
                ResetObject();
                sPort.Write(b, 0, b.Length);
                // Catches a reply that the serial thread already buffered before the loop starts.
                ChkRaise_PoolDataReceivedEvent();

                while (!ExitLoop)
                    Application.DoEvents();
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Works like the string overload above but sends Data as given, with no encoding or byte
        /// substitution.
        /// </summary>
        public void SendData(byte[] Data, Int32 vZamanAsimi, Int32 bZamanAsimi, string BeklenenVeri)
        {
            try
            {
                this.sData = string.Empty;
                vZamanAsim = vZamanAsimi;
                bZamanAsim = bZamanAsimi;
                beklenenveri = BeklenenVeri;
                BeklenenTekrarSayisi = 0;
                sonBulunanYer = -1;
                ResetObject();
                sPort.Write(Data, 0, Data.Length);
                ChkRaise_PoolDataReceivedEvent();

                while (!ExitLoop)
                    Application.DoEvents();
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        public void SendData(byte[] Data)
        {
            try
            {
                this.sData = string.Empty;
                sPort.Write(Data, 0, Data.Length);
            }
            catch (System.Exception ex)
            {
                Genel.TEMGenel.ExceptionHandler(ex);
            }
        }
        #endregion
        internal string BeklenenVeri
        {
            get
            {
                return beklenenveri;
            }
        }
        /// <summary>
        /// After a wait: 0 when a match ended it, VZamanAsimi or BZamanAsimi after a timeout,
        /// KullaniciIptalEtti after a cancel; a serial error overwrites it with the SerialError
        /// value without ending the wait.
        /// </summary>
        public int HataKodu
        {
            get
            {
                return this.hataKodu;
            }
        }
        /// <summary>
        /// The first five values equal those of System.IO.Ports.SerialError, so the cast in
        /// onErrorReceived needs no mapping; the other three come from the timer ticks and
        /// BeklemeIptal.
        /// </summary>
        public enum HataKodlari
        {
            RXOver = 0x01,
            Overrun = 0x02,
            RXParity = 0x04,
            Frame = 0x08,
            TXFull = 0x0100,

            VZamanAsimi = 0x0A,
            BZamanAsimi = 0x0F,
            KullaniciIptalEtti = 0x38
        }
        /// <summary>
        /// Turns a HataKodu value into user text; the serial error codes share one message with the
        /// number inserted, so 4 yields text containing "(4)", and any other value, including 0
        /// after a match, yields the unknown-error text.
        /// </summary>
        public static string HataGoster(int ComHata)
        {
            switch ((HataKodlari)ComHata)
            {
                case HataKodlari.BZamanAsimi:
                    return ("Başlangıç verisi gelmedi.\nLütfen PC/İndikatör bağlantınızı ve program haberleşme ayarını kontrol edin.");
                case HataKodlari.VZamanAsimi:
                    return ("Veri alma sırasında zaman aşımı oluştu.\nLütfen PC/İndikatör bağlantınızı kontrol edin ve\ndoğru indikatör/yazıcı seçimi yaptığınıza emin olun.");
                default:
                    if ((HataKodlari)ComHata == HataKodlari.KullaniciIptalEtti)
                        return ("İşlem iptal edildi.");
                    if (((HataKodlari)ComHata == HataKodlari.RXOver)
                        || ((HataKodlari)ComHata == HataKodlari.Overrun) ||
                        ((HataKodlari)ComHata == HataKodlari.RXParity) ||
                        ((HataKodlari)ComHata == HataKodlari.Frame) ||
                        ((HataKodlari)ComHata == HataKodlari.TXFull))
                        return ("Haberleşme hatası (" + ComHata + ") oluştu.\nLütfen PC/İndikatör bağlantınızı kontrol edin.");
                    else
                        return ("Hata bilinmiyor.");
            }
        }
    }
    /// <summary>
    /// Ties one ComObject to one cProtokol: each DataReceived of the port is handled by the
    /// protocol's onSeriVeriGeldi.
    /// </summary>
    public class Cozumleyici : IDisposable
    {
        ComPortParams param = new ComPortParams();
        string pdosya = "protokol.xml";
        public cProtokol Protokol;
        public ComObject co;

        /// <summary>
        /// Uses default ComPortParams and the file "protokol.xml", and takes the first free port
        /// found by scanning.
        /// </summary>
        public Cozumleyici()
        {
            co = new ComObject(param);
            Protokol = new cProtokol(pdosya);
            co.DataReceived += new ComObject.DataReceivedDelegate(Protokol.onSeriVeriGeldi);
        }
        /// <summary>
        /// Opens the named port with default parameters; an exception from Open escapes this
        /// constructor.
        /// </summary>
        public Cozumleyici(string SeriPortAdi, string ProtokolDosyasi)
        {
            ComPortParams param = new ComPortParams();
            co = new ComObject(SeriPortAdi, param);
            pdosya = ProtokolDosyasi;
            Protokol = new cProtokol(ProtokolDosyasi);
            co.DataReceived += new ComObject.DataReceivedDelegate(Protokol.onSeriVeriGeldi);
        }
        public Cozumleyici(string SeriPortAdi, string ProtokolDosyasi, Int32 Hiz)
        {
            ComPortParams param = new ComPortParams();
            // Only the baud rate differs from the defaults.
            param.Baudrate = Hiz;
            co = new ComObject(SeriPortAdi, param);
            pdosya = ProtokolDosyasi;
            Protokol = new cProtokol(ProtokolDosyasi);
            co.DataReceived += new ComObject.DataReceivedDelegate(Protokol.onSeriVeriGeldi);
        }

        public string ProtokolDosyasi
        {
            get
            {
                return pdosya;
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposes the protocol before the port; if either throws, both references are dropped and
        /// the message is shown rather than rethrown.
        /// </summary>
        public void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                try
                {
                    this.Protokol.Dispose();
                    this.co.Dispose();
                }
                catch (Exception ex)
                {
                    this.Protokol = null;
                    this.co = null;
                    Genel.TEMGenel.ShowErrorMessage(ex.Message, "HATA");
                }
            }
        }
        #endregion
    }
}
