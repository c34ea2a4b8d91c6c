// Stand-in for Apitron PDF Kit's FixedDocument: a PDF read by PDFsharp, with its pages and their
// labels, the spot colours (separations) its pages use, and its optional content (layers), whose
// on/off lists and usages are written back when it is saved.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Apitron.PDF.Kit.FixedLayout;
using Apitron.PDF.Kit.FixedLayout.OptionalContent;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Apitron.PDF.Kit
{
    public class FixedDocument : IDisposable
    {
        private readonly byte[] m_Bytes;
        private PdfDocument m_Document;
        private List<KeyValuePair<int, PdfDictionary>> m_LabelRanges;

        /// <summary>Reads the PDF from stream (from its current position to its end); the stream is not kept.</summary>
        public FixedDocument(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                m_Bytes = copy.ToArray();
            }
            m_Document = PdfReader.Open(new MemoryStream(m_Bytes), PdfDocumentOpenMode.Modify);
            Pages = new ReadOnlyCollection<Page>(Enumerable.Range(0, m_Document.PageCount).Select(i => new Page(m_Document.Pages[i], i)).ToList());
            OCProperties = OptionalContentProperties.Read(PdfItems.Dictionary(m_Document.Internals.Catalog, "/OCProperties"));
        }

        public IList<Page> Pages { get; }

        /// <summary>The document's optional content (/OCProperties), null when it has none.</summary>
        public OptionalContentProperties OCProperties { get; }

        /// <summary>
        /// The names of the separation colours (spot colours and the colorants of DeviceN colour
        /// spaces) that the pages' resources define, each once, in the order first met.
        /// </summary>
        public IEnumerable<string> GetColorDefinitions()
        {
            return Pages.SelectMany(page => Colorants(page.PdfPage)).Distinct().ToList();
        }

        /// <summary>The separation colour names of the page with the 0-based index page.</summary>
        public IEnumerable<string> GetColorDefinitions(int page)
        {
            return Colorants(Pages[page].PdfPage);
        }

        /// <summary>
        /// Writes the document to stream as it was read, but for the optional content: each group's
        /// usage as it is now, and the default configuration's on and off lists as they are now.
        /// The stream stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            using (PdfDocument copy = PdfReader.Open(new MemoryStream(m_Bytes), PdfDocumentOpenMode.Modify))
            {
                if (OCProperties != null)
                {
                    PdfDictionary properties = PdfItems.Dictionary(copy.Internals.Catalog, "/OCProperties");
                    PdfDictionary defaults = PdfItems.Dictionary(properties, "/D");
                    if (defaults == null)
                    {
                        defaults = new PdfDictionary(copy);
                        properties.Elements["/D"] = defaults;
                    }
                    var objects = new Dictionary<OptionalContentGroup, PdfDictionary>();
                    foreach (OptionalContentGroup group in OCProperties.Groups)
                    {
                        var dictionary = (PdfDictionary)copy.Internals.GetObject(group.ObjectID);
                        objects.Add(group, dictionary);
                        PdfDictionary usage = group.Usage?.Write(copy);
                        if (usage == null)
                        {
                            dictionary.Elements.Remove("/Usage");
                        }
                        else
                        {
                            dictionary.Elements["/Usage"] = usage;
                        }
                    }
                    defaults.Elements["/ON"] = References(copy, objects, OCProperties.DefaultConfiguration.OnGroups);
                    defaults.Elements["/OFF"] = References(copy, objects, OCProperties.DefaultConfiguration.OffGroups);
                }
                copy.Save(stream, false);
            }
        }

        public void Dispose()
        {
            m_Document?.Dispose();
            m_Document = null;
        }

        private static PdfArray References(PdfDocument document, Dictionary<OptionalContentGroup, PdfDictionary> objects, IEnumerable<OptionalContentGroup> groups)
        {
            var array = new PdfArray(document);
            foreach (OptionalContentGroup group in groups.Distinct())
            {
                if (objects.TryGetValue(group, out PdfDictionary dictionary))
                {
                    array.Elements.Add(dictionary.Reference);
                }
            }
            return array;
        }

        /// <summary>
        /// The label range (from /PageLabels, a number tree of page index to label dictionary) that
        /// holds the page with the 0-based index, and the index where that range starts; null when
        /// no range holds it.
        /// </summary>
        internal PdfDictionary LabelRange(int index, out int start)
        {
            if (m_LabelRanges == null)
            {
                var ranges = new List<KeyValuePair<int, PdfDictionary>>();
                NumberTree(PdfItems.Dictionary(m_Document.Internals.Catalog, "/PageLabels"), ranges, new HashSet<object>(ReferenceComparer.Instance));
                m_LabelRanges = ranges.OrderBy(range => range.Key).ToList();
            }
            start = 0;
            PdfDictionary result = null;
            foreach (KeyValuePair<int, PdfDictionary> range in m_LabelRanges.TakeWhile(range => range.Key <= index))
            {
                start = range.Key;
                result = range.Value;
            }
            return result;
        }

        private static void NumberTree(PdfDictionary node, List<KeyValuePair<int, PdfDictionary>> entries, HashSet<object> visited)
        {
            if (node == null || !visited.Add(node))
            {
                return;
            }
            PdfArray numbers = PdfItems.Array(node, "/Nums");
            for (int i = 0; numbers != null && i + 1 < numbers.Elements.Count; i += 2)
            {
                double? key = PdfItems.Number(numbers.Elements[i]);
                PdfDictionary value = PdfItems.Dictionary(numbers.Elements[i + 1]);
                if (key.HasValue && value != null)
                {
                    entries.Add(new KeyValuePair<int, PdfDictionary>((int)key.Value, value));
                }
            }
            PdfArray kids = PdfItems.Array(node, "/Kids");
            if (kids != null)
            {
                foreach (PdfItem kid in kids.Elements)
                {
                    NumberTree(PdfItems.Dictionary(kid), entries, visited);
                }
            }
        }

        /// <summary>The separation colour names a page's resources define, with those of its forms, patterns, shadings and images.</summary>
        private static List<string> Colorants(PdfPage page)
        {
            var names = new List<string>();
            var visited = new HashSet<object>(ReferenceComparer.Instance);
            Resources(PdfItems.Dictionary(page, "/Resources") ?? Inherited(page, "/Resources"), names, visited);
            ColorSpace(PdfItems.Dictionary(page, "/Group")?.Elements.GetValue("/CS"), names, visited);
            return names;
        }

        /// <summary>A page attribute given by an ancestor in the page tree.</summary>
        private static PdfDictionary Inherited(PdfDictionary node, string key)
        {
            var visited = new HashSet<object>(ReferenceComparer.Instance);
            for (PdfDictionary parent = PdfItems.Dictionary(node, "/Parent"); parent != null && visited.Add(parent); parent = PdfItems.Dictionary(parent, "/Parent"))
            {
                PdfDictionary value = PdfItems.Dictionary(parent, key);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        private static void Resources(PdfDictionary resources, List<string> names, HashSet<object> visited)
        {
            if (resources == null || !visited.Add(resources))
            {
                return;
            }
            foreach (PdfItem colorSpace in Values(resources, "/ColorSpace"))
            {
                ColorSpace(colorSpace, names, visited);
            }
            foreach (PdfItem shading in Values(resources, "/Shading"))
            {
                ColorSpace(PdfItems.Dictionary(shading)?.Elements.GetValue("/ColorSpace"), names, visited);
            }
            foreach (PdfDictionary pattern in Values(resources, "/Pattern").Select(PdfItems.Dictionary).Where(pattern => pattern != null))
            {
                ColorSpace(PdfItems.Dictionary(pattern, "/Shading")?.Elements.GetValue("/ColorSpace"), names, visited);
                Resources(PdfItems.Dictionary(pattern, "/Resources"), names, visited);
            }
            foreach (PdfDictionary xObject in Values(resources, "/XObject").Select(PdfItems.Dictionary).Where(xObject => xObject != null))
            {
                ColorSpace(xObject.Elements.GetValue("/ColorSpace"), names, visited);
                ColorSpace(PdfItems.Dictionary(xObject, "/Group")?.Elements.GetValue("/CS"), names, visited);
                Resources(PdfItems.Dictionary(xObject, "/Resources"), names, visited);
            }
        }

        private static IEnumerable<PdfItem> Values(PdfDictionary resources, string key)
        {
            PdfDictionary category = PdfItems.Dictionary(resources, key);
            return category == null ? Enumerable.Empty<PdfItem>() : category.Elements.Select(entry => entry.Value).ToList();
        }

        /// <summary>
        /// The colorant names of a colour space: a Separation's name, a DeviceN's names, and those of
        /// the base of an Indexed or Pattern space; All and None name no colour of their own.
        /// </summary>
        private static void ColorSpace(PdfItem item, List<string> names, HashSet<object> visited)
        {
            PdfArray space = PdfItems.Array(item);
            if (space == null || space.Elements.Count < 2 || !visited.Add(space))
            {
                return;
            }
            switch (PdfItems.Name(space.Elements[0]))
            {
                case "Separation":
                    Add(names, PdfItems.Name(space.Elements[1]));
                    break;
                case "DeviceN":
                    foreach (PdfItem name in PdfItems.Array(space.Elements[1])?.Elements ?? Enumerable.Empty<PdfItem>())
                    {
                        Add(names, PdfItems.Name(name));
                    }
                    break;
                case "Indexed":
                case "Pattern":
                    ColorSpace(space.Elements[1], names, visited);
                    break;
            }
        }

        private static void Add(List<string> names, string name)
        {
            if (name != null && name != "All" && name != "None" && !names.Contains(name))
            {
                names.Add(name);
            }
        }

        /// <summary>Compares PDF objects by identity, so a resource met twice is walked once.</summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
