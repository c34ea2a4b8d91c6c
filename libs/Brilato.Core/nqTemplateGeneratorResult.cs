using TubeContracts.Structs;

namespace Brilato.Core
{
    /// <summary>
    /// What a min/max template and inspection zone generation is to make, and for which lanes.
    /// </summary>
    public class nqTemplateGeneratorInput
    {
        public bool CalculateMinMaxTemplates { get; set; }
        public bool CalculateInspectionZonesTemplates { get; set; }
        public LANEstruc[] Lanes { get; set; }
    }

    /// <summary>
    /// What a min/max template and inspection zone generation made: the flags tell which shadow
    /// buffers hold new templates; Failed when the generation ended with an error.
    /// </summary>
    public class nqTemplateGeneratorResult
    {
        public bool Failed { get; set; }
        public bool NewMinMaxReady { get; set; }
        public bool NewInspectionZonesReady { get; set; }

        /// <summary>
        /// The lanes the new inspection zones were made for.
        /// </summary>
        public LANEstruc[] NewInspectionZonesLanes { get; set; }

        public int[] testValues { get; set; }
    }
}
