using System.Collections.Generic;

namespace Brilato.Core
{
    /// <summary>
    /// Inspection settings by name (the key), each written to the settings file of its kind.
    /// </summary>
    public class nqBaseInspectionSettings<T> : Dictionary<string, T> where T : nqBaseInspectionSetting
    {
    }
}
