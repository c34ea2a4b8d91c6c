/*
 * Exposes two readable and writable Boolean switches, one for grouping and one for filtering.
 */
using System;

namespace TubeContracts.Configuration
{
    public interface IRollListingSettings 
    {
        Boolean GroupingEnabled { get; set; }
        Boolean FilterEnabled { get; set; }
    }
}
