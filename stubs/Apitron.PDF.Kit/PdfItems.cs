// Part of the stand-in for Apitron PDF Kit: reading PDFsharp's raw objects (references resolved,
// names without their slash, numbers of any kind as double).
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace Apitron.PDF.Kit
{
    internal static class PdfItems
    {
        /// <summary>The object an item stands for: a reference is followed, anything else returned as it is.</summary>
        public static PdfItem Resolve(PdfItem item)
        {
            return item is PdfReference reference ? reference.Value : item;
        }

        public static PdfDictionary Dictionary(PdfItem item)
        {
            return Resolve(item) as PdfDictionary;
        }

        public static PdfArray Array(PdfItem item)
        {
            return Resolve(item) as PdfArray;
        }

        public static PdfDictionary Dictionary(PdfDictionary dictionary, string key)
        {
            return dictionary != null && dictionary.Elements.TryGetValue(key, out PdfItem item) ? Dictionary(item) : null;
        }

        public static PdfArray Array(PdfDictionary dictionary, string key)
        {
            return dictionary != null && dictionary.Elements.TryGetValue(key, out PdfItem item) ? Array(item) : null;
        }

        /// <summary>A name's text without the leading slash, or null when the item is no name.</summary>
        public static string Name(PdfItem item)
        {
            switch (Resolve(item))
            {
                case PdfName name:
                    return PdfName.RemoveSlash(name.Value);
                case PdfNameObject nameObject:
                    return PdfName.RemoveSlash(nameObject.Value);
                default:
                    return null;
            }
        }

        public static string Name(PdfDictionary dictionary, string key)
        {
            return dictionary != null && dictionary.Elements.TryGetValue(key, out PdfItem item) ? Name(item) : null;
        }

        /// <summary>A string's text, or null when the item is no string.</summary>
        public static string Text(PdfItem item)
        {
            switch (Resolve(item))
            {
                case PdfString text:
                    return text.Value;
                case PdfStringObject textObject:
                    return textObject.Value;
                default:
                    return null;
            }
        }

        public static string Text(PdfDictionary dictionary, string key)
        {
            return dictionary != null && dictionary.Elements.TryGetValue(key, out PdfItem item) ? Text(item) : null;
        }

        /// <summary>An integer or real number, or null when the item is no number.</summary>
        public static double? Number(PdfItem item)
        {
            switch (Resolve(item))
            {
                case PdfInteger integer:
                    return integer.Value;
                case PdfLongInteger longInteger:
                    return longInteger.Value;
                case PdfReal real:
                    return real.Value;
                case PdfIntegerObject integerObject:
                    return integerObject.Value;
                case PdfLongIntegerObject longIntegerObject:
                    return longIntegerObject.Value;
                case PdfRealObject realObject:
                    return realObject.Value;
                default:
                    return null;
            }
        }

        public static double? Number(PdfDictionary dictionary, string key)
        {
            return dictionary != null && dictionary.Elements.TryGetValue(key, out PdfItem item) ? Number(item) : null;
        }

        /// <summary>The indirect object's number, or 0 for a direct object.</summary>
        public static int ObjectNumber(PdfObject obj)
        {
            return obj?.Reference?.ObjectNumber ?? 0;
        }
    }
}
