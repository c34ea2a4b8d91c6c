/*
 * Holds a snapshot of which separation names are enabled and which are disabled, taken from an
 * IPdfSeparations, and applies it later to a set of separations. Apply matches the snapshot names
 * against the document's separations. Any separations the snapshot does not mention are then
 * enabled, disabled or left as they are, depending on the StorageApplicationType.
 */
using System.Collections.Generic;

namespace JalbeNix.PdfValidation.PdfHandling
{
    public class SeparationStorage
    {
        /// <summary>
        /// The parameterless constructor leaves both arrays null, so they must be set before Apply.
        /// </summary>
        public string[] Enabled;
        public string[] Disabled;

        public SeparationStorage(IPdfSeparations seps)
        {
            Enabled = seps.EnabledSeparationNames;
            Disabled = seps.DisabledSeparationNames;
        }

        public SeparationStorage()
        {

        }

        public void Apply(IPdfSeparations seps, StorageApplicationType type)
        {
            // Each name that matches is removed from this working copy, so afterwards it holds
            // only the separations the snapshot does not mention.
            var allSeps = new List<PdfSeparation>(seps.GetDocumentSeparations());
            foreach (string i in Enabled)
            {
                PdfSeparation r = Remove(allSeps, i);

                if (r != null)
                {
                    r.Enabled = true;
                }
            }

            // The Enabled pass runs first and has already consumed its matches, so a name listed
            // in both arrays stays enabled.
            foreach (string i in Disabled)
            {
                PdfSeparation r = Remove(allSeps, i);

                if (r != null)
                {
                    r.Enabled = false;
                }
            }

            // Snapshot names that the document lacks were simply not found. Only separations
            // unknown to the snapshot reach this switch.
            foreach (PdfSeparation i in allSeps)
            {
                switch (type)
                {
                    case StorageApplicationType.UnknownDisabled:
                        i.Enabled = false;
                        break;
                    case StorageApplicationType.UnknownEnabled:
                        i.Enabled = true;
                        break;
                    case StorageApplicationType.UnknownAsIs:
                        break;
                }
            }
        }

        /// <summary>
        /// Removes and returns the first separation with the given name, or returns null when none
        /// matches.
        /// </summary>
        static PdfSeparation Remove(List<PdfSeparation> list, string name)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Name == name)
                {
                    PdfSeparation result = list[i];
                    list.RemoveAt(i);
                    return result;
                }
            }
            return null;
        }
    }
}
