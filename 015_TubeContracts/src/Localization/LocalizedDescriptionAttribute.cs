using System;
using System.ComponentModel;
using System.Resources;

namespace TubeContracts.Localization
{
    /// <summary>
    /// Provides a localized extensible replacement for DescriptionAttribute
    /// Note that this currently uses a full ResourceManager rather than a caching resource reader, so performance may be impacted in heavy usage scenarios.
    /// If this is found to be a problem, consider a reader that caches the resource sets upon construction.
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private Type m_ResourceType;
        private string m_ResourceKey;


        /// <summary>
        /// The resource type must be a class generated for a resource file, such as Translations,
        /// so that the key can be looked up at run time.
        /// </summary>
        public LocalizedDescriptionAttribute(string resourceKey, System.Type resourceType)
        {
            this.m_ResourceType = resourceType;
            this.m_ResourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                // A new manager is built on every read, so the text follows the current UI
                // culture.
                ResourceManager mgr =
                    new ResourceManager(this.m_ResourceType);
                string desc = mgr.GetString(this.m_ResourceKey);
                // A missing or blank entry shows up as the key in double brackets, for example
                // [[AND]], which makes the gap visible in the UI.
                if (string.IsNullOrWhiteSpace(desc))
                {
                    return string.Format("[[{0}]]", this.m_ResourceKey);
                }
                else
                {
                    return desc;
                }
            }
        }
    }
}
