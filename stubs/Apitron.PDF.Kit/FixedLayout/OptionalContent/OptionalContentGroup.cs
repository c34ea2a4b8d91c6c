// Part of the stand-in for Apitron PDF Kit: optional content groups (layers) and the order tree
// in which a configuration presents them (/OCGs, /Order).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PdfSharp.Pdf;

namespace Apitron.PDF.Kit.FixedLayout.OptionalContent
{
    /// <summary>What an entry of an order tree is.</summary>
    public enum OrderEntryType
    {
        /// <summary>A single group (<see cref="OptionalContentGroup"/>).</summary>
        Item,
        /// <summary>A nested list of entries (<see cref="OptionalContentGroupTree"/>).</summary>
        Tree
    }

    /// <summary>An entry of an order tree: a group or a nested tree.</summary>
    public abstract class OptionalContentOrderEntry
    {
        public abstract OrderEntryType EntryType { get; }
    }

    /// <summary>
    /// An optional content group of the document (a layer): its name and usage. Each group of a
    /// document is one object, so the group lists of the properties, the configurations and the
    /// order trees hold the same instances.
    /// </summary>
    public class OptionalContentGroup : OptionalContentOrderEntry
    {
        internal OptionalContentGroup(PdfObjectID objectID, string name, OptionalContentUsage usage)
        {
            ObjectID = objectID;
            Name = name;
            Usage = usage;
        }

        /// <summary>The group's object in the PDF file; saving writes the usage back there.</summary>
        internal PdfObjectID ObjectID { get; }

        public override OrderEntryType EntryType
        {
            get { return OrderEntryType.Item; }
        }

        /// <summary>The name the document gives the group (/Name).</summary>
        public string Name { get; }

        /// <summary>The group's usage (/Usage); the document saves the one set last.</summary>
        public OptionalContentUsage Usage { get; set; }
    }

    /// <summary>
    /// A list of order entries: the root of a configuration's order, or a nested list, whose Name
    /// is the label the document gives it (null when it has none).
    /// </summary>
    public class OptionalContentGroupTree : OptionalContentOrderEntry
    {
        internal OptionalContentGroupTree(string name, IList<OptionalContentOrderEntry> entries)
        {
            Name = name;
            Entries = new ReadOnlyCollection<OptionalContentOrderEntry>(entries);
        }

        public override OrderEntryType EntryType
        {
            get { return OrderEntryType.Tree; }
        }

        public string Name { get; }

        public IList<OptionalContentOrderEntry> Entries { get; }
    }
}
