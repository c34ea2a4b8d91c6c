/*
 * Request to load a roll by ID on a named inspection machine, and the response naming both.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class LoadRollRequest
    {
        public string RollID;
        public string InspectionMachineName;

        public override string ToString()
        {
            return $"LoadRollRequest: RollID=" + RollID;
        }
    }

    public class LoadRollResponse
    {
        public string RollID;
        public string InspectionMachineName;
    }
}
