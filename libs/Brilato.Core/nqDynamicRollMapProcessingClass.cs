using System;
using TubeRecorder.DefectFile;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;

namespace Brilato.Core
{
    /// <summary>
    /// The roll map of the inspection program: reads the images of the defects the user selects
    /// into the roll map buffers like the QLink one, and asks the data processing thread
    /// (SequentialTasks.ConcurrentTasks) to show them. Teach reads a defect and hands its entry
    /// to OnTeach (on the reading thread), so its pixels can be taught into the reference.
    /// </summary>
    public class nqDynamicRollMapProcessingClass : nQLinkDynamicRollMapProcessingClass
    {
        private bool m_Teach;

        public nqDynamicRollMapProcessingClass(DefectImageBuffers imageBuffers, RollTicket ticket, nqDefectFile defectFile, bool showBlobsInZoneColors)
            : base(imageBuffers, ticket, defectFile, SequentialTasks.ConcurrentTasks)
        {
            ShowBlobsInZoneColors = showBlobsInZoneColors;
        }

        /// <summary>
        /// The defect pixels are to be shown in the colours of their zones.
        /// </summary>
        public bool ShowBlobsInZoneColors { get; }

        public event Action<DefectFileEntryData> OnTeach;

        /// <summary>
        /// Shows the selected defect and teaches it.
        /// </summary>
        public void Teach(SelectedDefect defect, uint wasteMask)
        {
            Request(() => m_Teach = true);
            SelectStorageIndicies(defect, wasteMask);
            Request(() => m_Teach = false);
        }

        protected override void OnDefectLoaded(DefectFileEntryData data)
        {
            if (m_Teach)
            {
                OnTeach?.Invoke(data);
            }
        }
    }
}
