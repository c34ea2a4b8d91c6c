// Part of the stand-in for Apitron PDF Kit: an optional content group's usage dictionary (/Usage),
// the hints on what the group's content is for, read from the PDF and written back on save.
using System.Linq;
using Apitron.PDF.Kit.FixedLayout.Content;
using PdfSharp.Pdf;

namespace Apitron.PDF.Kit.FixedLayout.OptionalContent
{
    /// <summary>
    /// The usage of an optional content group. Each property is null when the document names no
    /// value; Zoom holds the range of magnifications (minimum, maximum) at which the group is
    /// shown, by default 0 to infinity.
    /// </summary>
    public class OptionalContentUsage
    {
        public OptionalContentUsage()
        {
            Zoom = new[] { 0.0, double.PositiveInfinity };
        }

        /// <summary>The program that made the group (/CreatorInfo /Creator).</summary>
        public string Creator { get; set; }

        /// <summary>The kind of content the program made (/CreatorInfo /Subtype), e.g. Artwork or Technical.</summary>
        public string CreatorSubtype { get; set; }

        /// <summary>The state for export to other formats (/Export /ExportState).</summary>
        public OptionalContentGroupState? ExportState { get; set; }

        /// <summary>The state for printing (/Print /PrintState).</summary>
        public OptionalContentGroupState? PrintState { get; set; }

        /// <summary>The kind of printed content (/Print /Subtype), e.g. Trapping, PrintersMarks or Watermark.</summary>
        public string PrintSubtype { get; set; }

        /// <summary>The state for viewing (/View /ViewState).</summary>
        public OptionalContentGroupState? ViewState { get; set; }

        /// <summary>The people or bodies the content is meant for (/User /Name).</summary>
        public string[] UserNames { get; set; }

        /// <summary>What UserNames name (/User /Type): Ind, Ttl or Org.</summary>
        public string UserType { get; set; }

        /// <summary>The language of the content (/Language /Lang).</summary>
        public string Lang { get; set; }

        /// <summary>The page element the content is (/PageElement /Subtype): HF, FG, BG or L.</summary>
        public string PageElementSubtype { get; set; }

        /// <summary>Whether the group is preferred when its language only partly matches (/Language /Preferred).</summary>
        public bool? PreferredLang { get; set; }

        /// <summary>Minimum and maximum magnification (/Zoom /min, /max), 1 being 100%.</summary>
        public double[] Zoom { get; set; }

        /// <summary>Reads a /Usage dictionary; null gives an empty usage.</summary>
        internal static OptionalContentUsage Read(PdfDictionary usage)
        {
            var result = new OptionalContentUsage();
            if (usage == null)
            {
                return result;
            }
            PdfDictionary creator = PdfItems.Dictionary(usage, "/CreatorInfo");
            result.Creator = PdfItems.Text(creator, "/Creator");
            result.CreatorSubtype = PdfItems.Name(creator, "/Subtype");
            result.ExportState = State(PdfItems.Name(PdfItems.Dictionary(usage, "/Export"), "/ExportState"));
            PdfDictionary print = PdfItems.Dictionary(usage, "/Print");
            result.PrintState = State(PdfItems.Name(print, "/PrintState"));
            result.PrintSubtype = PdfItems.Name(print, "/Subtype");
            result.ViewState = State(PdfItems.Name(PdfItems.Dictionary(usage, "/View"), "/ViewState"));
            PdfDictionary user = PdfItems.Dictionary(usage, "/User");
            result.UserType = PdfItems.Name(user, "/Type");
            if (user != null && user.Elements.TryGetValue("/Name", out PdfItem names))
            {
                PdfArray list = PdfItems.Array(names);
                result.UserNames = list != null
                    ? list.Elements.Select(PdfItems.Text).Where(name => name != null).ToArray()
                    : new[] { PdfItems.Text(names) }.Where(name => name != null).ToArray();
            }
            PdfDictionary language = PdfItems.Dictionary(usage, "/Language");
            result.Lang = PdfItems.Text(language, "/Lang");
            OptionalContentGroupState? preferred = State(PdfItems.Name(language, "/Preferred"));
            result.PreferredLang = preferred.HasValue ? preferred.Value == OptionalContentGroupState.On : (bool?)null;
            result.PageElementSubtype = PdfItems.Name(PdfItems.Dictionary(usage, "/PageElement"), "/Subtype");
            PdfDictionary zoom = PdfItems.Dictionary(usage, "/Zoom");
            result.Zoom[0] = PdfItems.Number(zoom, "/min") ?? 0.0;
            result.Zoom[1] = PdfItems.Number(zoom, "/max") ?? double.PositiveInfinity;
            return result;
        }

