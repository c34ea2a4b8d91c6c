/*
 * Table of hardware constants with display names, keyed by each entry's HardwareConstant;
 * DisplayNames lists the names for presentation.
 */
using JalbeNix.Vision.Enums;
using System.Collections.Generic;
using System.Linq;

namespace JalbeNix.Vision.Data
{
    public class HardwareDefinitions
    {

        private static string[] GetHardwareDefinitionDisplayNames(HardwareDefinitions definitions)
        {
            List<string> displayNames = new List<string>();
            foreach (var element in definitions.Elements)
            {
                displayNames.Add(element.Value.DisplayName);
            }

            return displayNames.ToArray();
        }

        /// <summary>
        /// Builds a fresh array on every read, in the dictionary's enumeration order rather than
        /// sorted by constant.
        /// </summary>
        public string[] DisplayNames
        {
            get { return GetHardwareDefinitionDisplayNames(this); }
        }

        /// <summary>
        /// The setter is private, but the dictionary itself stays writable through this getter.
        /// </summary>
        public Dictionary<int, HardwareDefinitionEntry> Elements { get; private set; } = new Dictionary<int, HardwareDefinitionEntry>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the constant is already present, for
        /// example a second entry with constant 2.
        /// </summary>
        public void AddElement(HardwareDefinitionEntry element)
        {
            Elements.Add(element.HardwareConstant, element);
        }
    }

    public class HardwareDefinitionEntry
    {
        public int HardwareConstant { get; set; }
        public string DisplayName { get; set; }
    }
}
