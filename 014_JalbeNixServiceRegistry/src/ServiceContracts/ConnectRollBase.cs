/*
 * Roll data: identity, inspecting machine, repeat and label counts split into good, bad and not
 * inspected, and a state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Serialized to JSON by name, so renaming a member changes the written text.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConnectRollState
    {
        None,
        InProduction,
        Pending,
        Sealed,
        Skipped,
        Deleted,
        Finished,
    }

    public class ConnectRollBase  
    {
        public string RollID;
        public string RollDescription;
        public string InspectionMachineName;
        public long TotalRepeatCount;
        public long GoodRepeatCount;
        public long BadRepeatCount;
        public long NotInspectedRepeatCount;
        public long TotalLabelCount;
        public long GoodLabelCount;
        public long BadLabelCount;
        public long NotInspectedLabelCount;
        public ConnectRollState State;
    }
}
