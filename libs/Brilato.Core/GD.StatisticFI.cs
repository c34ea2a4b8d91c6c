using System;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// The steps of the fine inspection whose times are measured, in the order of the entries
    /// StatisticFI hands on.
    /// </summary>
    public enum fiStatisticEntry
    {
        MinMaxInspection_Total,
        MinMaxInspection_Blur,
        MinMaxInspection_Split,
        MinMaxInspection_MinMax,
        MinMaxInspection_Erode,
        MinMaxInspection_Dilate,
        BlobFilter_Total,
        BlobFilter_Compare,
        BlobFilter_Morphology,
        BlobFilter_ApplyLaneMask,
        BlobFilter_ExtractBlobFeatures,
        BlobFilter_AssignErrors,
        Filter_Total,
        Filter_BlobGrouping,
        Perceptron_Total,
        Perceptron_BlobSearch,
        Perceptron_ResetBlobInfo,
        Perceptron_Recursions,
        Perceptron_Areas,
        Perceptron_Sort
    }

    public static partial class GD
    {
        /// <summary>
        /// Times of the fine inspection's steps.
        /// </summary>
        public static class StatisticFI
        {
            /// <summary>
            /// Repeats measured before the entries are handed on and start anew.
            /// </summary>
            private const int RepeatsPerCollection = 10;

            private static readonly StatisticEntry[] s_Entries = Enum.GetValues(typeof(fiStatisticEntry)).Cast<fiStatisticEntry>().Select(e => new StatisticEntry()).ToArray();
            private static int s_Count;

            /// <summary>
            /// Raised with the entries (indexed by fiStatisticEntry) every RepeatsPerCollection
            /// repeats.
            /// </summary>
            public static event Action<StatisticEntry[]> fiCollectedStatisticEvent;

            public static void RegisterTimeTicks(fiStatisticEntry entry, long ticks)
            {
                s_Entries[(int)entry].Add(ticks);
            }

            /// <summary>
            /// Ends the measurement of one repeat; every RepeatsPerCollection repeats the entries
            /// are handed on and reset.
            /// </summary>
            public static void SyncCount()
            {
                if (++s_Count < RepeatsPerCollection)
                    return;
                s_Count = 0;
                StatisticEntry[] collected = s_Entries.Select(e => e.Clone()).ToArray();
                foreach (StatisticEntry e in s_Entries)
                    e.Reset();
                fiCollectedStatisticEvent?.Invoke(collected);
            }
        }
    }
}
