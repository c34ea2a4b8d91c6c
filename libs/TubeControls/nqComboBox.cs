using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Combo box whose entries have keys: an entry added by Items_AddLocalizedRange is a key with
    /// its localized name, any other entry is its own key. SelectedKey is the key of the selected
    /// entry. Between BeginSetup and EndSetup the list can be rebuilt without raising
    /// SelectedIndexChanged.
    /// </summary>
    public class nqComboBox : ComboBox
    {
        private int m_SetupDepth;

        /// <summary>
        /// True: entries added by Items_AddLocalizedRange show their localized names; false: their
        /// keys.
        /// </summary>
        [DefaultValue(false)]
        public bool Localizable { get; set; }

        /// <summary>
        /// True: the open list is widened to its widest entry when the box is narrower.
        /// </summary>
        [DefaultValue(false)]
        public bool ExpandWidthOnDropDown { get; set; }

        /// <summary>
        /// Key of the selected entry, or null when none is selected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedKey
        {
            get { return KeyOf(SelectedItem); }
        }

        /// <summary>
        /// Starts a rebuild: painting and SelectedIndexChanged pause until the matching EndSetup.
        /// </summary>
        public void BeginSetup()
        {
            if (m_SetupDepth++ == 0)
                BeginUpdate();
        }

        /// <summary>
        /// Ends a rebuild begun by BeginSetup; an EndSetup without one does nothing.
        /// </summary>
        public void EndSetup()
        {
            if (m_SetupDepth == 0)
                return;
            if (--m_SetupDepth == 0)
                EndUpdate();
        }

        /// <summary>
        /// Adds entries as key and localized name.
        /// </summary>
        public void Items_AddLocalizedRange(IEnumerable<KeyValuePair<string, string>> keysAndNames)
        {
            Items.AddRange(keysAndNames.Select(p => (object)new LocalizedItem(this, p.Key, p.Value)).ToArray());
        }

        /// <summary>
        /// Index of the entry with this key (case ignored), or -1.
        /// </summary>
        internal int IndexOfKey(string key)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (string.Equals(KeyOf(Items[i]), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (m_SetupDepth == 0)
                base.OnSelectedIndexChanged(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (ExpandWidthOnDropDown)
            {
                int widest = Items.Cast<object>()
                    .Select(item => TextRenderer.MeasureText(GetItemText(item), Font).Width)
                    .DefaultIfEmpty(0).Max();
                DropDownWidth = Math.Max(Width, widest + SystemInformation.VerticalScrollBarWidth);
            }
            base.OnDropDown(e);
        }

        private static string KeyOf(object item)
        {
            return item is LocalizedItem localized ? localized.Key : item?.ToString();
        }

        /// <summary>
        /// An entry added by Items_AddLocalizedRange; it shows the name or the key as its box's
        /// Localizable says.
        /// </summary>
        private sealed class LocalizedItem
        {
            private readonly nqComboBox m_Owner;

            public LocalizedItem(nqComboBox owner, string key, string name)
            {
                m_Owner = owner;
                Key = key;
                Name = name;
            }

            public string Key { get; }

            public string Name { get; }

            public override string ToString()
            {
                return m_Owner.Localizable ? Name : Key;
            }
        }
    }
}
