using System.Collections.Specialized;

namespace Brilato.Core
{
    /// <summary>
    /// Display names of a setting by two-letter language code ("de", "en", ...).
    /// </summary>
    public class nqLocalization : StringDictionary
    {
    }
}
