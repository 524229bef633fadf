/*
 * Shared helpers for a Windows Forms application: message boxes and a central exception-to-dialog
 * path, MDI child lookup, process launch, cross-thread event raising, byte and checksum
 * arithmetic, registry access, resource lookup, ISO-8859-9 text conversion with a run-length byte
 * encoder, validated value structs for PLU, customer and fixed-line records, serial reply strings
 * and a small file wrapper. Many failure paths go through ExceptionHandler or ShowErrorMessage, so
 * errors appear as modal dialogs and the failing method returns a fallback such as false, -1,
 * null, 0 or an empty string. The dialog titles and the structs' validation messages come from
 * TEMResource, which reads the executing assembly's Properties.Resources. Encodings.iso_8859_9 is
 * shared by the encode and decode helpers and by Dosya's writer and reader.
 * TEMRegistery.UYG_ANAHTAR must be given a value before its app-key methods are used.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.IO;
using System.Text;

namespace Genel
{
    /// <summary>
    /// TEM içinde ortak olarak kullanılan yapı ve metotları barındıran static sınıftır.
    /// </summary>
    static class TEMGenel
    {
        #region İşlev
        /// <summary>
        /// Standart exception yakalama fonksiyonu. Exception static olarak açılmamalıdır.
        /// </summary>
        /// <param name="ex">Excepiton</param>
        /// <param name="OzelMesaj">Kullanıcı tanımlı hata mesajı</param>
        internal static void ExceptionHandler(System.Exception ex, params string[] OzelMesaj)
        {
            // The title starts empty so the fallback below can tell whether any known exception
            // type matched.
            string _Title = string.Empty;

            // The is checks also match derived types, so for example an ArgumentNullException gets
            // the argument-error title and a FileNotFoundException gets the I/O title.
            if (ex is System.Security.SecurityException)
            {
                _Title = TEMResource.MetinAl("HATA_GUVELIKHATASI");
            }
            if (ex is System.IO.IOException)
            {
                _Title = TEMResource.MetinAl("HATA_GIRISCIKIS");
            }
            if (ex is System.ArgumentException)
            {
                _Title = TEMResource.MetinAl("HATA_ARGUMANHATASI");
            }
            if (ex is System.Runtime.Serialization.SerializationException)
            {
                _Title = TEMResource.MetinAl("HATA_AKISHATASI");
            }
            // Covers two cases: an exception type with no entry above, and a resource lookup that
            // returned null or empty text.
            if (string.IsNullOrEmpty(_Title))
            {
                _Title = "HATA";
            }
            // Only the first custom message is used, and any further strings passed through params
            // are ignored. With a custom message the stack trace is left out, e.g. ("X") shows
            // "X\n [HATA] \n" followed by the exception's message.
            if (OzelMesaj.Length > 0)
            {
                ShowErrorMessage(OzelMesaj[0] + "\n [HATA] \n" + ex.Message, _Title);
            }
            else
            {
                // Without a custom message the dialog shows the stack trace first, then a CRLF,
                // then the exception's own message.
                ShowErrorMessage(ex.StackTrace + "\r\n" + ex.Message, _Title);
            }
        }

        internal static void ShowErrorMessage(string Message, string Title)
        {
            // The box is modal and blocks the calling thread until the user presses OK.
            MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static void ShowErrorMessage(string Message, string Title, string Prosedur)
        {
            // Prefixes the message with the procedure name and "(): ", e.g. ("bad data", "HATA",
            // "ISO8859Encode") shows "ISO8859Encode(): bad data".
            MessageBox.Show(Prosedur + "(): " + Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static void ShowNotifyMessage(string Message, string Title)
        {
            MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        internal static DialogResult ShowNotifyMessage(string Message, string Title, MessageBoxButtons Dugmeler)
        {
            // Returns whichever of the supplied buttons the user pressed, so the caller can branch
            // on it.
            DialogResult dr = MessageBox.Show(Message, Title, Dugmeler, MessageBoxIcon.Information);
            return dr;
        }

        internal static DialogResult ShowQuestionMessage(string Message, string Title)
        {
            // Only Yes and No are offered, so callers compare the result with DialogResult.Yes or
            // DialogResult.No.
            return MessageBox.Show(Message, Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        internal static void MKutusunaOdakla(TextBox txt)
        {
            // Only selects the box's whole text and does not move focus to it, so a caller that
            // wants both must call Focus itself.
            txt.SelectAll();

        }

        /// <summary>
        /// Bir formun şu anda açık olup olmadığını döndürür.
        /// </summary>
        /// <param name="CocukForm">Cocuk form türü</param>
        /// <returns>Bool</returns>
        internal static bool CocukFormAcikMi(Form anaForm, string CocukForm)
        {
            // Matches each MDI child's Name property with case-sensitive string equality, not its
            // type. A form with no MDI children yields false.
            foreach (Form subForm in anaForm.MdiChildren)
            {
                if (subForm.Name == CocukForm)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Genel bir uygulamayı aç
        /// </summary>
        /// <param name="UygulamaYolu">Uygulama Yolu</param>
        /// <returns>bool</returns>
        internal static bool UygulamaAc(string UygulamaYolu)
        {
            // The Process object is created outside the try so that the finally block can dispose
            // it and the catch block can read the file name back from StartInfo.
            Process process = new Process();
            try
            {

                process.StartInfo.FileName = UygulamaYolu;
                process.Start();

                // True only means that Start returned without throwing. Nothing waits for the
                // started program or checks its exit code.
                return true;
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Native error code 2 gets a custom message that names the path and asks the user
                // to install the program. Any other Win32 failure goes through ExceptionHandler
                // with its stack trace. Exceptions of other types are not caught here and reach
                // the caller.
                if (ex.NativeErrorCode == 0x2)
                {
                    ExceptionHandler(ex, "Sistem " + process.StartInfo.FileName + " dosyasını bulamıyor." + "\n" + "Lüten gerekli uygulamayı bilgisayarınıza yükleyip tekrar deneyin.");
                }
                else
                {
                    ExceptionHandler(ex);
                }
                return false;
            }
            finally
            {
                // Releases only this object's handle; the started program goes on running.
                process.Dispose();
            }
        }

        /// <summary>
        /// verilen adresteki olaya delegate olarak atanmış fonksiyonları çalıştırır.
        /// </summary>
        /// <param name="ev">Delegate adresi</param>
        /// <param name="o">Gönderen</param>
        /// <param name="e">Olay Parametreleri</param>
        /// <remarks>Events must be called by the thread that created the object on which the event is defined to avoid
        ///cross threading issues; otherwise, an exception occurs.</remarks>
        internal static void OlayCalistir(object ev, object o, EventArgs e)
        {
            // ev must be a delegate instance such as an event's backing field. Any other object
            // makes this cast throw InvalidCastException, and null leads to a
            // NullReferenceException on the next line.
            Delegate d = (Delegate)ev;
            if (d.GetInvocationList().Length == 0)
            {
                MessageBox.Show(d.ToString());
            }
            else
            {
                // Each subscriber is called separately, so a handler that fails or lives on
                // another thread does not stop the rest.
                foreach (Delegate del in d.GetInvocationList())
                {
                    // Targets such as Windows Forms controls implement ISynchronizeInvoke. Static
                    // handlers and plain objects give null here and run on the caller's thread.
                    ISynchronizeInvoke si = del.Target as ISynchronizeInvoke;
                    try
                    {
                        // When a handler's target needs marshalling, only that handler is
                        // invoked on the target's thread, and the loop goes on with the next one.
                        // Invoke waits until the target thread has finished.
                        if (si != null && si.InvokeRequired)
                        {
                            si.Invoke(del, new object[] { o, e });
                        }
                        else
                        {
                            // DynamicInvoke binds the two arguments by reflection, so a handler
                            // whose parameters do not accept (object, EventArgs) throws here and
                            // is logged rather than ending the loop.
                            del.DynamicInvoke(new object[] { o, e });
                        }
                    }
                    catch (Exception exp)
                    {
                        // Exceptions are only written to an attached debugger's output, so without
                        // a debugger a failing handler is skipped silently. For handlers run
                        // through DynamicInvoke, the logged text is the TargetInvocationException
                        // wrapper's message.
                        Debugger.Log(1, "no category", exp.Message);
                    }
                }
            }
        }

        internal static int UcBaytTOInt32(byte bayt1, byte bayt2, byte bayt3)
        {
            // Joins three bytes big-endian, with bayt1 as the high byte. Example: (0x01, 0x02,
            // 0x03) gives 65536 + 512 + 3 = 66051. The largest result, from three 0xFF bytes, is
            // 16777215, so the int never overflows.
            int retVal = (bayt1 * 65536) + (bayt2 * 256) + bayt3;
            return retVal;
        }

        internal static bool CheckSumKontrol(string data, int checksum)
        {
            // Adds each character's UTF-16 code unit value into an int with no wrap-around, so
            // checksum must be the plain total, e.g. "AB" sums to 65 + 66 = 131. An empty string
            // matches only a checksum of 0.
            int hesap = 0;
            for (int i = 0; i < data.Length; i++)
            {
                hesap += data[i];
            }
            if (hesap == checksum)
            {
                return true;
            }
            return false;
        }

        public static byte CheckSumHesapla(byte[] veri)
        {
            // Sums all bytes in an int, but only the low 8 bits of the sum affect the result.
            int hesap = 0;
            for (int i = 0; i < veri.Length; i++)
            {
                hesap += veri[i];
            }
            // The result is chosen so that adding it to the data's byte sum gives a multiple of
            // 256. Example: bytes {0x10, 0x20} sum to 48, 256 - 48 = 208, and 48 + 208 = 256. When
            // the sum's low byte is 0, 256 - 0 = 256 and the outer cast turns it into 0.
            return (byte)(256 - (byte)hesap);
        }
        #endregion

        #region IndiTanim
        /// <summary>
        /// Basit indikatörlerin sahip oldukları değişken tanımı (ad ve no)
        /// </summary>
        [Serializable]
        internal struct IndiTanim : ISerializable, IComparable
        {
            #region Değişkenler
            /// <summary>
            /// Get, Set
            /// Sadece basit indikatör adı için
            /// </summary>
            internal string Ad;
            /// <summary>
            /// Get, Set
            /// Sadece basit indikatör no için
            /// </summary>
            internal int No;
            #endregion

            /// <summary>
            /// Constructor BasitIndi
            /// </summary>
            /// <param name="no">Basit indikatörün numarası</param>
            /// <param name="ad">Basit indikatörün adı</param>
            internal IndiTanim(int no, string ad)
            {
                // Plain field copies, with no range or null check on either value.
                this.Ad = ad;
                this.No = no;
            }

            #region IComparable Members


            /// <summary>
            /// Bu örnek ile belirtilen nesnenin sonınlarını karşılaştırır
            /// </summary>
            /// <param name="i">Karşılaştırılacak BasitIndi</param>
            /// <returns>int</returns>
            public int CompareTo(object i)
            {
                // Orders by No only and ignores Ad. Equal numbers return 1, so the method never
                // reports two entries as equal. A null or non-IndiTanim argument throws
                // ArgumentException.
                if (i is IndiTanim)
                {
                    if (No < ((IndiTanim)i).No)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                throw new ArgumentException("Bu karşılaştırma sadece indikatörler arasında yapılabilir.", "i");
            }



            #endregion



            #region ISerializable Members

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="ctxt">akış bilgileri</param>
            public IndiTanim(SerializationInfo info, StreamingContext ctxt)
            {
                // The keys "No" and "Ad" read here must stay identical to those written in
                // GetObjectData, or GetValue throws SerializationException for the missing member.
                info.SetType(typeof(IndiTanim));
                this.No = (int)info.GetValue("No", typeof(int));
                this.Ad = (string)info.GetValue("Ad", typeof(string));
            }

            /// <summary>
            /// Serialize edildiğinde yapılacaklar
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="context">akış bilgileri</param>
            [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // Writes the same two keys the deserialization constructor reads back, storing
                // both fields as they are.
                if (info != null)
                {
                    info.AddValue("No", No);
                    info.AddValue("Ad", Ad);
                }
                else
                {
                    throw new System.ArgumentNullException("info");
                }
            }
            #endregion
        }
        #endregion

        #region Registery
        /// <summary>
        /// Reads and writes registry values, either under a per-application key below
        /// HKEY_CURRENT_USER named by UYG_ANAHTAR or at a full key path given by the caller. Read
        /// failures are shown through ExceptionHandler and replaced by a fallback value, while
        /// write failures reach the caller.
        /// </summary>
        internal static class TEMRegistery
        {
            #region ŞABLONLAR
            /// <summary>
            /// Uygulama anahtar değeri.
            /// NoktaBoy
            /// VeriFormat
            /// Resmiyemis
            /// </summary>
            internal static string UYG_ANAHTAR = "";
            /// <summary>
            /// ReadAppKey returns this when the key is missing or the read fails, so a stored value
            /// of -1 cannot be told apart from those cases.
            /// </summary>
            private const int GECERSIZ_INT = -1;
            #endregion

            /// <summary>
            /// Yazılımdan gözükecek olan ilk değer.
            /// Hepsi tüm registeri okuyup yazar. 4 kb'den fazla değişken yüklenmesi uygulama hızını düşürür.
            /// </summary>
            /// <param name="ValueName">Değer Adı</param>
            /// <param name="Value">Değer</param>
            internal static void WriteAppKey(string ValueName, int Value)
            {
                // Guards against an unset application key. This exception is not caught and
                // reaches the caller.
                if (UYG_ANAHTAR == string.Empty)
                {
                    throw new ArgumentNullException(UYG_ANAHTAR, "Değişkene değer atamalısınız.");
                }
                // RegistryKey.ToString gives the root name HKEY_CURRENT_USER, so this builds a
                // full path of that root, a backslash and UYG_ANAHTAR, which is the form
                // Registry.SetValue expects. SetValue creates the key if needed and stores the int
                // as a DWORD.
                string write_key = Registry.CurrentUser.ToString() + "\\" + UYG_ANAHTAR;
                Registry.SetValue(write_key, ValueName, Value);
            }

            internal static void WriteKey(string Yol, string DegerAdi, int Deger)
            {
                // Yol must be a full path that starts with a valid root key name. An unknown root
                // makes SetValue throw ArgumentException, which is not caught here.
                Registry.SetValue(Yol, DegerAdi, Deger);
            }


            /// <summary>
            /// Yazılımdan gözükecek olan ilk değeri kayıt defterinden okur.
            /// </summary>
            /// <param name="ValueName">Değer Adı</param>
            /// <returns>int</returns>
            internal static int ReadAppKey(string ValueName)
            {
                try
                {
                    // Unlike in WriteAppKey, this check is inside the try, so an unset key shows
                    // an error dialog and returns -1 instead of throwing.
                    if (UYG_ANAHTAR == string.Empty)
                    {
                        throw new ArgumentNullException(UYG_ANAHTAR, "Değişkene değer atamalısınız.");
                    }
                    string read_key = Registry.CurrentUser.ToString() + "\\" + UYG_ANAHTAR;
                    // GetValue returns null when the key itself does not exist, but returns the
                    // default 0 when the key exists without this value. So a missing key gives -1
                    // and a missing value gives 0. The registry is read again on the next line.
                    if (Registry.GetValue(read_key, ValueName, 0) == null)
                    {
                        return GECERSIZ_INT;
                    }
                    else
                    {
                        // The cast needs a DWORD value. A string or other stored type throws
                        // InvalidCastException, which the catch turns into an error dialog and -1.
                        return (int)Registry.GetValue(read_key, ValueName, 0);
                    }
                }
                catch (Exception ex)
                {
                    TEMGenel.ExceptionHandler(ex);
                    return GECERSIZ_INT;
                }
            }

            internal static string ReadStrKey(string Yol, string DegerAdi)
            {
                try
                {
                    // A missing key gives null and a missing value gives the "" default, so both
                    // cases end as an empty string.
                    if (Registry.GetValue(Yol, DegerAdi, "") == null)
                    {
                        return "";
                    }
                    else
                    {
                        // ToString turns any stored type into text, e.g. a DWORD 5 becomes "5".
                        return Registry.GetValue(Yol, DegerAdi, "").ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Errors such as an invalid root name or missing access rights are shown in a
                    // dialog, and the caller only sees an empty string.
                    TEMGenel.ExceptionHandler(ex);
                    return "";
                }
            }
        }
        #endregion

        #region Kaynak Dosyası
        /// <summary>
        /// TEM kütüphanesinde kullanılacak metinlere kaynak dosyasından erişim.
        /// 
        /// //ExceptionHandler
        ///HATA_GUVELIKHATASI
        ///HATA_GIRISCIKIS
        ///HATA_ARGUMANHATASI
        ///HATA_AKISHATASI
        /// </summary>
        internal static class TEMResource
        {
            /// <summary>
            /// Resim kaynağından verilen ada göre resim alır.
            /// </summary>
            /// <param name="KaynakAdi">Resim AdI</param>
            /// <returns>Image</returns>
            internal static Image ResimAl(string KaynakAdi)
            {
                // Builds a new ResourceManager on each call from the assembly that contains this
                // code, with the base name made of the assembly's simple name followed by
                // .Properties.Resources. Renaming the assembly or moving the resources changes
                // every lookup.
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
                // GetObject uses the current UI culture. A name with no entry gives null, and an
                // entry that is not an Image makes the cast throw InvalidCastException.
                Image result = (Image)rm.GetObject(KaynakAdi);
                return result;
            }

            /// <summary>
            /// Metin kaynağından verilen ada göre metin alır.
            /// </summary>
            /// <param name="KaynakAdi">Metin Adı</param>
            /// <returns>string</returns>
            internal static string MetinAl(string KaynakAdi)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
                // Looks up the text for the current thread's UI culture, falling back through
                // parent cultures to the neutral resources. An unknown name yields null, which is
                // why ExceptionHandler checks for empty titles.
                string result = rm.GetString(KaynakAdi, Thread.CurrentThread.CurrentUICulture);
                return result;
            }
        }
        #endregion

        #region Encodings
        /// <summary>
        /// Converts between strings and bytes in the code page named by iso_8859_9, and provides a
        /// run-length byte encoder. Conversion errors are reported through ShowErrorMessage and
        /// become null or 0 return values.
        /// </summary>
        internal static class Encodings
        {
            /// <summary>
            /// ISO-8859-9 formatına göre kodlar.
            /// </summary>
            /// <param name="data">Kodlanacak metin</param>
            /// <returns>byte[]</returns>
            public static byte[] ISO8859Encode(string data)
            {
                try
                {
                    // ASCIIEncoding.GetEncoding is the static Encoding.GetEncoding reached through
                    // a derived class, so the result is the ISO-8859-9 encoding, not ASCII. A null
                    // string throws inside the try and yields an error dialog and null.
                    byte[] encoded = ASCIIEncoding.GetEncoding(iso_8859_9).GetBytes(data);
                    return encoded;
                }
                catch (Exception ex)
                {
                    TEMGenel.ShowErrorMessage(ex.Message, "HATA", "ISO8859Encode");
                    return null;
                }

            }
            /// <summary>
            /// ISO-8859-9 formatına göre kodlar. Kodlanan şey tek karakterdir.
            /// </summary>
            /// <param name="karakter">Kodlanacak char </param>
            /// <returns>byte</returns>
            public static byte ISO8859Encode(char karakter)
            {
                try
                {
                    // A single-byte code page produces one byte per char, so the first element is
                    // the whole result.
                    byte[] encoded = ASCIIEncoding.GetEncoding(iso_8859_9).GetBytes(karakter.ToString());
                    return encoded[0];
                }
                catch (Exception ex)
                {
                    TEMGenel.ShowErrorMessage(ex.Message, "HATA", "ISO8859Encode");
                    // 0 is also the encoding of the NUL character, so the return value alone
                    // cannot tell a failure from that char.
                    return 0;
                }

            }

            /// <summary>
            /// Only ISO8859Decode takes this lock; the encode methods run without it.
            /// </summary>
            private static object lock_object = new object();
            /// <summary>
            /// ISO-8859-9 formatından çözer.
            /// Varsayılan kodlama formatı: ISO-8859-9
            /// </summary>
            /// <param name="data">Verinin tamamı</param>
            /// <returns>string</returns>
            public static string ISO8859Decode(byte[] data)
            {
                // Serialises all decode calls on one shared lock, so threads decoding at the same
                // time wait for each other.
                lock (lock_object)
                {
                    try
                    {
                        // Each byte maps to one character. A null array throws inside the try and
                        // gives an error dialog and a null result.
                        string decoded = ASCIIEncoding.GetEncoding(iso_8859_9).GetString(data);
                        return decoded;
                    }
                    catch (Exception ex)
                    {
                        TEMGenel.ShowErrorMessage(ex.Message, "HATA", "ISO8859Encode");
                        return null;
                    }
                }
            }


            #region Değişkenler
            /// <summary>
            /// These are mutable static fields, not constants. Reassigning iso_8859_9 changes the
            /// encode and decode helpers and every Dosya created afterwards.
            /// </summary>
            internal static string iso_8859_9 = "iso-8859-9"; //http://en.wikipedia.org/wiki/ISO/IEC_8859-9
            internal static string IBM857 = "IBM857";
            internal static string iso_8859_1 = "iso-8859-1";
            #endregion



            /// <summary>
            /// http://www.codeproject.com/KB/cs/ZippedFileStream.aspx
            /// </summary>
            /// <param name="rawdata">Kodlanacak byte dizisi</param>
            /// <returns>byte[]</returns>
            internal static byte[] VariableLengthEncoding(byte[] rawdata)
            {

                // Runs of 2 to 63 equal bytes become a marker byte (count OR 0xC0) followed by the
                // value. A lone byte below 0xC0 is copied as it is, and a lone byte of 0xC0 or
                // above is written as 0xC1 followed by the byte, so it is never read as a marker.
                // Example: {5, 5, 5, 0xD0, 7} gives {0xC3, 0x05, 0xC1, 0xD0, 0x07}. An empty input
                // gives an empty array.
                int rawindex = 0;
                byte count;
                byte currentvalue;
                List<byte> encodedvalue = new List<byte>();

                while (rawindex < rawdata.Length)
                {
                    count = 1;
                    currentvalue = rawdata[rawindex];

                    // Stops at the end of the data, at the first different byte, or at 63 (0x3F),
                    // the largest count that fits in the marker's six low bits. A run of 64 equal
                    // bytes therefore becomes a 63-byte run followed by one lone byte.
                    while ((rawindex + count < rawdata.Length) && (currentvalue == rawdata[rawindex + count]) && count < 0x3F)
                    {
                        count++;
                    }

                    if (count > 1)
                    {
                        encodedvalue.Add((byte)(count | 0xC0));
                        encodedvalue.Add(currentvalue);
                    }
                    else
                    {
                        if (rawdata[rawindex] < 0xC0)
                        {
                            encodedvalue.Add(currentvalue);
                        }
                        else
                        {
                            // count is 1 here, so this writes 0xC1, the same byte a run marker of
                            // length one would have. Input made only of lone bytes of 0xC0 or
                            // above doubles in size.
                            encodedvalue.Add((byte)(count | 0xC1));
                            encodedvalue.Add(currentvalue);
                        }
                    }
                    // Moves past the whole run, so each input byte is read into the output once.
                    rawindex += count;
                }

                // Copies the List into an array of exactly the encoded length for the caller.
                byte[] output = new byte[encodedvalue.Count];
                encodedvalue.CopyTo(output);
                return output;

            }

        }
        #endregion

        #region Yapılar


        /// <summary>
        /// Plu numaraları için özel yapı
        /// </summary>
        [Serializable]
        public struct PLU : ISerializable, IComparable
        {
            /// <summary>
            /// Açıklama Uzunluğu
            /// </summary>
            internal const int MAX_ACIKLAMALEN = 16;
            /// <summary>
            /// Plu numarası üst sınırı. 250, CCG cihazları için.
            /// </summary>
            internal const int MAX_PLUNO = 250;

            #region Değişkenler
            private int _PLUNo;
            private string _PLUAciklama;
            #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="PLUno">Plu numarası</param>
            /// <param name="PLUaciklama">Açıklama</param>
            internal PLU(int PLUno, string PLUaciklama)
            {
                // A struct constructor must assign every field before it can call property
                // setters, so the fields are set to defaults first and the setters then apply
                // their checks.
                this._PLUNo = 0;
                this._PLUAciklama = string.Empty;

                // The setter throws ArgumentOutOfRangeException for numbers outside 1 to 250, so
                // this constructor cannot build a PLU with an out-of-range number.
                this.PLUNo = PLUno;
                // The description must not be null, because its Length is read, and may hold at
                // most 16 characters.
                this.PLUAciklama = PLUaciklama;
            }


            #region IComparable Members

            /// <summary>
            /// Bu örnek ile belirtilen nesnenin sonınlarını karşılaştırır
            /// </summary>
            /// <param name="p">Karşılaştırılacak Plu</param>
            /// <returns>int</returns>
            public int CompareTo(object p)
            {
                // Orders by PLU number only. Equal numbers return 1, never 0. A non-PLU argument
                // throws with the resource text HATA_PLU_DEGIL.
                if (p is PLU)
                {
                    if (_PLUNo < ((PLU)p)._PLUNo)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                throw new ArgumentException(TEMResource.MetinAl("HATA_PLU_DEGIL"));
            }

            #endregion

            #region Serializable ve Deserializable İşlemler

            #region ISerializable Members

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="ctxt">akış bilgileri</param>
            public PLU(SerializationInfo info, StreamingContext ctxt)
            {
                // The fields are set straight from the stored values, so deserialization does not
                // reapply the setters' 1-to-250 and 16-character checks.
                info.SetType(typeof(PLU));

                _PLUNo = (int)info.GetValue("PLUNo", typeof(int));
                _PLUAciklama = (string)info.GetValue("PLUAciklama", typeof(string));
            }

            /// <summary>
            /// Serialize edildiğinde yapılacaklar
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="context">akış bilgileri</param>
            [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info != null)
                {
                    // The key names "PLUNo" and "PLUAciklama" must match those read in the
                    // deserialization constructor.
                    info.AddValue("PLUNo", _PLUNo);
                    info.AddValue("PLUAciklama", _PLUAciklama);
                }
                else
                {
                    throw new System.ArgumentNullException("info");
                }
            }

            #endregion
            #endregion

            #region Set - Get
            internal int PLUNo
            {
                get
                {
                    return _PLUNo;
                }
                set
                {
                    // The valid range is 1 to MAX_PLUNO inclusive, so 0 and 251 both throw.
                    if (value < 1 || value > MAX_PLUNO)
                    {
                        throw new ArgumentOutOfRangeException("PLUNo", TEMResource.MetinAl("HATA_PLU_NO_YANLIS"));
                    }
                    else
                    {
                        _PLUNo = value;
                    }
                }
            }
            internal string PLUAciklama
            {
                get
                {
                    return _PLUAciklama;
                }
                set
                {
                    // Length 16 is accepted and 17 throws. A null value throws
                    // NullReferenceException when its Length is read.
                    if (value.Length > MAX_ACIKLAMALEN)
                    {
                        throw new ArgumentOutOfRangeException("PLUAciklama", TEMResource.MetinAl("HATA_PLU_UZUNLUGU_YANLIS"));
                    }
                    else
                    {
                        _PLUAciklama = value;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Müşteri kodları için özel yapı
        /// </summary>
        [Serializable]
        public struct Musteri : ISerializable, IComparable
        {
            #region Değişkenler
            internal const int MAX_ADUZUNLUK = 16;
            internal const int MAX_MUSTERINO = 10000;

            private int _MusteriNo;
            private string _MusteriAdi;
            #endregion

            /// <summary>
            /// Constructor Müşteri
            /// </summary>
            /// <param name="MusteriNo">Müşteri numarası</param>
            /// <param name="MusteriAdi">Müşteri adı</param>
            internal Musteri(int MusteriNo, string MusteriAdi)
            {
                // Assigns the fields directly, so unlike PLU this constructor does not apply the
                // 1-to-10000 number range or the 16-character name limit. Those are enforced only
                // when the MusteriNo and MusteriAdi setters are used.
                this._MusteriNo = 0;
                this._MusteriAdi = string.Empty;
                this._MusteriNo = MusteriNo;
                this._MusteriAdi = MusteriAdi;
            }

            #region IComparable Members


            /// <summary>
            /// Bu örnek ile belirtilen nesnenin sonınlarını karşılaştırır
            /// </summary>
            /// <param name="m">Karşılaştırılacak Müşteri</param>
            /// <returns>int</returns>
            public int CompareTo(object m)
            {
                // Orders by customer number only. Equal numbers return 1, never 0, and a
                // non-Musteri argument throws with the resource text HATA_MUSTERI_DEGIL.
                if (m is Musteri)
                {
                    if (_MusteriNo < ((Musteri)m)._MusteriNo)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                throw new ArgumentException(TEMResource.MetinAl("HATA_MUSTERI_DEGIL"));
            }



            #endregion

            #region Serializable ve Deserializable İşlemler

            #region ISerializable Members

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="ctxt">akış bilgileri</param>
            public Musteri(SerializationInfo info, StreamingContext ctxt)
            {
                info.SetType(typeof(Musteri));
                // The values come back exactly as stored, without the setters' checks.
                _MusteriNo = (int)info.GetValue("MusteriNo", typeof(int));
                _MusteriAdi = (string)info.GetValue("MusteriAdi", typeof(string));
            }
            /// <summary>
            /// Serialize edildiğinde yapılacaklar
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="context">akış bilgileri</param>
            [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info != null)
                {
                    // These keys must match those read by the deserialization constructor.
                    info.AddValue("MusteriNo", _MusteriNo);
                    info.AddValue("MusteriAdi", _MusteriAdi);
                }
                else
                {
                    throw new System.ArgumentNullException("info");
                }
            }
            #endregion
            #endregion

            #region Set - Get
            internal int MusteriNo
            {
                get
                {
                    return _MusteriNo;
                }
                set
                {
                    // Accepts 1 to MAX_MUSTERINO (10000) inclusive.
                    if (value < 1 || value > MAX_MUSTERINO)
                    {
                        throw new ArgumentOutOfRangeException("MusteriNo", TEMResource.MetinAl("HATA_MUSTERINO_YANLIS"));
                    }
                    else
                    {
                        _MusteriNo = value;
                    }
                }
            }


            internal string MusteriAdi
            {
                get
                {
                    return _MusteriAdi;
                }
                set
                {
                    // Accepts up to 16 characters. A null value throws when its Length is read.
                    if (value.Length > MAX_ADUZUNLUK)
                    {
                        throw new ArgumentOutOfRangeException("MusteriAdi", TEMResource.MetinAl("HATA_MUSTERI_UZUNLUGU_YANLIS"));
                    }
                    else
                    {
                        _MusteriAdi = value;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Sabit satır kodları için özel yapı
        /// </summary>
        [Serializable]
        public struct SabitSatir : ISerializable, IComparable
        {
            #region Değişkenler
            /// <summary>
            /// Satır açıklama uzunluğu
            /// </summary>
            internal const int MAX_ACIKLAMALEN = 32;
            /// <summary>
            /// Maksimum sabit satır
            /// </summary>
            internal const int MAX_SATIRNO = 10;
            /// <summary>
            /// kalın karakter için satır kodu
            /// </summary>
            internal const byte KALINLARAKTER_KOD = 14;
            /// <summary>
            /// satıra kağıdı ilerlet komutu kodu
            /// </summary>
            internal const byte FORMBESLEME_KOD = 12;
            /// <summary>
            /// satır boş komutu kodu
            /// </summary>
            internal const byte SATIRYOK_KOD = 255;

            private bool _isBold;
            private byte _SatirNo;
            private string _SatirAciklama;
            private MetinHizalama _hizalama;
            #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="Satirno">Satır numarası</param>
            /// <param name="Satiraciklama">Satır metni</param>
            /// <param name="isbold">Satır kalın mı</param>
            /// <param name="hizalama">Satır hizalama kodu</param>
            internal SabitSatir(byte Satirno, string Satiraciklama, bool isbold, MetinHizalama hizalama)
            {
                // Every field is set first because a struct constructor must assign all fields
                // before it uses property setters.
                this._SatirNo = 0;
                this._SatirAciklama = string.Empty;
                this._isBold = false;
                this._hizalama = MetinHizalama.Yok;

                // SatirNo and SatirAciklama go through their validating setters, while the bold
                // flag and alignment are stored directly.
                this.SatirNo = Satirno;
                this.SatirAciklama = Satiraciklama;
                this._isBold = isbold;
                this._hizalama = hizalama;
            }

            #region IComparable Members


            /// <summary>
            /// Bu örnek ile belirtilen nesnenin sonınlarını karşılaştırır
            /// </summary>
            /// <param name="p">Karşılaştırılacak SabitSatir</param>
            /// <returns>int</returns>
            public int CompareTo(object p)
            {
                // Orders by line number only. Equal numbers return 1, never 0.
                if (p is SabitSatir)
                {
                    if (_SatirNo < ((SabitSatir)p)._SatirNo)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                throw new ArgumentException(TEMResource.MetinAl("HATA_SABITSATIR_DEGIL"));
            }
            #endregion
            #region Serializable ve Deserializable İşlemler

            #region ISerializable Members

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="ctxt">akış bilgileri</param>
            public SabitSatir(SerializationInfo info, StreamingContext ctxt)
            {
                info.SetType(typeof(SabitSatir));
                // The cast to byte needs the stored value to be a byte, as GetObjectData writes
                // it. The alignment is read back under the key "hiza".
                _SatirNo = (byte)info.GetValue("SatirNo", typeof(byte));
                _SatirAciklama = (string)info.GetValue("SatirAciklama", typeof(string));
                _isBold = (bool)info.GetValue("isBold", typeof(bool));
                _hizalama = (MetinHizalama)info.GetValue("hiza", typeof(MetinHizalama));

            }

            /// <summary>
            /// Serialize edildiğinde yapılacaklar
            /// </summary>
            /// <param name="info">nesne bilgileri</param>
            /// <param name="context">akış bilgileri</param>
            [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // The null check comes first, and then all four values are written under the keys
                // the deserialization constructor reads.
                if (info == null)
                {
                    throw new System.ArgumentNullException("info");
                }
                info.AddValue("SatirNo", _SatirNo);
                info.AddValue("SatirAciklama", _SatirAciklama);
                info.AddValue("isBold", _isBold);
                info.AddValue("hiza", _hizalama);

            }
            #endregion
            #endregion

            #region Set - Get
            internal bool isBold
            {
                get
                {
                    return _isBold;
                }
                set
                {
                    _isBold = value;
                }
            }
            internal byte SatirNo
            {
                get
                {
                    return _SatirNo;
                }
                set
                {
                    // Accepts 1 to MAX_SATIRNO (10), so 0 and 11 throw. The message comes from the
                    // resource HATA_SABITSATIR_UZUNLUGU_YANLIS.
                    if (value < 1 || value > MAX_SATIRNO)
                    {
                        throw new ArgumentOutOfRangeException("SatirNo", TEMResource.MetinAl("HATA_SABITSATIR_UZUNLUGU_YANLIS"));
                    }
                    else
                    {
                        _SatirNo = value;
                    }
                }
            }
            internal string SatirAciklama
            {
                get
                {
                    return _SatirAciklama;
                }
                set
                {
                    // Accepts up to 32 characters. This setter builds its message inline rather
                    // than from resources, e.g. "Satır açıklaması 32 karakterden fazla olamaz".
                    if (value.Length > MAX_ACIKLAMALEN)
                    {
                        throw new ArgumentOutOfRangeException("SatirAciklama", "SatirAciklama", ("Satır açıklaması " + SabitSatir.MAX_ACIKLAMALEN.ToString() + " karakterden fazla olamaz"));
                    }
                    else
                    {
                        _SatirAciklama = value;
                    }
                }
            }
            internal MetinHizalama Hizalama
            {
                get
                {
                    return _hizalama;
                }
                set
                {
                    _hizalama = value;
                }
            }
            #endregion
        }
        #endregion

        #region Seri Haberleşme
        /// <summary>
        /// Holds fixed reply and terminator strings as mutable static fields rather than constants,
        /// so any code can reassign them at run time. Their exact contents matter, including the
        /// spaces and the trailing CRLF in ALIBI_SONU.
        /// </summary>
        internal static class SeriHaberlesme
        {
            internal static string SATIR_YAZMA_BASARILI = "T";
            internal static string MUSTERI_YAZMA_BASARILI = "MOK";

            internal static string ALIBI_HATASI = "M ER";
            internal static string ALIBI_BASARILI = "M OK";
            internal static string ALIBI_SONU = "M OK          \r\n";
            internal static string CRLF = "\r\n";

        }
        #endregion

        #region Dosya
        /// <summary>
        ///Dosyaya yazma/okuma ile ilgili işlevleri barındıran sınıf
        /// </summary>
        public class Dosya : IDisposable
        {
            #region Değişkenler

            private const int FILE_READ_BUFFER = 1024;
            private FileStream FS;
            private BinaryReader Br;
            private StreamWriter Sw;
            private bool disposed;
            private string _dosyayolu;
            /// <summary>
            /// Append opens an existing file at its end or creates a new one, and allows write
            /// access only.
            /// </summary>
            private FileMode fm_yazma = FileMode.Append; //var olan dosya üzerine yaz
            /// <summary>
            /// Takes the code page name when each Dosya is created, so later changes to
            /// Encodings.iso_8859_9 do not affect an existing instance.
            /// </summary>
            private Encoding enc = ASCIIEncoding.GetEncoding(Encodings.iso_8859_9);
            #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="dosyayolu">Dosya yolu</param>
            internal Dosya(string dosyayolu)
            {
                // Only the path is stored here. No file is opened until Yaz, Yarat or
                // DosyaOku_Binary runs.
                this._dosyayolu = dosyayolu;
            }

            /// <summary>
            /// Dispose
            /// </summary>
            public void Dispose()
            {
                // Closes the stream and the reader that DosyaOku_Binary leaves open.
                Dispose(true);
                GC.SuppressFinalize(this);
            }


            /// <summary>
            /// Dispose
            /// </summary>
            /// <param name="disposing">Bool</param>
            private void Dispose(bool disposing)
            {
                // Check to see if Dispose has already been called.
                if (!this.disposed)
                {
                    // If disposing equals true, dispose all managed
                    // and unmanaged resources.
                    if (disposing)
                    {
                        // FS and Br are null if DosyaOku_Binary was never called, so each is
                        // checked before it is closed.
                        if (FS != null)
                        {
                            FS.Close();
                        }
                        if (Br != null)
                        {
                            Br.Close();
                        }
                    }
                }
                // Set even when disposing is false, so any later Dispose call does nothing.
                this.disposed = true;
            }

            /// <summary>
            /// Çıktı dosyasına aktarma yapar
            /// </summary>
            /// <param name="Data">Yazılması istenilen bilgi</param>
           internal void Yaz(string Data)
            {
                // Each call opens the file again, appends and closes it. FileShare.Read lets other
                // readers open the file meanwhile and refuses other writers.
                using (FS = new FileStream(_dosyayolu, fm_yazma, FileAccess.Write, FileShare.Read))
                {
                    Sw = new StreamWriter(FS, enc);
                    Sw.Write(Data);
                    // Flush must come before the using block ends, because disposing the
                    // FileStream does not write out text still buffered in the StreamWriter.
                    Sw.Flush();
                }
            }
            internal void Yarat()
            {
                // Deletes any existing file and creates an empty one, so later Yaz calls start
                // from zero length.
                FileInfo fi = new FileInfo(_dosyayolu);
                if (fi.Exists) { fi.Delete(); }
                FileStream fs = fi.Create();
                // Closing the new stream at once releases the handle, so Yaz can open the file
                // afterwards.
                fs.Close();
            }
            internal BinaryReader DosyaOku_Binary()
            {
                // The stream and reader stay open and are held by this object until Dispose; the
                // reader uses the ISO-8859-9 encoding for character reads.
                FS = new FileStream(_dosyayolu, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
                Br = new BinaryReader(FS, Encoding.GetEncoding(Encodings.iso_8859_9));
                return Br;
            }
        }

       
        #endregion

    

 

        #region Paket Şablonları



        /// <summary>
        /// Form üzerindeki alanların şablonu
        /// </summary>
        internal struct PplbFormDegisken
        {
            /// <summary>
            /// All thirteen fields are strings that hold the form texts as they are, with no
            /// numeric or date types.
            /// </summary>
            internal string Dara;
            internal string BrutAgirlik;
            internal string NetAgirlik;
            internal string BirimFiyat;
            internal string Tutar;
            internal string PluNo;
            internal string FisNo;
            internal string Kalem;
            internal string Birim;
            internal string PluIsmi;
            internal string Barkot;
            internal string Tarih;
            internal string Saat;
        }
        #endregion

    }
}
