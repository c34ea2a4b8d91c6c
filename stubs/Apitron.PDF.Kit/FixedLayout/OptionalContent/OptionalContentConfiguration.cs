// Part of the stand-in for Apitron PDF Kit: the document's optional content properties
// (/OCProperties) and its default configuration (/D): which groups are on, which off, and the
// order in which a viewer lists them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PdfSharp.Pdf;

namespace Apitron.PDF.Kit.FixedLayout.OptionalContent
{
    /// <summary>
    /// A configuration of the optional content. OnGroups and OffGroups are the groups it turns on
    /// and off (/ON, /OFF); they may be changed, and the document saves them as they are then.
    /// Order is the tree of groups as a viewer shows them (/Order), null when the document gives none.
    /// </summary>
    public class OptionalContentConfiguration
    {
        internal OptionalContentConfiguration(string name, IEnumerable<OptionalContentGroup> on, IEnumerable<OptionalContentGroup> off, OptionalContentGroupTree order)
        {
            Name = name;
            OnGroups = new List<OptionalContentGroup>(on);
            OffGroups = new List<OptionalContentGroup>(off);
            Order = order;
        }

        /// <summary>The configuration's name (/Name), null when it has none.</summary>
        public string Name { get; }

        public IList<OptionalContentGroup> OnGroups { get; }

        public IList<OptionalContentGroup> OffGroups { get; }

        public OptionalContentGroupTree Order { get; }
    }

    /// <summary>The document's optional content: all its groups and the default configuration.</summary>
    public class OptionalContentProperties
    {
        private OptionalContentProperties(IList<OptionalContentGroup> groups, OptionalContentConfiguration defaultConfiguration)
        {
            Groups = new ReadOnlyCollection<OptionalContentGroup>(groups);
            DefaultConfiguration = defaultConfiguration;
        }

        /// <summary>Every optional content group of the document (/OCGs).</summary>
        public IList<OptionalContentGroup> Groups { get; }

        /// <summary>The configuration a viewer starts with (/D).</summary>
        public OptionalContentConfiguration DefaultConfiguration { get; }

        /// <summary>Reads /OCProperties; null when the document has no optional content.</summary>
        internal static OptionalContentProperties Read(PdfDictionary properties)
        {
            PdfArray list = PdfItems.Array(properties, "/OCGs");
            if (list == null)
            {
                return null;
            }
            var groups = new Dictionary<int, OptionalContentGroup>();
            foreach (PdfItem item in list.Elements)
            {
                Group(groups, item);
            }
            PdfDictionary defaults = PdfItems.Dictionary(properties, "/D");
            PdfArray order = PdfItems.Array(defaults, "/Order");
            var configuration = new OptionalContentConfiguration(
                PdfItems.Text(defaults, "/Name"),
                GroupList(groups, PdfItems.Array(defaults, "/ON")),
                GroupList(groups, PdfItems.Array(defaults, "/OFF")),
                order != null ? Tree(groups, null, order.Elements, new HashSet<PdfArray>()) : null);
            return new OptionalContentProperties(groups.Values.ToList(), configuration);
        }

        /// <summary>The group a reference names, made once per object; null for anything else.</summary>
        private static OptionalContentGroup Group(Dictionary<int, OptionalContentGroup> groups, PdfItem item)
        {
            PdfDictionary dictionary = PdfItems.Dictionary(item);
            int number = PdfItems.ObjectNumber(dictionary);
            if (dictionary == null || number == 0 || PdfItems.Name(dictionary, "/Type") != "OCG")
            {
                return null;
            }
            if (!groups.TryGetValue(number, out OptionalContentGroup group))
            {
                group = new OptionalContentGroup(dictionary.Reference.ObjectID, PdfItems.Text(dictionary, "/Name"), OptionalContentUsage.Read(PdfItems.Dictionary(dictionary, "/Usage")));
                groups.Add(number, group);
            }
            return group;
        }

        private static IEnumerable<OptionalContentGroup> GroupList(Dictionary<int, OptionalContentGroup> groups, PdfArray list)
        {
            return list == null
                ? Enumerable.Empty<OptionalContentGroup>()
                : list.Elements.Select(item => Group(groups, item)).Where(group => group != null).Distinct().ToList();
        }

        /// <summary>
        /// An order tree from an /Order array: a leading text string is the tree's label, groups
        /// are items, nested arrays are trees (an array met again inside itself is skipped).
        /// </summary>
        private static OptionalContentGroupTree Tree(Dictionary<int, OptionalContentGroup> groups, string name, IEnumerable<PdfItem> items, HashSet<PdfArray> open)
        {
            var entries = new List<OptionalContentOrderEntry>();
            foreach (PdfItem item in items)
            {
                PdfArray nested = PdfItems.Array(item);
                if (nested != null)
                {
                    if (open.Add(nested))
                    {
                        string label = nested.Elements.Count > 0 ? PdfItems.Text(nested.Elements[0]) : null;
                        entries.Add(Tree(groups, label, label != null ? nested.Elements.Skip(1) : nested.Elements, open));
                        open.Remove(nested);
                    }
                    continue;
                }
                OptionalContentGroup group = Group(groups, item);
                if (group != null)
                {
                    entries.Add(group);
                }
            }
            return new OptionalContentGroupTree(name, entries);
        }
    }
}