        /// <summary>
        /// The /Usage dictionary holding the values set here, or null when none is set (an
        /// Unavailable state and the default zoom range count as not set).
        /// </summary>
        internal PdfDictionary Write(PdfDocument document)
        {
            var usage = new PdfDictionary(document);
            PdfDictionary creator = Entry(document, usage, "/CreatorInfo", Creator != null || CreatorSubtype != null);
            SetText(creator, "/Creator", Creator);
            SetName(creator, "/Subtype", CreatorSubtype);
            SetName(Entry(document, usage, "/Export", IsSet(ExportState)), "/ExportState", StateName(ExportState));
            PdfDictionary print = Entry(document, usage, "/Print", IsSet(PrintState) || PrintSubtype != null);
            SetName(print, "/PrintState", StateName(PrintState));
            SetName(print, "/Subtype", PrintSubtype);
            SetName(Entry(document, usage, "/View", IsSet(ViewState)), "/ViewState", StateName(ViewState));
            PdfDictionary user = Entry(document, usage, "/User", UserType != null || UserNames != null);
            SetName(user, "/Type", UserType);
            if (user != null && UserNames != null)
            {
                var names = new PdfArray(document);
                foreach (string name in UserNames.Where(name => name != null))
                {
                    names.Elements.Add(TextItem(name));
                }
                user.Elements["/Name"] = names;
            }
            PdfDictionary language = Entry(document, usage, "/Language", Lang != null || PreferredLang.HasValue);
            SetText(language, "/Lang", Lang);
            SetName(language, "/Preferred", PreferredLang.HasValue ? (PreferredLang.Value ? "ON" : "OFF") : null);
            SetName(Entry(document, usage, "/PageElement", PageElementSubtype != null), "/Subtype", PageElementSubtype);
            double min = Zoom != null && Zoom.Length > 0 ? Zoom[0] : 0.0;
            double max = Zoom != null && Zoom.Length > 1 ? Zoom[1] : double.PositiveInfinity;
            PdfDictionary zoom = Entry(document, usage, "/Zoom", min > 0.0 || !double.IsInfinity(max));
            if (zoom != null)
            {
                if (min > 0.0)
                {
                    zoom.Elements["/min"] = new PdfReal(min);
                }
                if (!double.IsInfinity(max))
                {
                    zoom.Elements["/max"] = new PdfReal(max);
                }
            }
            return usage.Elements.Count > 0 ? usage : null;
        }

        private static OptionalContentGroupState? State(string name)
        {
            switch (name)
            {
                case "ON":
                    return OptionalContentGroupState.On;
                case "OFF":
                    return OptionalContentGroupState.Off;
                default:
                    return null;
            }
        }

        private static bool IsSet(OptionalContentGroupState? state)
        {
            return state.HasValue && state.Value != OptionalContentGroupState.Unavailable;
        }

        private static string StateName(OptionalContentGroupState? state)
        {
            return IsSet(state) ? (state.Value == OptionalContentGroupState.On ? "ON" : "OFF") : null;
        }

        /// <summary>A new sub-dictionary of usage under key when wanted, else null.</summary>
        private static PdfDictionary Entry(PdfDocument document, PdfDictionary usage, string key, bool wanted)
        {
            if (!wanted)
            {
                return null;
            }
            var entry = new PdfDictionary(document);
            usage.Elements[key] = entry;
            return entry;
        }

        private static void SetName(PdfDictionary dictionary, string key, string value)
        {
            if (dictionary != null && value != null)
            {
                dictionary.Elements[key] = new PdfName(PdfName.AddSlash(value));
            }
        }

        private static void SetText(PdfDictionary dictionary, string key, string value)
        {
            if (dictionary != null && value != null)
            {
                dictionary.Elements[key] = TextItem(value);
            }
        }

        /// <summary>A text string, in UTF-16 where it holds more than ASCII.</summary>
        internal static PdfString TextItem(string value)
        {
            return value.Any(c => c > 126) ? new PdfString(value, PdfStringEncoding.Unicode) : new PdfString(value);
        }
    }
}
