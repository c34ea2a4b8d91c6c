/*
 * Wraps one optional content group (a PDF layer) as a leaf in the layer tree. It keeps the group's
 * view state and the configuration's On/Off lists in step with Visible, which is this layer's
 * Enabled flag combined with its parent's visibility. The constructor subscribes to the parent's
 * PropertyChanged, so any change higher up is applied again to the group. Each update replaces the
 * group's Usage with a fresh copy that carries the new view state. It then moves the group into
 * the matching configuration list and raises LayerStateChanged and a "Visible" change.
 */
using System;
using Apitron.PDF.Kit.FixedLayout;
using Apitron.PDF.Kit.FixedLayout.Content;
using Apitron.PDF.Kit.FixedLayout.OptionalContent;
using System.Collections.Generic;
using System.ComponentModel;

namespace JalbeNix.PdfValidation.PdfHandling
{
    class PdfLayer : IPdfLayerComposit
    {
        private OptionalContentGroup item;
        private OptionalContentConfiguration config;
        /// <summary>
        /// Both events start with empty handlers, so they are invoked below without null checks.
        /// </summary>
        public event Action<bool> LayerStateChanged = new Action<bool>(a => { });
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a, b) => { });

        private bool enabled;
        private IPdfLayerComposit parent;


        public PdfLayer(IPdfLayerComposit parent, OptionalContentGroup item, OptionalContentConfiguration config)
        {
            this.parent = parent;
            // The parent is required; it is dereferenced at once to subscribe.
            parent.PropertyChanged += Parent_PropertyChanged;

            // Sub-trees are handled by PdfLayerGroup; a layer accepts only single items.
            if(item.EntryType==OrderEntryType.Tree)
            {
                throw new ArgumentException("Trees are not allowed");
            }

            this.item = item;
            this.config = config;
            
            // Passing Unavailable tells CloneUsage to keep the group's current view state, or to
            // use On when there is none. The starting Enabled value therefore follows the
            // document, and a group with no view state starts enabled.
            item.Usage = CloneUsage(item.Usage, OptionalContentGroupState.Unavailable);

            // ViewState always has a value here, because CloneUsage has just set it.
            if(item.Usage.ViewState.Value == OptionalContentGroupState.On)
            {
                enabled = true;
            }
            else
            {
                enabled = false;
            }
                
            // The first sync uses the group's own state, not the parent's visibility.
            UpdateUsageGroup();

        }

        /// <summary>
        /// Builds a new usage object that copies the listed fields and replaces only ViewState.
        /// Unavailable means "keep the current state": a null or Unavailable ViewState resolves to
        /// On, and Off stays Off.
        /// </summary>
        OptionalContentUsage CloneUsage(OptionalContentUsage usage, OptionalContentGroupState visibility)
        {
            if(visibility == OptionalContentGroupState.Unavailable)
            {
                visibility = (usage.ViewState.HasValue && usage.ViewState.Value!= OptionalContentGroupState.Unavailable) ? usage.ViewState.Value : OptionalContentGroupState.On;
            }

            OptionalContentUsage newUsage = new OptionalContentUsage()
            {
                Creator = usage.Creator,
                CreatorSubtype = usage.CreatorSubtype,

                ExportState = usage.ExportState,
                PrintState = usage.PrintState,

                ViewState = visibility,

                PrintSubtype = usage.PrintSubtype,

                UserNames = usage.UserNames,

                UserType = usage.UserType,

                Lang = usage.Lang,
                PageElementSubtype = usage.PageElementSubtype,
                PreferredLang = usage.PreferredLang
            };

            // Zoom values are copied only into an array the new object already has, up to the
            // shorter of the two lengths.
            if(newUsage.Zoom!=null && usage.Zoom!=null)
            {
                for (int i = 0; i < Math.Min(newUsage.Zoom.Length, usage.Zoom.Length); ++i)
                {
                    newUsage.Zoom[i] = usage.Zoom[i];
                }
            }
            return newUsage;
        }

        /// <summary>
        /// Any change the parent announces, whether Enabled or Visible, recomputes this layer's
        /// effective visibility.
        /// </summary>
        private void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateItem(Visible);
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                // The setter always pushes an update, even when the value is unchanged.
                UpdateItem(Visible);
                PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
            }
        }

        public bool Visible
        {
            // parent.Visible itself includes the parent's own ancestors, so one disabled group
            // anywhere above hides this layer.
            get { return enabled && parent.Visible; }
        }



        void UpdateItem(bool value)
        {
            
            // Listeners of LayerStateChanged are told before the group's usage and the
            // configuration lists change.
            LayerStateChanged(value);

            item.Usage = CloneUsage(item.Usage, value ? OptionalContentGroupState.On : OptionalContentGroupState.Off);

            UpdateUsageGroup();
            PropertyChanged(this, new PropertyChangedEventArgs("Visible")); 
        }

        void UpdateUsageGroup()
        {
            // With no configuration, only the group's Usage changes.
            if (config!=null)
            {
                // This keeps the group in exactly one of OnGroups or OffGroups, the one that
                // matches its view state.
                if (item.Usage.ViewState.Value == OptionalContentGroupState.On)
                {
                    if (!config.OnGroups.Contains(item))
                    {
                        config.OnGroups.Add(item);
                    }
                    if (config.OffGroups.Contains(item))
                    {
                        config.OffGroups.Remove(item);
                    }
                }
                else
                {
                    if (!config.OffGroups.Contains(item))
                    {
                        config.OffGroups.Add(item);
                    }

                    if (config.OnGroups.Contains(item))
                    {
                        config.OnGroups.Remove(item);
                    }
                }
            }
        }

        public string Name
        {
            // An unnamed group reports an empty string.
            get { return item.Name != null ? item.Name : ""; }
        }

        public IPdfLayerComposit Parent
        {
            get { return parent; }
        }

        public bool Available
        {
            get { return true; }
        }

        public IPdfLayerComposit[] GetChildren()
        {
            // A new empty array is made on every call.
            return new IPdfLayerComposit[] { };
        }

        public bool HasChildren()
        {
            return false;
        }
    }
}
