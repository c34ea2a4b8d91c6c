using System.Collections.Generic;
using System.Linq;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// Which separations and layers of a document are on, stored with the job so the next
    /// document of the job starts the same way.
    /// </summary>
    public class DocumentStorage
    {
        public SeparationStorage Separations = new SeparationStorage { Enabled = new string[0], Disabled = new string[0] };
        public string[] EnabledLayers = new string[0];
        public string[] DisabledLayers = new string[0];

        /// <summary>
        /// For reading from the job's settings.
        /// </summary>
        public DocumentStorage()
        {
        }

        public DocumentStorage(PdfDocument document)
        {
            Separations = new SeparationStorage(document.Separations);
            List<IPdfLayerComposit> layers = AllLayers(document.Layers).ToList();
            EnabledLayers = layers.Where(l => l.Enabled).Select(l => l.Name).ToArray();
            DisabledLayers = layers.Where(l => !l.Enabled).Select(l => l.Name).ToArray();
        }

        /// <summary>
        /// Switches the document's separations and layers as stored; those not stored are
        /// switched as type says.
        /// </summary>
        public void Apply(PdfDocument document, StorageApplicationType type)
        {
            Separations?.Apply(document.Separations, type);
            foreach (IPdfLayerComposit layer in AllLayers(document.Layers))
            {
                if (EnabledLayers.Contains(layer.Name))
                {
                    layer.Enabled = true;
                }
                else if (DisabledLayers.Contains(layer.Name))
                {
                    layer.Enabled = false;
                }
                else if (type != StorageApplicationType.UnknownAsIs)
                {
                    layer.Enabled = type == StorageApplicationType.UnknownEnabled;
                }
            }
        }

        /// <summary>
        /// The layers and groups below the root; none without a root.
        /// </summary>
        private static IEnumerable<IPdfLayerComposit> AllLayers(IPdfLayerComposit root)
        {
            if (root == null)
            {
                yield break;
            }
            foreach (IPdfLayerComposit child in root.GetChildren())
            {
                yield return child;
                foreach (IPdfLayerComposit below in AllLayers(child))
                {
                    yield return below;
                }
            }
        }
    }
}
