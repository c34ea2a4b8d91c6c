/*
 * Builds and represents a tree of layer nodes from a document's optional content configuration.
 * The public constructor walks config.Order, making a PdfLayer for each item entry and a nested
 * PdfLayerGroup for each sub-tree. Items found in the order tree are removed from a shared copy of
 * the group list, so afterwards the root can add the groups left over as plain layers. Groups
 * start enabled. Changing Enabled, or any change on the parent, raises "Visible", and children
 * respond by working out their own visibility again, so changes cascade down the tree.
 */
using Apitron.PDF.Kit.FixedLayout.OptionalContent;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace JalbeNix.PdfValidation.PdfHandling
{
    class PdfLayerGroup : IPdfLayerComposit
    {
        OptionalContentGroupTree root;
        OptionalContentConfiguration config;
        IPdfLayerComposit parent;

        bool enabled;


        public event Action<bool> LayerStateChanged = new Action<bool>(a => { });
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a, b) => { });

        /// <summary>
        /// All recursive calls share and change the same groups list. The public constructor passes
        /// a fresh copy, so the caller's collection is left untouched.
        /// </summary>
        private PdfLayerGroup(IPdfLayerComposit parent, OptionalContentGroupTree root, IList<OptionalContentGroup> groups, OptionalContentConfiguration config)
        {
            enabled = true;
            this.root = root;
            this.config = config;
            this.parent = parent;
            // The root has no parent and listens to nothing.
            if(parent!=null)parent.PropertyChanged += Parent_PropertyChanged;

            List<IPdfLayerComposit> Trees = new List<IPdfLayerComposit>();

            // When groups is null, no children are built, even if the order tree has entries.
            if (groups != null)
            {
                if (root != null)
                {
                    foreach (var i in root.Entries)
                    {
                        switch (i.EntryType)
                        {
                            case OrderEntryType.Item:
                                // Entries whose type does not match the cast are skipped.
                                OptionalContentGroup item = i as OptionalContentGroup;

                                if (item != null)
                                {
                                    Trees.Add(new PdfLayer(this, item, config));
                                    // Removing the item stops the root from adding it again as a
                                    // leftover.
                                    if (groups.Contains(item)) groups.Remove(item);
                                }

                                break;

                            case OrderEntryType.Tree:
                                OptionalContentGroupTree tree = i as OptionalContentGroupTree;

                                if (tree != null)
                                {
                                    // The nested group gets this group as its parent and the same
                                    // shared list.
                                    Trees.Add(new PdfLayerGroup(this, tree, groups, config));
                                }
                                break;
                        }
                    }
                }

                // groups not referenced by the order tree are added as plain layers under the root
                if (parent == null) foreach (var i in groups)
                {
                    // This runs after every sub-tree has been processed, so only groups that no
                    // level of the order tree claimed are still in the list.
                    Trees.Add(new PdfLayer(this, i, config));
                }
            }
            // Until this point, and whenever groups is null, children holds the empty array from
            // its initializer.
            children = Trees.ToArray();
        }

        private void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This re-raises "Visible" for this group's own listeners, which passes the change on
            // to the next level down.
            Update(enabled && parent.Visible);
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                // Children hear "Enabled" and then "Visible" from this group, so each of them
                // updates twice.
                PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));

                if (parent == null)
                {
                    Update(enabled);
                }
                else
                {
                    // Here only the parent's Enabled is checked, not its Visible.
                    Update(enabled && parent.Enabled);
                }
            }
        }

        /// <summary>
        /// This only raises "Visible". Listeners then read Visible themselves, which walks up
        /// through the ancestors.
        /// </summary>
        void Update(bool enabled)
        {
            PropertyChanged(this, new PropertyChangedEventArgs("Visible"));
        }

        public bool Visible
        {
            get
            {
                // The parent's Visible state counts here, so all ancestors are included.
                return enabled &&
                (parent == null || parent.Visible);
            }
        }

        public string Name
        {
            // The root group takes its name from config.Order, and an unnamed or missing tree
            // gives an empty string.
            get { return root != null && root.Name != null ? root.Name : ""; }
        }

        public IPdfLayerComposit Parent
        {
            get { return parent; }
        }

        IPdfLayerComposit[] children = new IPdfLayerComposit[] { };

        public bool Available
        {
            get { return true; }
        }

        /// <summary>
        /// With a null config there is no order tree, so every group becomes a flat child of the
        /// root. With null groups there are no children at all.
        /// </summary>
        public PdfLayerGroup(IEnumerable<OptionalContentGroup> groups, OptionalContentConfiguration config) : this(null, config?.Order, groups != null ? new List<OptionalContentGroup>(groups) : null, config) { }

        public bool HasChildren()
        {
            // For a PdfLayer child this is always false, because leaves report no children.
            return children.Length>0;
        }

        public IPdfLayerComposit[] GetChildren()
        {
            return children;
        }
    }
}
