using System.IO.Ports;

namespace IndikatorCozumleyici
{
    /// <summary>
    /// Com portu parametreleri
    /// </summary>
    public class ComPortParams
    {
        #region Değişkenler
        /// <summary>
        /// donanımsal handshake xoff/xon
        /// </summary>
       internal Handshake Handshake;
       /// <summary>
        /// parity bit
       /// </summary>
        internal Parity Parity;
        /// <summary>
        /// durma biti
        /// </summary>
        internal StopBits Stopbits;
        /// <summary>
        /// baudrate.default: 9600.
        /// </summary>
        internal int Baudrate;
        /// <summary>
        /// 1 byte'da bulunacak olan bit sayısı. default : 8
        /// </summary>
        internal int Databits;
        #endregion
       /// <summary>
       /// Default Com portu parametreleri:
       /// Handshake=None;
       /// Parity = None;
       /// StopBits = One;
       /// BaudRate = 9600;
       /// DataBits = 8;
       ///  Flow Control ayarı kullanılmaz,
       ///  Parity biti kullanılmaz
       ///  1 Stop biti kullanılır
       /// 9600 bit/saniye veri gönderim hızı
       /// 1 byte 8 bit ile  gönderilir.
       /// </summary>
        public ComPortParams()
        {
            // Defaults are 9600 baud, 8 data bits, no parity, one stop bit and no flow control.
            // The device on the other end must use the same settings.
            Handshake = Handshake.None;
            Parity = Parity.None;
            Stopbits = StopBits.One;
            Baudrate = 9600;
            Databits = 8;
        }

        /// <summary>
        /// Com Portu parametreleri. 
        /// </summary>
        /// <param name="handshake">donanımsal handshake xoff/xon</param>
        /// <param name="parity">parity bit</param>
        /// <param name="stopbits">durma biti</param>
        /// <param name="baudrate">baudrate</param>
        /// <param name="databits">1 byte'da bulunacak olan bit sayısı</param>
        public ComPortParams(Handshake handshake,Parity parity,StopBits stopbits,int baudrate,int databits)
        {
            // Values are stored as given, without range checks. SerialPort rejects an invalid baud
            // rate or data bit count only when the value is assigned to it.
            this.Handshake = handshake;
            this.Parity = parity;
            this.Stopbits = stopbits;
            this.Baudrate = baudrate;
            this.Databits = databits;
        }
    }
}
