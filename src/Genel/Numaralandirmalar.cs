/*
 * Declares four internal enumerations: Diller with two values, Indikator and Yazici each numbered
 * 1 to 4, and MetinHizalama numbered 0 to 3.
 */
namespace Genel
{
    internal enum Diller
    {
        Turkce,
        Ingilizce
    }
    internal enum Indikator
    {
        Teb = 1,
        Meb = 2,
        Ege = 3,
        Sutcu = 4
    }
    internal enum Yazici
    {
        Ep50 = 1,
        EpsonLx300,
        ArgoxOs214,
        Lp50
    }

    internal enum MetinHizalama
    {
        Yok,
        Sola,
        Saga,
        Ortala
    }
}
