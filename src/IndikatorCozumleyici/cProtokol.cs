/*
 * Splits a serial text stream into packets defined in an XML format file, then gathers consecutive
 * packets into named groups and raises onPaketGrupGeldi for each group. The file constructor reads
 * packet definitions into Paketler: each field has a byte offset, a length and start or end marker
 * values. It also reads group definitions, which are ordered lists of packet names, into
 * PaketGruplari. onSeriVeriGeldi appends incoming text to a locked buffer and, in automatic mode,
 * starts one thread running PaketBul. Every 200 ms that thread looks for text framed by a packet's
 * first and last marker values at the expected length, cuts it from the buffer and hands the
 * packet to PaketCoz, which fills field values, may check a checksum and queues the packet in a
 * pending group. PaketGonder compares the pending names with the group definitions and either
 * sends a match or arms a 300 ms timer whose flush sends what is pending. AlibiDegerlendir
 * separately turns a stored-record report into readable text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;
using System.Globalization;


namespace IndikatorCozumleyici
{
    
    /// <summary>
    /// Holds the definitions read from the format file together with the runtime state of one
    /// stream: the text buffer, the pending group, the scanning thread and the flush timer, each
    /// guarded by its own lock object.
    /// </summary>
    public class cProtokol : IDisposable
    {
        #region Structs

        /// <summary>
        /// Names the PaketGrup attribute whose value, parsed with bool.Parse, becomes the group's
        /// KaydedilecekMi flag.
        /// </summary>
        internal struct PaketGrupOzellik
        {
            internal const string Kaydet = "kaydet";
        }

        /// <summary>
        /// Element names the format reader switches on; Paket, PaketGrup and Degisken open
        /// definitions, while Baslangic, Uzunluk and Deger route the following text node into the
        /// current field.
        /// </summary>
        internal struct XMLElemanAdlari
        {
            internal const string Paket = "Paket";
            internal const string PaketGrup = "PaketGrup";
            internal const string Degisken = "Degisken";
            internal const string Uzunluk = "Uzunluk";
            internal const string Deger = "Deger";
            internal const string Baslangic = "Baslangic";
            internal const string Eleman = "Eleman";
            internal const string Tip = "Tip";
            
        }

        /// <summary>
        /// Attribute names on a Degisken element: the value of ad is looked up in D_tip and sets
        /// Tip, and the value of tip is looked up in D_tur and sets Tur.
        /// </summary>
        internal struct DegiskenOzellikleri
        {
            internal const string Ad = "ad";
            internal const string Tip = "tip";
        }

        #endregion Structs

        #region Internaller

        /// <summary>
        /// Tells the format reader where the next text node goes; it is set when a routing element
        /// opens and stays in effect until another one opens, as closing elements do not reset it.
        /// </summary>
        internal enum XMLOkuma_Durum
        {
            Bilinmiyor = 0,
            BaslangicBaytOkuma,
            UzunlukOkuma,
            DegerOkuma,
            PaketGrupOkuma
        }

        #endregion Internaller

        #region Öğeler

        /// <summary>
        /// Milliseconds passed to PaketTimer, both as the repeat period set in the constructor and
        /// as the one-shot wait armed while a group is still incomplete.
        /// </summary>
        private const int PAKET_TIMEOUT = 300;

        /// <summary>
        /// One field of a packet definition, located in the raw packet text by BaslangicBayt and
        /// Uzunluk; Deger holds the marker values from the format file, and only the end fields of
        /// a validated packet keep them.
        /// </summary>
        public class PaketDegisken
        {
            public DegiskenTip.D_tip Tip;
            public DegiskenVeritur.D_tur Tur;
            public byte BaslangicBayt;
            public byte Uzunluk;
            public bool OlcumMu = false;
            public bool KaydedilecekMi = false;
            private string simdikiDeger;
            public List<string> Deger = new List<string>();

            /// <summary>
            /// Returns the last value cut from the raw packet, reshaped by Tip: a Tarih value
            /// 123456 reads 12.34.56, a Saat value 1234 reads 12:34, and a Plu value with leading
            /// spaces gets zeros in their place. Tarih needs at least six characters and Saat four,
            /// or Substring throws.
            /// </summary>
            public string SimdikiDeger
            {
                get
                {

                    switch (Tip)
                    {
                        //Değer formatı
                        case DegiskenTip.D_tip.Tarih:
                            return simdikiDeger.Substring(0, 2) + "." + simdikiDeger.Substring(2, 2) + "." + simdikiDeger.Substring(4, 2);
                        case DegiskenTip.D_tip.Saat:
                            return simdikiDeger.Substring(0, 2) + ":" + simdikiDeger.Substring(2, 2);
                        case DegiskenTip.D_tip.Plu:
                            return simdikiDeger.Replace(' ', '0');
                        default:
                            return simdikiDeger;
                    }
                }
                set
                {
                    this.simdikiDeger = value;
                }
            }

            /// <summary>
            /// Değişkenin aldığı değeri veren fonksiyon
            /// </summary>
            /// <param name="degerno">Değer listesindeki değerin sıra numarası</param>
            /// <returns></returns>
            public string DegerAl(int degerno)
            {
                // Returns the marker value at position degerno in the form it takes in the raw
                // serial text, which PaketBul then searches for; an index outside Deger throws.
                return DegerBicimlendir(Deger[degerno]);
            }

            private string DegerBicimlendir(String deger_metin)
            {
                string sonuc = string.Empty;
                byte deger_byte1 = 0x00;
                byte deger_byte2 = 0x00;

                // Turns the numeric text from the format file into the characters seen on the
                // wire: Vbyte 2 gives the single character with code 2, and Vint or Vdate 258
                // gives codes 1 and 2 (258 / 256 and 258 % 256). Text that fails to parse counts
                // as 0, Vstring text is used as written, and every other type gives an empty
                // string.
                switch (Tur)
                {
                    case DegiskenVeritur.D_tur.Vbyte:
                        byte.TryParse(deger_metin, out deger_byte1);
                        return ((char)deger_byte1).ToString();
                    case DegiskenVeritur.D_tur.Vstring:
                        return deger_metin;
                    case DegiskenVeritur.D_tur.Vint:
                    case DegiskenVeritur.D_tur.Vdate:

                        int sayi = 0;
                        int.TryParse(deger_metin, out sayi);
                        // The byte casts keep only the low eight bits of each part, so values
                        // above 65535 lose their high part.
                        deger_byte1 = (byte)(sayi / 256);
                        deger_byte2 = (byte)(sayi % 256);

                        return ((char)deger_byte1).ToString() + ((char)deger_byte2).ToString();

                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// A field is usable only with a nonzero length and with both Tip and Tur other than
            /// Bilinmeyen.
            /// </summary>
            public bool Gecerlimi()
            {
                if (Uzunluk == 0)
                {
                    return false;
                }
                if (Tip == DegiskenTip.D_tip.Bilinmeyen || Tur == DegiskenVeritur.D_tur.Bilinmeyen)
                {
                    return false;
                }
                return true;
            }

            #region Constructors

            public PaketDegisken()
            {
            }

            #endregion Constructors
        }

        /// <summary>
        /// An ordered list of packets. Read from the format file, it is a group definition whose
        /// packets carry only names; at run time it is the pending or sent sequence of matched
        /// packets. All comparisons use packet names only.
        /// </summary>
        public class PaketGrup : IComparable, IEnumerable
        {


            /// <summary>
            /// Group name from the format file; PaketGonder copies the matched definition's name
            /// onto the group it sends.
            /// </summary>
            public string Ad;

            /// <summary>
            /// Grubun en son geldiğinde sahip olduğu indikatör numara
            /// </summary>
            public int IndikatorNo;

            /// <summary>
            /// Grubun kaydedilecek olup olmadığı
            /// </summary>
            public bool KaydedilecekMi = false;

            /// <summary>
            /// Gruptaki paketleri tutan generic liste
            /// </summary>
            public List<Paket> Paketler = new List<Paket>();

            /// <summary>
            /// Verilen grup elemanı mı ?
            /// <param name="paketgrup">Grup nesnesidir.</param>
            /// <param name="minfark">Eleman olduğu paketlerin kaç paket fark olduğu</param>
            /// <returns>1 ise eleman 0 ise değil</returns>
            /// </summary>

            public int ElemaniMi(List<PaketGrup> paketgrup, out int minfark)
            {
                // Counts the groups in paketgrup that are longer than this one and contain its
                // packet names as an unbroken run, using operator >. The list is sorted in place,
                // largest first, so minfark ends as the size difference to the last, smallest such
                // group, or -1 when there is none. Example: this group A,B against A,B,C,D and
                // X,A,B gives 2, with minfark 1.
                minfark = -1;
                int eleman = 0;

                paketgrup.Sort();
                for (int i = 0; i < paketgrup.Count; i++)
                {
                    PaketGrup tmppaketgroup = paketgrup[i];
                    if (tmppaketgroup > this)
                    {
                        eleman++;
                        minfark = tmppaketgroup.PaketSayi - this.PaketSayi;
                    }
                }
                return eleman;

            }

            /// <summary>
            /// Groups with more packets sort first; groups of the same size compare equal.
            /// </summary>
            public int CompareTo(object pg)
            {
                // List.Sort relies on this to order PaketGruplari; any argument that is not a
                // PaketGrup, null included, throws ArgumentException.
                if (pg is PaketGrup)
                {
                    if (this.PaketSayi < ((PaketGrup)pg).PaketSayi)
                        return 1;
                    else if (this.PaketSayi > ((PaketGrup)pg).PaketSayi)
                        return -1;
                    else
                        return 0;
                }
                else
                {
                    throw new ArgumentException("Karşılaştırma değişkeni Paketgrup değil ", "p");
                }
            }

            /// <summary>
            /// Lets foreach walk the packets in list order.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return Paketler.GetEnumerator();
            }

            /// <summary>
            /// paketgrup'a bir Paket nesnesi yazıyor
            /// </summary>
            /// <param name="p">Yazılacak Paket nesnesi</param>
            public void PaketEkle(Paket p)
            {    
                // Appends the object itself, so one Paket instance can appear at several positions
                // of a group.
                Paketler.Add(p);
                
            }

            public Paket this[int index]
            {
                get
                {
                    return Paketler[index];
                }
            }

            /// <summary>
            /// pAd paket adından yeni bir paketi gruba ekliyor.
            /// </summary>
            /// <param name="pAd">Paket Adı</param>
            public void PaketEkle(string pAd)
            {
                // Used by the format reader: each name inside a PaketGrup element becomes a
                // placeholder packet holding only Ad, which PaketGonder compares with the names of
                // matched packets.
                Paket tmppaket = new Paket();
                tmppaket.Ad = pAd;
                Paketler.Add(tmppaket);

            }

            /// <summary>
            /// pNo index'indeki paketi siliyor.
            /// </summary>
            /// <param name="pNo"></param>
            public void PaketSil(int pNo)
            {
                if (pNo > this.PaketSayi)
                {
                    throw new ArgumentOutOfRangeException("PNo", "Silinecek paket değeri paket sayısından fazla olamaz.");
                }
                // Remove deletes the first element equal to the one at pNo; Paket has no equality
                // of its own, so this is the first reference to that same object, which for pNo 0
                // is that element itself.
                Paketler.Remove(Paketler[pNo]);
            }

            /// <summary>
            /// Gruptaki paket sayısını verir.
            /// </summary>
            public int PaketSayi
            {
                get
                {
                    return Paketler.Count;
                }
            }

            #region Operatörler


            /// <summary>
            /// Two groups are equal when they hold the same number of packets with the same names
            /// in the same order; if either side is null the result is false, so even null == null
            /// gives false.
            /// </summary>
            public static bool operator ==(PaketGrup p1, PaketGrup p2)
            {

                if (object.Equals(p1, null) || object.Equals(p2, null))
                {
                    return false;
                }

                if (p1.Paketler.Count == p2.Paketler.Count)
                {
                    for (int i = 0; i < p1.Paketler.Count; i++)
                    {
                        if (p1.Paketler[i].Ad != p2.Paketler[i].Ad)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// This is also true when either side is null.
            /// </summary>
            public static bool operator !=(PaketGrup p1, PaketGrup p2)
            {
                return !(p1 == p2);
            }

            /// <summary>
            /// True when p1 is strictly longer than p2 and contains p2's names as an unbroken run.
            /// Example: p1 A,B,C and p2 B,C match at start 1. Null on either side gives false.
            /// </summary>
            public static bool operator >(PaketGrup p1, PaketGrup p2)
            {
                bool fark;
                if (object.Equals(p1, null) || object.Equals(p2, null))
                {
                    return false;
                }
                if (p1.Paketler.Count <= p2.Paketler.Count)
                {
                    return false;
                }
                for (int i = 0; i < p1.Paketler.Count; i++)
                {
                    fark = true;
                    for (int u = 0; u < p2.Paketler.Count; u++)
                    {
                        // Once a window would run past p1's end, no later start fits either, so
                        // the search stops.
                        if (i + u >= p1.PaketSayi)
                        {
                            return false;
                        }

                        if (p1.Paketler[i + u].Ad != p2.Paketler[u].Ad)
                        {
                            fark = false;
                            break;
                        }
                    }
                    if (fark)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Mirror of operator &gt;: p1 is a strictly shorter run inside p2.
            /// </summary>
            public static bool operator <(PaketGrup p1, PaketGrup p2)
            {
                return (p2 > p1);

            }

            /// <summary>
            /// p1 contains p2 as a run or equals it by names.
            /// </summary>
            public static bool operator >=(PaketGrup p1, PaketGrup p2)
            {
                return (p1 > p2 || p1 == p2);
            }

            /// <summary>
            /// p1 is a run inside p2 or equal to it by names.
            /// </summary>
            public static bool operator <=(PaketGrup p1, PaketGrup p2)
            {
                return (p1 < p2 || p1 == p2);
            }


            #endregion
        }

        /// <summary>
        /// Definition of one packet kind: its fields sorted by offset, a Tip saying which end
        /// fields carry marker values, and RawData, the text of its latest match. The same object
        /// is reused for every match of that kind.
        /// </summary>
        public class Paket
        {
            /// <summary>
            /// PaketBul matches only packets of kind BaslangicBitisVar; the other two kinds are
            /// assigned by Gecerlimi but never searched for in the stream.
            /// </summary>
            public enum PaketTip
            {
                BaslangicBitisVar = 1,
                BaslangicVar,
                BitisVar,
            }

            public PaketTip Tip;

            public bool OlcumMu;
            public bool KaydedilecekMi;

            /// <summary>
            /// Packet name, matched against the names listed in the group definitions.
            /// </summary>
            public string Ad;

            public List<PaketDegisken> Degiskenler = new List<PaketDegisken>();

            /// <summary>
            /// Validates a packet while the format file is read and sets Tip as a side effect. It
            /// runs before Sirala, so first and last here mean the order of fields in the file, not
            /// their offsets.
            /// </summary>
            internal bool Gecerlimi()
            {
                if (Degiskenler.Count == 0)
                {
                    return false;
                }
                // At least one end field must carry marker values.
                if (Degiskenler[0].Deger.Count == 0 && Degiskenler[Degiskenler.Count - 1].Deger.Count == 0)
                {
                    return false;
                }
                // Marker values of middle fields are cleared, since only the end fields are
                // searched for.
                for (int i = 0; i < Degiskenler.Count; i++)
                {
                    if (i != 0 && i != Degiskenler.Count - 1)
                    {
                        Degiskenler[i].Deger.Clear();
                    }
                }

                // Both ends marked gives BaslangicBitisVar, only the last field marked gives
                // BaslangicVar, and only the first gives BitisVar.
                if (Degiskenler[0].Deger.Count != 0 && Degiskenler[Degiskenler.Count - 1].Deger.Count != 0)
                {
                    Tip = PaketTip.BaslangicBitisVar;
                }
                else if (Degiskenler[0].Deger.Count == 0 && Degiskenler[Degiskenler.Count - 1].Deger.Count != 0)
                {
                    Tip = PaketTip.BaslangicVar;
                }
                else if (Degiskenler[0].Deger.Count != 0 && Degiskenler[Degiskenler.Count - 1].Deger.Count == 0)
                {
                    Tip = PaketTip.BitisVar;
                }
                else
                {
                    return false;
                }


                return true;
            }

            /// <summary>
            /// Paket değişkeninin uzunluğunu verir.
            /// </summary>
            internal byte Uzunluk
            {
                // Total packet length, taken as the end of the last field: a last field at offset
                // 20 with length 2 gives 22. It depends on Sirala having run, and the byte cast
                // wraps sums above 255.
                get
                {
                    if (Degiskenler.Count == 0)
                    {
                        return 0;
                    }
                    return (byte)(Degiskenler[Degiskenler.Count - 1].BaslangicBayt + Degiskenler[Degiskenler.Count - 1].Uzunluk);
                }
            }

            /// <summary>
            /// Paketin değişkenini verirken bayt uzunluğunun index numarasından farklı olmasından kaynaklanan sorün için eklendi.
            /// </summary>
            internal int BitisDegiskenUzunluk
            {
                get
                {
                    // Throws on a packet with no fields; PaketBul adds this to the end marker
                    // position to reach the end of the packet.
                    return Degiskenler[Degiskenler.Count - 1].Uzunluk;
                }
            }
            internal string RawData { get; set; }
            internal void Sirala()
            {
                // Orders fields by ascending BaslangicBayt; List.Sort is not stable, so fields
                // sharing an offset may swap.
                Degiskenler.Sort(CompareTo);
            }

            /// <summary>
            /// Comparison for Sirala: the lower offset comes first, and equal offsets compare as 0.
            /// </summary>
            internal static int CompareTo(PaketDegisken p1, PaketDegisken p2)
            {
                if (p1 == null && p2 != null || p1.BaslangicBayt < p2.BaslangicBayt)
                    return -1;
                else if (p1 != null && p2 == null || p2.BaslangicBayt < p1.BaslangicBayt)
                    return 1;
                else if (p1 == null && p2 == null)
                    return 0;
                else return 0;
            }
        }

        public class DegiskenTip
        {
            public const byte TIPSAYISI = 24;

            /// <summary>
            /// Field meaning. Kimlik, Agirlik, Dara, ChkSum, Tarih, Saat and Plu get special
            /// handling in this class; the rest are carried as text.
            /// </summary>
            public enum D_tip
            {
                Bilinmeyen = 0,
                Durum,
                Agirlik,
                Birim,
                Net,
                ChkSum,
                Kimlik,
                Tarih,
                Saat,
                BirimFiyat,
                ToplamFiyat,
                Dara,
                Sabit,
                FisNo,
                Plu,
            }

            /// <summary>
            /// Değişken adından numarasını bulur
            /// </summary>
            /// <param name="DegiskenTipAdi">DegiskenTip.D_tip numaralandırmasından seçilen enum elemanı</param>
            /// <returns>cProtokol.PaketDegisken sınıfında Tip değişkenine yazılacak değer</returns>
            internal static int NumaraAl(string DegiskenTipAdi)
            {
                // Enum.Parse is case-sensitive and also takes numeric text, so "3" gives 3; an
                // unknown or null name gives 0, Bilinmeyen, which later makes
                // PaketDegisken.Gecerlimi false.
                try
                {
                    return (int)Enum.Parse(typeof(D_tip), DegiskenTipAdi);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Tip numarasından adını geri verir.
            /// </summary>
            /// <param name="TipNo">cProtokol.PaketDegisken sınıfında Tip elemanı</param>
            /// <returns>DegiskenTip.D_tip numaralandırmasından seçilen enum elemanı</returns>
            public static string IsimAl(int TipNo)
            {
                // A number with no enum member comes back as its digits, for example 99 gives
                // "99".
                return ((D_tip)TipNo).ToString();
            }
        }

        public class DegiskenVeritur
        {
            public enum D_tur
            {
                Bilinmeyen = 0x00,
                Vbyte = 0x01,
                Vshort = 0x02,
                Vushort = 0x03,
                Vint = 0x04,
                Vuint = 0x05,
                Vlong = 0x06,
                Vulong = 0x07,
                Vstring = 0x08,
                Vdate = 0x09,
                Vtime = 0x0A,
                Vcurrency = 0x0B
            }

            /// <summary>
            /// Unlike DegiskenTip.NumaraAl, an unknown name throws here, and inside the format
            /// reader that exception ends the constructor.
            /// </summary>
            public static int Bul(string DegiskenVeriTuruAdi)
            {
                return (int)Enum.Parse(typeof(D_tur), DegiskenVeriTuruAdi);
            }
        }

        /// <summary>
        /// Selects the checksum scheme in PaketChecksumKontrol: Yeni sums the raw bytes, and
        /// KantarYazilimi weights the last three characters of weight fields.
        /// </summary>
        public enum CheckSumTip
        {
            Yeni,
            KantarYazilimi
        }




        /// <summary>
        /// OtomatikDegerlendirme lets the scanning thread parse the buffer; ManualDegerlendirme
        /// keeps raw text for SeriTampon and pauses scanning.
        /// </summary>
        public enum SeriMod
        {
            OtomatikDegerlendirme,
            ManualDegerlendirme
        }

        /// <summary>
        /// Gelen seri veriyi parse etmesi için oluşturuldu.
        /// </summary>
        public List<Paket> Paketler = new List<Paket>();
        /// <summary>
        /// Kaydedilecek ve gönderilecek Packet'ları tutar.
        /// </summary>
        internal List<PaketGrup> PaketGruplari = new List<PaketGrup>();

        /// <summary>
        /// Received serial text waiting to be scanned; it is read, replaced and shortened only
        /// under sbufferSync.
        /// </summary>
        private StringBuilder sbuffer = new StringBuilder();
        /// <summary>
        /// Packets matched so far that have not yet been sent as a group; guarded by
        /// tmpPaketgrupSync.
        /// </summary>
        private PaketGrup tmpPaketgrup = new PaketGrup();

        /// <summary>
        /// Serializes the check-and-start of the scanning thread in onSeriVeriGeldi.
        /// </summary>
        private object paketThreadSync = new object();
        private object sbufferSync = new object();
        private object tmpPaketgrupSync = new object();

        /// <summary>
        /// Last index of a group that matched whole in the latest PaketGonder pass, or -1.
        /// </summary>
        private int eslesenindeks = -1;

        /// <summary>
        /// Name and save flag of the group matched in PaketGonder; they are copied onto the sent
        /// group and reset afterwards.
        /// </summary>
        private string paketadi = "";

        /// <summary>
        /// Number of packets the matched group still lacks, or -1.
        /// </summary>
        private int kalan;
        /// <summary>
        /// First position where the pending names differ from a group, or -1.
        /// </summary>
        private int farkNoktasi;
        private bool kaydet;

        public event PaketGrupGeldiDelegate onPaketGrupGeldi;
        public event HataOlduDelegate onHataOldu;
        public event UyariAlDelegate onUyariAl;
        /// <summary>
        /// First character of the current culture's decimal separator, read once when the type is
        /// initialized; OlcumNoktaDuzelt and the weight and tare fields use it.
        /// </summary>
        private static char OndalikAyraci = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

        /// <summary>
        /// Set by Dispose; the scanning loop checks it once per pass.
        /// </summary>
        private bool exitThread = false;

        /// <summary>
        /// Flush timer: when it fires, onPaketTimeout sends the pending packets even if their group
        /// is incomplete.
        /// </summary>
        private System.Threading.Timer PaketTimer;
        private bool PaketBekle = false;

        /// <summary>
        /// İndikatör'den seri alibi(kanıt raporu) aldığında yazılacak tampon dizi
        /// </summary>
        private string abuffer;

        /// <summary>
        /// Last Kimlik value parsed; it tags the pending group.
        /// </summary>
        private int Son_ID = 0;

        private SeriMod Mod = SeriMod.OtomatikDegerlendirme;

        /// <summary>
        /// th stays set after the first start, so at most one scanning thread runs per instance.
        /// </summary>
        private Thread tPaketBul;
        private ThreadStart th;


        /// <summary>
        /// Off by default, in which case every packet passes the checksum step.
        /// </summary>
        private bool Checksum_kontrol = false;
        private CheckSumTip Checksum_tip = CheckSumTip.Yeni;

        private bool id_kontrol = false;

        #endregion Öğeler

        #region Erişimciler

        public bool ChecksumKontrol
        {
            get { return Checksum_kontrol; }
            set { Checksum_kontrol = value; }
        }
        public CheckSumTip CheckSumHesaplamaYontemi
        {
            get { return Checksum_tip; }
            set { Checksum_tip = value; }
        }

        public bool IDKontrol
        {
            get { return id_kontrol; }
            set { id_kontrol = value; }
        }

        /// <summary>
        /// Gelen seri verinin ayrıştırma modu:
        /// OtomatikDegerlendirme ise paketler otomatik çözülür,
        /// ManualDegerlendirme ise gelen veri tamponda tutulur.
        /// </summary>

        public SeriMod SMod
        {
            get { return Mod; }
            set { Mod = value; }
        }

        /// <summary>
        /// Protokol.PaketGrupGeldi olayını tanımlayan delegate'dir.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PaketGrupGeldiDelegate(object sender, EventArgs e);

        /// <summary>
        /// Protokol.onHataOldu olayını tanımlayan delegate'dir.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void HataOlduDelegate(object sender, EventArgs e);

        /// <summary>
        /// UyariVer raises onUyariAl with the warning text as sender, as HataYaz does for
        /// onHataOldu.
        /// </summary>
        public delegate void UyariAlDelegate(object sender, EventArgs e);

        #endregion Erişimciler

        #region Genel Metodlar

        /// <summary>
        /// Bellek temizleme ve iş parçacığını durdurma.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches all event handlers, so later errors and groups raise nothing, and sets
        /// exitThread, which ends the scanning loop after its current pass.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                onPaketGrupGeldi = null;
                onHataOldu = null;
                onUyariAl = null;

                exitThread = true;
            }
        }

        #endregion Genel Metodlar

        #region Constructor metodları

        internal cProtokol()
        {
            // The timer starts at once and is set to repeat every PAKET_TIMEOUT ms, but each
            // firing runs onPaketTimeout, which stops it; after that it fires only when
            // PaketGonder arms it as a one-shot wait.
            PaketTimer = new System.Threading.Timer(this.onPaketTimeout);
            PaketTimer.Change(0, cProtokol.PAKET_TIMEOUT);
        }

        /// <summary>
        /// Paket format dosyasını okur ve Paket/PaketGrup değişkenlerini doldurur.
        /// </summary>
        /// <param name="girisFormatDosyasi">XML format dosyasının tam sürücü/dosya adı</param>
        internal cProtokol(string girisFormatDosyasi) : this()
        {
            // Reads the format file in one forward pass. Degisken, Paket and PaketGrup elements
            // open a new temporary object, and text inside Baslangic, Uzunluk and Deger fills the
            // current field. Closing tags add the field to its packet, the validated packet to
            // Paketler and the group to PaketGruplari. No handler can be attached before the
            // constructor returns, so HataYaz calls made here raise nothing.
            string okunan = string.Empty;
            // True when the most recently opened element was self-closing; it is checked when a
            // Degisken closes.
            bool bosmu = false;
            XmlTextReader reader;
            PaketDegisken dTmp = new PaketDegisken();
            Paket pTmp = new Paket();
            PaketGrup pgTmp = new PaketGrup();
            XMLOkuma_Durum xOkumaBayrak = XMLOkuma_Durum.Bilinmiyor;

            reader = new XmlTextReader(girisFormatDosyasi);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;
            // Disposing the reader closes the file, also when reading it throws.
            using (reader)
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // A self-closing element produces no EndElement and is not dispatched by
                        // name, so an empty Degisken, Paket or PaketGrup adds nothing.
                        if (reader.IsEmptyElement)
                        {
                            bosmu = true;
                        }
                        else
                        {
                            bosmu = false;
                            switch (reader.Name)
                            {
                                case XMLElemanAdlari.Degisken:
                                    // The new field receives the text of the Baslangic, Uzunluk
                                    // and Deger elements that follow, until the next Degisken
                                    // opens.
                                    dTmp = new PaketDegisken();

                                    if (reader.HasAttributes)
                                    {
                                        for (int i = 0; i < reader.AttributeCount; i++)
                                        {
                                            reader.MoveToAttribute(i);
                                            if (reader.Name == DegiskenOzellikleri.Ad)
                                            {
                                                // An unknown name maps to Bilinmeyen.
                                                dTmp.Tip = (DegiskenTip.D_tip)DegiskenTip.NumaraAl(reader.Value);
                                            }
                                            else if (reader.Name == DegiskenOzellikleri.Tip)
                                            {
                                                dTmp.Tur = (DegiskenVeritur.D_tur)DegiskenVeritur.Bul(reader.Value);
                                            }
                                        }
                                        if (!dTmp.Gecerlimi())
                                        {
                                            HataYaz(dTmp.Tip.ToString() + " XML değişken tanımda hata var.");
                                        }
                                    }
                                    else
                                    {
                                        HataYaz("XML değişken tanımda hata var.");
                                    }
                                    break;
                                case XMLElemanAdlari.Paket:
                                    // Only the ad attribute is accepted; each other attribute is
                                    // reported through HataYaz.
                                    pTmp = new Paket();
                                    if (reader.HasAttributes)
                                    {
                                        for (int i = 0; i < reader.AttributeCount; i++)
                                        {
                                            reader.MoveToAttribute(i);
                                            if (reader.Name == "ad")
                                            {

                                                pTmp.Ad = reader.Value;
                                            }
                                            else
                                            {
                                                HataYaz("XML paket tanımı hatalı.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        HataYaz("XML paket tanımda hata var.");
                                    }
                                    break;
                                case XMLElemanAdlari.PaketGrup:
                                    // From here each text node is taken as a packet name of this
                                    // group, until another routing element opens.
                                    xOkumaBayrak = XMLOkuma_Durum.PaketGrupOkuma;
                                    pgTmp = new PaketGrup();
                                    if (reader.HasAttributes)
                                    {
                                        for (int i = 0; i < reader.AttributeCount; i++)
                                        {
                                            reader.MoveToAttribute(i);
                                            if (reader.Name == "ad")
                                            {
                                                pgTmp.Ad = reader.Value;
                                            }
                                            else if (reader.Name == PaketGrupOzellik.Kaydet)
                                            {
                                                // bool.Parse accepts only true or false, in any
                                                // letter case; other text throws and ends the
                                                // constructor.
                                                pgTmp.KaydedilecekMi = bool.Parse(reader.Value);
                                            }
                                        }
                                    }
                                    break;
                                case XMLElemanAdlari.Baslangic: xOkumaBayrak = XMLOkuma_Durum.BaslangicBaytOkuma;
                                    break;
                                case XMLElemanAdlari.Deger: xOkumaBayrak = XMLOkuma_Durum.DegerOkuma;
                                    break;
                                case XMLElemanAdlari.Uzunluk: xOkumaBayrak = XMLOkuma_Durum.UzunlukOkuma;
                                    break;
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (reader.Name)
                        {
                            case XMLElemanAdlari.Degisken:
                                // A field is kept only if the last opened element was not
                                // self-closing.
                                if (!bosmu)
                                {
                                    pTmp.Degiskenler.Add(dTmp);
                                }
                                break;
                            case XMLElemanAdlari.Paket:
                                // Gecerlimi sets Tip and clears middle markers, and Sirala orders
                                // fields by offset for Uzunluk and PaketCoz; a packet that fails
                                // is reported and dropped.
                                if (pTmp.Gecerlimi())
                                {
                                    pTmp.Sirala();
                                    Paketler.Add(pTmp);

                                }
                                else
                                {
                                    HataYaz(pTmp.Ad + " XML paketi geçersiz.");
                                }

                                break;
                            // Groups are stored without checks; PaketGonder reads their first
                            // packet name.
                            case XMLElemanAdlari.PaketGrup: PaketGruplari.Add(pgTmp);
                                break;
                        }
                        break;
                    case XmlNodeType.Text:
                        switch (xOkumaBayrak)
                        {
                            case XMLOkuma_Durum.BaslangicBaytOkuma:
                                // Offsets and lengths must be whole numbers from 0 to 255;
                                // anything else becomes 0.
                                if (!byte.TryParse(reader.Value, out dTmp.BaslangicBayt))
                                {
                                    dTmp.BaslangicBayt = 0;
                                } break;
                            case XMLOkuma_Durum.UzunlukOkuma:
                                if (!byte.TryParse(reader.Value, out dTmp.Uzunluk))
                                {
                                    dTmp.Uzunluk = 0;
                                }
                                break;
                            case XMLOkuma_Durum.DegerOkuma:
                                // Each Deger element adds one alternative marker value, and
                                // PaketBul tries all of them.
                                dTmp.Deger.Add(reader.Value); break;
                            case XMLOkuma_Durum.PaketGrupOkuma: pgTmp.PaketEkle(reader.Value);
                                break;
                        }
                        break;

                    case XmlNodeType.Attribute:
                        break;
                }
            }
        }

        #endregion Constructor metodları

        #region seri data işleme metodları

        internal void onSeriVeriGeldi(object sender, EventArgs e)
        {
            // sender must be a ComObject; any other type throws here. The buffer is shared with
            // the scanning thread and SeriTampon, so it is touched only under sbufferSync.
            lock (sbufferSync)
            {
                this.sbuffer.Append(((ComObject)sender).sData);
            }
            // In automatic mode the sender's text is cleared so it is not appended twice, and the
            // scanning thread is started on the first call only.
            if (Mod == SeriMod.OtomatikDegerlendirme)
            {
                ((ComObject)sender).sData = "";
                lock (paketThreadSync)
                {
                    if (this.th != null)
                    {
                        return;
                    }
                    th = new ThreadStart(PaketBul);
                    tPaketBul = new Thread(th);
                    tPaketBul.Start();
                }
            }
            else if (Mod == SeriMod.ManualDegerlendirme)
            {
                // In manual mode the buffer is replaced by the sender's current text, so it holds
                // that text alone for SeriTampon.
                lock (sbufferSync)
                {
                    this.sbuffer = new StringBuilder();
                    this.sbuffer.Append(((ComObject)sender).sData);
                }
            }
        }

        /// <summary>
        /// Returns the buffered text and empties the buffer in one locked step, so each piece is
        /// handed out once.
        /// </summary>
        public string SeriTampon
        {
            get
            {
                string sonuc;
                lock (sbufferSync)
                {
                    sonuc = this.sbuffer.ToString();
                    this.sbuffer = new StringBuilder();
                }
                return sonuc;
            }
        }

        /// <summary>
        /// Plain holder for report text, with no locking.
        /// </summary>
        internal string AlibiTampon
        {
            get
            {
                return abuffer;
            }
            set
            {
                abuffer = value;
            }
        }

        /// <summary>
        /// Runs on the scanning thread until Dispose. The window sizes tried range from minpaket to
        /// maxpaket, taken from packet lengths: lengths 22 then 18 give maxpaket 22 and minpaket
        /// 21, then 17. With no packets the range is empty and nothing is matched.
        /// </summary>
        internal void PaketBul()
        {
            int maxpaket = 0;
            int minpaket = 1000;
            foreach (Paket tmppaket in Paketler)
            {
                if (tmppaket.Uzunluk > maxpaket)
                {
                    maxpaket = tmppaket.Uzunluk;
                }
                if (tmppaket.Uzunluk < minpaket)
                {
                    minpaket = tmppaket.Uzunluk - 1;
                }
            }

            while (!exitThread)
            {
                // The pause sets the scan pace. It is taken before sbufferSync, so that
                // onSeriVeriGeldi can add to the buffer meanwhile.
                Thread.Sleep(200);

                lock (sbufferSync)
                {

                    // Scanning happens only in automatic mode; in manual mode the loop keeps
                    // sleeping.
                    if (Mod == SeriMod.OtomatikDegerlendirme)
                    {
                        if (string.IsNullOrEmpty(this.sbuffer.Length.ToString()))
                        {
                            continue;
                        }
                        // Too little text for any window, so the loop waits for the next pass.
                        if (this.sbuffer.Length < minpaket)
                        {
                            continue;
                        }
                        string temp = string.Empty;
                        int i = 0;
                        int depoindeks = 0;
                        int tindeks = 0;
                        bool paketBulundu = true;
                        // After every match the buffer has been cut, so the scan restarts from its
                        // beginning until a full pass finds nothing.
                        while (paketBulundu)
                        {
                            paketBulundu = false;
                            // i is the window start in the buffer and x its length; every start is
                            // tried with every length, shortest first.
                            for (i = 0; i < this.sbuffer.Length && !paketBulundu; i++)
                            {
                                for (int x = minpaket; x <= maxpaket && i + x <= this.sbuffer.Length && !paketBulundu; x++)
                                {
                                    temp = this.sbuffer.ToString(i, x);
                                    depoindeks = -1;
                                    tindeks = -1;

                                    foreach (Paket lpaket in Paketler)
                                    {
                                        switch (lpaket.Tip)//sbuffer dolaşılarak paketlerin ilk değişkeninden başlar bulamazsa bir sonakine geçer
                                        {
                                            case Paket.PaketTip.BaslangicBitisVar:
                                                int tmpdegsay;
                                                for (tmpdegsay = 0; tmpdegsay < lpaket.Degiskenler[0].Deger.Count; tmpdegsay++)
                                                {
                                                    // Start markers are tried in order, and the first
                                                    // one found in the window is used even if no end
                                                    // marker follows it.
                                                    depoindeks = temp.IndexOf(lpaket.Degiskenler[0].DegerAl(tmpdegsay));
                                                    if (depoindeks > -1)
                                                    {
                                                        for (int tmpdegsay2 = 0; tmpdegsay2 < lpaket.Degiskenler[lpaket.Degiskenler.Count - 1].Deger.Count; tmpdegsay2++)
                                                        {
                                                            // End markers are searched from the start marker on;
                                                            // the search stops at the first alternative found
                                                            // past position 0, and otherwise tindeks keeps the
                                                            // last alternative's result.
                                                            tindeks = temp.IndexOf(lpaket.Degiskenler[lpaket.Degiskenler.Count - 1].DegerAl(tmpdegsay2), depoindeks);
                                                            if (tindeks > 0)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        break;

                                                    }

                                                }
                                                if (depoindeks != -1 && tindeks != -1)
                                                {
                                                    // The markers must frame exactly one packet: a start
                                                    // at 3, an end marker at 20 and a 2-character last
                                                    // field give 20 - 3 + 2 = 19, which must equal the
                                                    // packet's Uzunluk.
                                                    byte HesaplananUzunluk = (byte)(tindeks - depoindeks + lpaket.BitisDegiskenUzunluk);
                                                    if (HesaplananUzunluk == lpaket.Uzunluk)
                                                    {
                                                        // The matched text goes into the shared definition
                                                        // object, which PaketCoz then reads.
                                                        lpaket.RawData = temp.Substring(depoindeks, HesaplananUzunluk);

                                                        if (Mod == SeriMod.OtomatikDegerlendirme)
                                                        {
                                                            PaketCoz(lpaket);
                                                        }
                                                        // Everything up to the end of the packet is removed,
                                                        // including any text before it: i = 5, tindeks = 20
                                                        // and a last field of 2 remove the first 27
                                                        // characters.
                                                        int atlanacakpaketsayisi = i + tindeks + lpaket.BitisDegiskenUzunluk;
                                                        this.sbuffer = sbuffer.Remove(0, atlanacakpaketsayisi);
                                                        paketBulundu = true;
                                                    }
                                                }


                                                break;
                                        }

                                        if (paketBulundu)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Gelen seri verideki paketi çözmek için kullanılan fonksiyondur.
        /// </summary>
        /// <param name="p">Gelen seri string'i.</param>
        internal void PaketCoz(Paket p)
        {
            // The group may be replaced or added to only while the timer's flush is kept out.
            Monitor.Enter(tmpPaketgrupSync);
            // Any exception, such as RawData too short for a field or a Kimlik that is not an
            // integer, ends work on this packet without an error event.
            try
            {
                foreach (PaketDegisken d in p.Degiskenler)
                {
                    // Each field's value is cut from RawData at its offset and length.
                    d.SimdikiDeger = p.RawData.Substring(d.BaslangicBayt, d.Uzunluk);

                    if (d.Tip == DegiskenTip.D_tip.Kimlik)
                    {
                        // A new indicator number with packets still pending starts a new group,
                        // and the pending ones are discarded unsent: pending packets from number 3
                        // are dropped when a packet from number 4 arrives.
                        Son_ID = int.Parse(d.SimdikiDeger);
                        if (tmpPaketgrup.IndikatorNo != Son_ID && tmpPaketgrup.PaketSayi != 0)
                        {
                            tmpPaketgrup = new PaketGrup();
                        }
                    }
                    else if (d.Tip == DegiskenTip.D_tip.Agirlik || d.Tip == DegiskenTip.D_tip.Dara)
                    {
                        // A weight of 12.5 becomes 12,5 where the culture uses a comma, so it
                        // parses under current-culture rules.
                        d.SimdikiDeger = d.SimdikiDeger.Replace('.', OndalikAyraci);
                    }

                }
                // A packet that fails the checksum is dropped; the reason has already been
                // reported.
                if (!PaketChecksumKontrol(p))
                {
                    return;
                }
                tmpPaketgrup.IndikatorNo = Son_ID;
                // The definition object itself is queued, so its RawData and field values are
                // those of the latest match of that kind.
                tmpPaketgrup.PaketEkle(p);
                // PaketGonder locks tmpPaketgrupSync again, which the monitor allows because this
                // thread already holds it.
                PaketGonder(false);
            }
            catch(Exception)
            {

            }
            finally
            {
                Monitor.Exit(tmpPaketgrupSync);
            }
        }

        /// <summary>
        /// Paketin checksumının kontrol edildiği fonksiyon.
        /// </summary>
        /// <param name="p"></param>
        private bool PaketChecksumKontrol(Paket p)
        {
            int ChecksumDegeri = 0;
            byte ChecksumBayti = 0x00;
            if (!Checksum_kontrol)
            {
                return true;
            }
            // IBM857 is a single-byte code page, so data has one byte per character of RawData, at
            // the same indexes.
            byte[] data = Encoding.GetEncoding(Genel.TEMGenel.Encodings.IBM857).GetBytes(p.RawData);
            string cksumdegeri = "";
            // If several ChkSum fields exist, the last one's value is used.
            foreach (PaketDegisken tmpd in p.Degiskenler)
            {
                if (tmpd.Tip == DegiskenTip.D_tip.ChkSum)
                {
                    cksumdegeri = tmpd.SimdikiDeger;
                }
            }
            // A packet without a checksum value fails whenever checking is on.
            if (string.IsNullOrEmpty(cksumdegeri))
            {
                HataYaz("Checksum verisi bulunamadı");
                return false;
            }

            // Each weight field adds its last three characters weighted 2, 3 and 7, and the byte
            // three from the end of the raw data must bring the low eight bits to zero. Example:
            // characters with codes 48, 49 and 50 give 96 + 147 + 350 = 593, whose low byte is 81,
            // so a byte of 175 passes.
            if (Checksum_tip == CheckSumTip.KantarYazilimi)
            {
                int j;

                //paketteki değişkenleri dolaşmak için.
                foreach (PaketDegisken tmppdegisken in p.Degiskenler)
                {

                    j = tmppdegisken.BaslangicBayt + tmppdegisken.Uzunluk;
                    if (tmppdegisken.Tip == DegiskenTip.D_tip.Agirlik)
                    {
                        ChecksumDegeri += (2 * p.RawData[j - 3]) + (3 * p.RawData[j - 2]) + (7 * p.RawData[j - 1]);
                    }
                }
                ChecksumBayti = data[p.RawData.Length - 3];

                if ((0xFF & (ChecksumDegeri + ChecksumBayti)) != 0)
                {
                    HataYaz("Checksum hatası");
                    return false;
                }
            }
            else
            {
                // Yeni sums all bytes before the checksum text and the last two characters: a
                // 20-byte packet with a 2-digit checksum sums bytes 0 to 15.
                for (int i = 0; i < data.Length - cksumdegeri.Length - 2; i++)
                {
                    ChecksumDegeri += data[i];
                }
                try
                {
                    // The checksum text is read as hexadecimal; text that does not parse leaves 0.
                    ChecksumBayti = (byte)Convert.ToInt32(cksumdegeri, 16);
                }
                catch { }
                // A single hex digit is compared with the low four bits of the sum, so a sum of
                // 0x1A3 needs 3.
                if (cksumdegeri.Length == 1)
                {
                    if ((ChecksumDegeri & 0xF) != ChecksumBayti)
                    {
                        HataYaz("Checksum hatası");
                        return false;
                    }
                }
                else
                {
                    // Otherwise the checksum and the sum must add to a multiple of 256: a sum of
                    // 0x1A3 needs 5D, since 0x5D + 0x1A3 = 0x200.
                    if ((byte)(ChecksumBayti + ChecksumDegeri) != 0)
                    {
                        HataYaz("Checksum hatası");
                        return false;
                    }

                }




            }
            return true;
        }

        /// <summary>
        /// cProtokol sınıfının tmpPaketGrubu'nu gönderen metod.
        /// </summary>
        /// <param name="TamponTemizle">Tamamlanmamış paketlerin de gönderilip tamponun temizlenmesi.</param>
        private void PaketGonder(bool TamponTemizle)
        {
            // Runs under tmpPaketgrupSync, called from PaketCoz and from the timer. It drops
            // pending packets that start no group and finds the longest group the pending names
            // fit. It then waits for missing packets, drops a diverging start and retries, or
            // moves packets into tmppg and raises onPaketGrupGeldi with it. TamponTemizle true
            // sends an incomplete group instead of waiting.
            PaketGrup tmppg;
            lock (tmpPaketgrupSync)
            {
                tmppg = new PaketGrup();
                // With nothing pending, the timer is left as it was.
                if (tmpPaketgrup.PaketSayi == 0)
                {
                    return;
                }
                // The timer is stopped here and armed again below only when more packets are
                // expected.
                PaketTimer.Change(Timeout.Infinite, 0);
                bool baslangicBulundu = false;
                // Leading packets whose name begins no group are removed one by one, each
                // reported; the loop ends when the first one begins a group or none are left.
                while (true)
                {
                    foreach (PaketGrup grup in PaketGruplari)
                    {//PaketGruplarına tmppgrup'te tutulan ilk pakette başlanıyor, ilk paketle eşleşen paket yoksa alakasız bir paket geldiğinden kuyruktan siliyor.
                        if (tmpPaketgrup[0].Ad == grup.Paketler[0].Ad)
                        {
                            baslangicBulundu = true;
                            break;
                        }
                    }
                    if (baslangicBulundu)
                    {
                        break;
                    }
                    HataYaz("Başlangıç paketi bulunamadı.");
                    tmpPaketgrup.PaketSil(0);

                    if (tmpPaketgrup.PaketSayi == 0)
                    {
                        break;
                    }
                }
                if (!baslangicBulundu)
                {
                    return;
                }

                // The longest groups are tried first, so the most complete match wins.
                PaketGruplari.Sort();
                // The outcome fields are reset on every call, recursive ones included.
                kalan = -1;
                farkNoktasi = -1;
                eslesenindeks = -1;
                bool farkBulundu = false;
                foreach (PaketGrup tmppg2 in PaketGruplari)
                {
                    int index = 0;
                    // Pending names and group names are compared position by position.
                    for (index = 0; index < tmppg2.PaketSayi; index++)
                    {
                        if (tmpPaketgrup.PaketSayi > index)
                        {
                            // The first differing position is kept in farkNoktasi and ends the
                            // search, unless it is position 0: that group does not apply at all.
                            if (tmpPaketgrup[index].Ad != tmppg2.Paketler[index].Ad)
                            {
                                farkNoktasi = index;
                                //En uygun grup bulundu
                                //kalan paketler gözetim değil ise silinir.
                                farkBulundu = true;
                                break;
                            }
                            else
                            {
                                // Each matching position records this group's name and save flag,
                                // so they reflect the last group compared.
                                paketadi = tmppg2.Ad;
                                this.kaydet = tmppg2.KaydedilecekMi;
                            }
                        }
                        else
                        {
                            // The buffered packets are a prefix of this group and more are
                            // expected: the search ends, and below either the timer is armed or,
                            // on its flush, they are sent as they are.
                            paketadi = tmppg2.Ad;
                            this.kaydet = tmppg2.KaydedilecekMi;
                            // Example: a 4-packet group with 2 matching pending packets gives
                            // kalan 2.
                            kalan = tmppg2.PaketSayi - index;
                            break;
                            //En uygun grup bulundu fakat daha paketler tamamlanmamış
                        }
                    }
                    // A difference after position 0, or a group still waiting, ends the search; a
                    // difference at position 0 moves on to the next group.
                    if ((farkBulundu && farkNoktasi > 0) || kalan > 0)
                    {
                        break;
                    }
                    if (index > 0)
                    {
                        // This group matched whole. Groups are tried longest first, so it is the
                        // one sent, and a shorter group with the same start does not rename it.
                        eslesenindeks = index - 1;
                        break;
                    }
                }
                // Still waiting and not flushing: a one-shot wait is armed and nothing is sent
                // yet.
                if (!TamponTemizle && kalan > 0)
                {
                    //Paket göndermek için geçen süreyi belirliyorum.
                    PaketTimer.Change(PAKET_TIMEOUT, Timeout.Infinite);
                    return;
                }
                // A group's start matched but then diverged, and no group matched whole: the
                // packets before the difference are dropped and the rest is tried again. Example:
                // pending A,B,X against group A,B,C drops A and B and retries with X.
                if (farkNoktasi > 0 && kalan == -1 && eslesenindeks == -1)
                {
                    for (; farkNoktasi >= 1; farkNoktasi--)
                    {
                        tmpPaketgrup.PaketSil(0);
                    }
                    PaketGonder(TamponTemizle);
                }
                else if (farkNoktasi > eslesenindeks && eslesenindeks > -1)
                {
                    for (int i = 0; i < farkNoktasi; i++)
                    {
                        tmppg.PaketEkle(tmpPaketgrup[i]);

                    }
                    for (; farkNoktasi > 0; farkNoktasi--)
                    {
                        tmpPaketgrup.PaketSil(0);
                    }
                }
                else
                {
                    // Otherwise every pending packet is sent and the pending group emptied, as for
                    // a whole match such as A,B against group A,B or an incomplete group on a
                    // timer flush.
                    for (int i = 0; i < tmpPaketgrup.PaketSayi; i++)
                    {
                        tmppg.PaketEkle(tmpPaketgrup[i]);
                    }
                    for (; tmpPaketgrup.PaketSayi > 0; farkNoktasi--)
                    {
                        tmpPaketgrup.PaketSil(0);
                    }

                }

                // The event runs while tmpPaketgrupSync is held; sender is the sent group and
                // carries the matched group's name and save flag and the indicator number.
                if (onPaketGrupGeldi != null && tmppg.PaketSayi > 0)
                {
                    tmppg.Ad = paketadi;
                    tmppg.KaydedilecekMi = this.kaydet;
                    tmppg.IndikatorNo = tmpPaketgrup.IndikatorNo;
                    if (onPaketGrupGeldi != null)
                    {
                        Genel.TEMGenel.OlayCalistir(onPaketGrupGeldi, tmppg, new EventArgs());
                    }
                    // Reset so the next group does not inherit this name or flag.
                    paketadi = "";
                    kaydet = false;
                }
            }
        }

        /// <summary>
        /// Paket tamponunda unutulmuş kalmış kullanılmayan paketlerin temizlendiği metod
        /// </summary>
        /// <param name="sender"></param>
        private void onPaketTimeout(object sender)
        {
            // Runs on a thread-pool thread: it stops the timer and flushes with TamponTemizle
            // true, so an incomplete pending group is sent as it is.
            PaketTimer.Change(Timeout.Infinite, 0);
            PaketBekle = false;
            PaketGonder(true);
        }

        #endregion seri data işleme metodları


        #region İndikatör'den Alibi alma metodları

        public void AlibiOkumaIptal(ComObject co)
        {
            // Only a manual-mode read can be cancelled, and cancelling also returns the instance
            // to automatic parsing.
            if (Mod == SeriMod.ManualDegerlendirme)
            {
                co.BeklemeIptal();
                Mod = SeriMod.OtomatikDegerlendirme;
            }
            else
            {
                Genel.TEMGenel.ShowErrorMessage("Haberleşme '" + Mod + "' kipinde.\nŞu anda kanıt raporu alamazsınız.", "HATA");
            }

        }

        public string AlibiDegerlendir(string buff)
        {
            // Turns a stored-record report into readable text. The report needs the start marker,
            // then a header of 16-character records ending at the success marker, then, after the
            // next line break, 15-character records each followed by one separator character. An
            // error marker, a short header or a missing success marker throws; a missing start
            // marker is shown as an error and gives an empty string.
            string sonuc = "";
            // The port decoded the indicator's bytes with IBM857; they are turned back and read
            // one character per byte, so each character's value is the byte's value.
            buff = Encoding.GetEncoding(Genel.TEMGenel.Encodings.iso_8859_1).GetString(Encoding.GetEncoding(Genel.TEMGenel.Encodings.IBM857).GetBytes(buff));
            if (buff.IndexOf(Genel.TEMGenel.SeriHaberlesme.ALIBI_HATASI) >= 0)
            {
                throw new Exception("İndikatör kanıt raporu hatası verdi.");
            }
            else
            {
                int i = buff.IndexOf("A" + Genel.TEMGenel.SeriHaberlesme.CRLF);
                if (i < 0)
                {
                    Genel.TEMGenel.ShowErrorMessage("Alibi raporu başlangıcı bulunamadı.", "HATA", "AlibiDegerlendir");
                    return string.Empty;
                }
                else
                {
                    // Drops everything up to three characters past the start marker's position.
                    buff = buff.Substring(i + 3);

                    int bufferson = 0;

                    if ((bufferson = buff.IndexOf(Genel.TEMGenel.SeriHaberlesme.ALIBI_BASARILI)) > -1)
                    {
                        string basliktmp = buff.Substring(0, bufferson);
                        ArrayList baslik = new ArrayList();

                        int c = 0;
                        // Header records are 16 characters long; fewer than three records throw.
                        while (basliktmp.Length > c * 16)
                        {
                            baslik.Add(basliktmp.Substring(c * 16, 16));
                            c++;
                        }
                        if (baslik.Count < 3)
                        {
                            throw new Exception("Alibi  başlığı eksik");
                        }

                        // Characters 2 to 5 of the first record must form an integer or int.Parse
                        // throws.
                        int anaolcum = int.Parse(baslik[0].ToString().Substring(2, 4));
                        // Decimal places come from the '.' in the second record: a '.' at index 6
                        // gives 4, which OlcumNoktaDuzelt uses as its insert position.
                        int ondalik = baslik[1].ToString().IndexOf('.') - 2;
                        if (ondalik < 0)
                        {
                            throw new Exception("Alibi örnek ölçüm değeri yanlış");
                        }
                        // The unit text is characters 9 and 10 of the second record.
                        string birim = baslik[1].ToString().Substring(9, 2);

                        ArrayList icerik = new ArrayList();
                        // Records start two characters past the line break that follows the
                        // success marker.
                        int sonalibipaketbasi = buff.IndexOf(Genel.TEMGenel.SeriHaberlesme.CRLF, bufferson) + 2;//son indexofin 2 bit sonrası
                        string icerikgecici = buff.Substring(sonalibipaketbasi, buff.Length - sonalibipaketbasi);
                        c = 0;
                        // Each record is 15 characters long; the 16th, a separator, is skipped.
                        while (icerikgecici.Length > 15)
                        {
                            icerik.Add(icerikgecici.Substring(0, 15));
                            icerikgecici = icerikgecici.Substring(16);
                            c++;
                        }

                        sonuc = "\tKanıt Hafızası Raporu  " + System.DateTime.Now.ToString();
                        foreach (object fiscoz in icerik)
                        {

                            // Characters 0 to 2 of a record give the receipt number, read as three
                            // bytes by UcBaytTOInt32.
                            int fisno = Genel.TEMGenel.UcBaytTOInt32((byte)fiscoz.ToString()[0], (byte)fiscoz.ToString()[1], (byte)fiscoz.ToString()[2]);
                            int tarih = 0;
                            // Header records from the third on each hold a date in characters 0 to
                            // 2 and a first receipt number in 3 to 5; searching from the last, the
                            // first record whose number is not above this receipt gives the date.
                            // Example: records starting at receipts 1 and 50 date receipt 60 by
                            // the second and receipt 10 by the first; with no match the date is 0.
                            for (int i2 = baslik.Count - 1; i2 >= 2; i2--)
                            {
                                int fistmp = Genel.TEMGenel.UcBaytTOInt32((byte)baslik[i2].ToString()[3], (byte)baslik[i2].ToString()[4], (byte)baslik[i2].ToString()[5]);
                                if (fistmp <= fisno)
                                {
                                    tarih = Genel.TEMGenel.UcBaytTOInt32((byte)baslik[i2].ToString()[0], (byte)baslik[i2].ToString()[1], (byte)baslik[i2].ToString()[2]);
                                    break;

                                }
                            }

                            // Unit price, gross weight and tare come from characters 3-5, 6-8 and
                            // 9-11; character 12 is the PLU number.
                            decimal birimfiyat = Genel.TEMGenel.UcBaytTOInt32((byte)fiscoz.ToString()[3], (byte)fiscoz.ToString()[4], (byte)fiscoz.ToString()[5]);
                            decimal brutagirlik = Genel.TEMGenel.UcBaytTOInt32((byte)fiscoz.ToString()[6], (byte)fiscoz.ToString()[7], (byte)fiscoz.ToString()[8]);
                            string brutmetin = OlcumNoktaDuzelt(brutagirlik, ondalik);
                            // The gross weight gets its decimal point and is parsed back with the
                            // same culture separator.
                            brutagirlik = decimal.Parse(brutmetin);

                            int dara = Genel.TEMGenel.UcBaytTOInt32((byte)fiscoz.ToString()[9], (byte)fiscoz.ToString()[10], (byte)fiscoz.ToString()[11]);
                            string darametin = OlcumNoktaDuzelt(dara, ondalik);

                            // The date prints as 12/34/56 for 123456, and the price is kept in
                            // hundredths; total = price / 100 * (gross - tare), so price 1250,
                            // gross 1.500 and tare 0.100 give 0017.50.
                            sonuc = sonuc + "\r\nFiş no        : " + fisno.ToString()
                                + "\r\nTarih         : " + tarih.ToString("00/00/00")
                                + "\r\nPLU           : " + ((byte)fiscoz.ToString()[12]).ToString()
                                + "\r\nBirim Fiyat   : " + (birimfiyat / 100).ToString("0.00")
                                + "\r\nBrüt Ağırlık  : " + brutmetin + " " + birim
                                + "\r\nDara          : " + darametin + " " + birim
                                + "\r\nToplam Tutar  : " + (birimfiyat / 100 * (brutagirlik - decimal.Parse(darametin))).ToString("0000.00")
                                + "\r\n";
                        }
                        return sonuc;
                    }
                    else
                    {
                        throw new Exception("Kanıt hafızası boş veya rapor doğru alınamadı.");
                    }
                }
            }

        }

        #endregion İndikatör'den Alibi alma metodları


        #region Seri cevap metodları


        internal static string OlcumNoktaDuzelt(decimal Sayi, int OndalikHane)
        {
            // Pads to six digits and inserts the culture separator at OndalikHane: 1234 with 4
            // gives 0012.34 where the separator is a dot. Longer numbers keep all their digits,
            // and an insert position past the end throws.
            string sonuc = Sayi.ToString("000000");
            sonuc = sonuc.Insert(OndalikHane, OndalikAyraci.ToString());
            return sonuc;
        }

        
        #endregion Seri cevap metodları

        #region Olay İşleyiciler

        internal void HataYaz(string Hata)
        {
            // Raises onHataOldu with the message text as sender; with no handler the message is
            // discarded.
            if (onHataOldu != null)
            {
                Genel.TEMGenel.OlayCalistir(onHataOldu, Hata, new EventArgs());
            }
        }

        internal void UyariVer(string Uyarı)
        {
            // Same as HataYaz, but for onUyariAl.
            if (onUyariAl != null)
            {
                Genel.TEMGenel.OlayCalistir(onUyariAl, Uyarı, new EventArgs());
            }
        }



        #endregion Olay İşleyiciler
    }
}
