/*
 * Requested or current on/off states for camera, reference, inspection and production, with a test
 * for whether a request changes anything.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Written as JSON strings; NoChange is DontChange under another name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemState
    {
        Off,
        On,
        DontChange,
        NoChange = DontChange
    }

    public struct SystemStates
    {
        public override string ToString()
        {
            return $"SystemStates: Camera={Camera}, Reference={Reference}, Inspection={Inspection}, Production={Production}";
        }

        /// <summary>
        /// True when any requested state differs and is not DontChange, or when both Production
        /// values are Off. Example: current Camera On, other Camera Off and the rest DontChange
        /// gives true; with other all DontChange it is false.
        /// </summary>
        public bool ChangeRequired(SystemStates other)
        {
            return ChangeRequired(Camera, other.Camera) ||
                   ChangeRequired(Reference, other.Reference) ||
                   ChangeRequired(Inspection, other.Inspection) ||
                   ChangeRequired(Production, other.Production) ||
                   (Production == SystemState.Off && other.Production == SystemState.Off);
        }

        static bool ChangeRequired(SystemState myState, SystemState otherState)
        {
            return otherState != SystemState.DontChange && myState != otherState;
        }

        public SystemState Camera;
        public SystemState Reference;
        public SystemState Inspection;
        public SystemState Production;
    }
}
