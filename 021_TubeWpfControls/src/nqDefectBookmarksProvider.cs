/*
 * Keeps one shared nqDefectBookmarksProviderData, which is created on the first read of Instance,
 * and lets SetInstance swap it for another.
 */
using System.Linq;

namespace TubeWpfControls
{
    public class nqDefectBookmarksProvider
    {
        protected static nqDefectBookmarksProviderData mInstance;
        public static nqDefectBookmarksProviderData Instance
        {
            get
            {
                // Later reads return this same object until SetInstance replaces it.
                if (mInstance == null)
                    return mInstance = new nqDefectBookmarksProviderData();
                return mInstance;
            }
        }

        protected nqDefectBookmarksProvider() { }

        public static void SetInstance(nqDefectBookmarksProviderData value)
        {
            // Writes the private static field through reflection, so passing null makes the next
            // read of Instance create a new object.
            var staticInstanceProp = typeof(nqDefectBookmarksProvider)
                                     .GetMember("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                                     .FirstOrDefault();

            (staticInstanceProp as System.Reflection.FieldInfo).SetValue(null, value);
        }
    }
}
