// Holders of the program's hidden strings. They are written only so the build links: no string is
// decoded and none is put in plain text (see README.md, "What cannot work here"). av.ari returns an
// empty string; LanguageSyntax and Identifiers give distinct opaque tokens.
using System.Linq;

namespace h
{
    public static class av
    {
        public static string ari(int n)
        {
            return string.Empty;
        }
    }
}

namespace j
{
    public static class ay
    {
        public static void asa()
        {
            BelviNo.Runtime.ModuleInitializer.Initialize();
        }
    }
}

namespace BelviNo
{
    public static class LanguageSyntax
    {
        public static readonly string[] StringLengths = Enumerable.Range(0, 64).Select(i => "\u2060" + i).ToArray();
    }

    public static class Identifiers
    {
        public static readonly string eight8 = "\u2060i1";
        public static readonly string eight0 = "\u2060i2";
        public static readonly string ten0 = "\u2060i3";
        public static readonly string eight7 = "\u2060i4";
        public static readonly string eight5 = "\u2060i5";
        public static readonly string nine = "\u2060i6";
        public static readonly string zero = "\u2060i7";
        public static readonly string nineteen9 = "\u2060i8";
    }
}
