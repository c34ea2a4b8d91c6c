/*
 * Manages one defect file and a companion ".tbp" event file, plus an in-memory DefectsData
 * collection of defects, track events, waste states and bookmarks. Initialize must succeed first:
 * it resolves license and settings services, decides whether data is persisted, creates
 * DefectsData and follows changes to the flush interval. OpenDefectStorageFileWrite then creates
 * both files. The Add methods record entries or bookmarks and mark the service dirty. Flush saves
 * dirty data at most once per configured interval. Close saves a final time, releases both files
 * and empties the collection for the next roll.
 */
using System;
using System.ComponentModel;
using System.IO;
using Native;
using AuxiliaryFunctions.Extensions;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeRecorder.DefectFile;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Bookmarks;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSpeedAlgorithms;
using TubeSystem.Objects.Orders;

namespace TubeRecorder
{
    public class DefectFileService : IInitializableService
    {
        public ServiceType ServiceType => ServiceType.DefectFile;

        /// <summary>
        /// Null while no file is open; IsFileOpen and HasReferenceImage test this field.
        /// </summary>
        private nqDefectFile m_defectFile;
        private IRollSettings m_RollSettings;
        private IRollMapBaseSettings m_RollMapSettings;
        private ILicenseService m_LicenseService;
        private IInspectionSettings m_InspectionSettings;
        private DefectsData m_defectsData;
        /// <summary>
        /// Dirty flag set by the Add methods and cleared only by Flush; UpdateAllToMaximum and
        /// LivePositionIncrementToMaximum leave it unchanged.
        /// </summary>
        private bool m_invalidated;
        /// <summary>
        /// When false, Save returns without updating headers or rewriting the event file, although
        /// entries are still recorded in memory.
        /// </summary>
        private bool m_storeDefectsData;
        private string m_eventFilePath;
        /// <summary>
        /// Seconds between saves: a negative value disables Flush, zero saves on every Flush call
        /// with pending changes, and a positive value throttles.
        /// </summary>
        private int m_FlushInterval;
        /// <summary>
        /// Set at construction, so with a positive interval the first save waits a full interval
        /// from creation.
        /// </summary>
        private DateTime m_lastFlush = DateTime.Now;
        private FileStream m_eventFile;

        public DefectFileService()
        {
            this.Register();
        }

        public nqDefectFile DefectFile => m_defectFile;

        public DefectsData DefectsData => m_defectsData;

        public bool HasReferenceImage => m_defectFile != null && m_defectFile.NumberOfReferenceEntries != 0;

        public bool IsFileOpen => m_defectFile != null;

        /// <summary>
        /// Only these three references gate initialization; m_InspectionSettings may still be null
        /// afterwards.
        /// </summary>
        public bool Initialized => m_RollSettings != null && m_LicenseService != null && m_RollMapSettings != null;

        /// <summary>
        /// Requires a prior successful Initialize, since m_RollSettings is read below.
        /// </summary>
        public void OpenDefectStorageFileWrite(string defectFilm)
        {
            string defectFileName = Path.GetFileNameWithoutExtension(defectFilm);
            string defectDirectory = Path.GetDirectoryName(defectFilm);

            // make sure we can write where we want by creating the directory if it doesn't already exist!
            Directory.CreateDirectory(defectDirectory);

            // Capacity and lane count come from the roll settings and are cast to uint.
            m_defectFile = new nqDefectFile(
                32,
                4,
                defectDirectory,
                defectFileName,
                (uint)m_RollSettings.MaxDefectStorageEntriesPerRoll,
                (uint)m_RollSettings.NumberOfLanes);

            // The event file sits beside the defect file with its extension swapped to ".tbp";
            // FileMode.Create truncates any existing file of that name.
            m_eventFilePath = Path.Combine(m_defectFile.FilePath, Path.ChangeExtension(m_defectFile.FileName, ".tbp"));
            m_eventFile = new FileStream(m_eventFilePath, FileMode.Create);
        }
        
        public void Close()
        {
            // Saving before disposal ensures the latest headers and event data reach disk.
            Save();

            if (m_defectFile != null)
            {
                // The event file is only closed inside this check because it is opened together
                // with the defect file.
                m_eventFile.Close();
                m_eventFile.Dispose();

                m_defectFile.Dispose();
                m_defectFile = null;
            }

            m_eventFilePath = null;
            // Requires m_defectsData, so Close also depends on a prior successful Initialize.
            m_defectsData.Clear();
        }

        private void Save()
        {
            if (m_defectFile == null || !m_storeDefectsData)
            {
                return;
            }

            // Headers are updated before the event data is rewritten.
            m_defectFile.UpdateHeaders();
            SaveData();
        }

        public void Flush()
        {
            // && binds tighter than ||. With an interval of 10 s, a last save at t and the current
            // time t+5 s, t+10 is later than now, so it returns.
            if (!m_invalidated || m_FlushInterval < 0 || m_FlushInterval > 0 && m_lastFlush.AddSeconds(m_FlushInterval) > DateTime.Now)
            {
                return;
            }

            // The timestamp and dirty flag are reset even when Save then returns early because no
            // file is open or storage is disabled.
            m_lastFlush = DateTime.Now;
            m_invalidated = false;
            Save();
        }

        private long SaveData()
        {
            // Each save rewrites the whole collection from the start of the file instead of
            // appending.
            m_eventFile.Position = 0;
            m_defectsData.SaveData(m_eventFile);

            // If this save is shorter than the previous one, the file is cut to the new length so
            // no stale trailing bytes remain.
            if (m_eventFile.Length > m_eventFile.Position)
            {
                m_eventFile.SetLength(m_eventFile.Position);
            }

            // The flush completes before returning; the returned position is the number of bytes
            // written by this save.
            m_eventFile.Flush();
            return m_eventFile.Position;
        }

        public void AddReferenceEntry(
            ulong aCurrentProcessedLine,
            ulong aCurrentRepeatNumber,
            double aRegQualityReference,
            ExclusiveNativeBuffer aReferenceBuffer,
            ulong aReferenceProcessedLine,
            ulong aReferenceRepeatNumber,
            uint aTotalNumberOfUsedPixels)
        {
            // Forwards to the open defect file; calling this with no file open fails on the null
            // m_defectFile.
            m_defectFile.DefectFileCreateReferenceEntry(
                aCurrentProcessedLine,
                aCurrentRepeatNumber,
                aRegQualityReference,
                aReferenceBuffer,
                aReferenceProcessedLine,
                aReferenceRepeatNumber,
                aTotalNumberOfUsedPixels);

            m_invalidated = true;
        }

        public void AddInspectionEntry(
            ulong aCurrentProcessedLine,
            ulong aCurrentRepeatNumber,
            int aNotInspectedRepeatCount,
            int aRegX,
            int aRegY,
            double aRegQualityReference,
            double aRegQualityDefect,
            ExclusiveNativeBuffer   aReferenceBuffer,
            ulong aReferenceProcessedLine,
            ulong aReferenceRepeatNumber,
            ExclusiveNativeSnapshootBuffer  aLiveOriginal,
            ExclusiveNativeBuffer   aFeatureMapByte,
            nqBlobFilter[]          aBlobFilters,
            int [,]                 aInspectionResult,
            int []                  aLaneAreas,
            uint                    aTotalNumberOfUsedPixels,
            WasteOperationControl wasteStates,
            LaneSize[]              laneConfig,
            int rotationWidth,
            bool wasteProcessingEnabled,
            LaneDefectSizeClassification sizes
        )
        {
            m_defectFile.DefectFileCreateInspectionEntry(
                aCurrentProcessedLine,
                aCurrentRepeatNumber,
                aNotInspectedRepeatCount,
                aRegX,
                aRegY,
                aRegQualityReference,
                aRegQualityDefect,
                aReferenceBuffer,
                aReferenceProcessedLine,
                aReferenceRepeatNumber,
                aLiveOriginal,
                aFeatureMapByte,
                aBlobFilters,
                aInspectionResult,
                aLaneAreas,
                aTotalNumberOfUsedPixels,
                wasteStates,
                laneConfig,
                rotationWidth,
                wasteProcessingEnabled,
                sizes
            );

            m_invalidated = true;
        }

        public void AddLaneInspectionBookmark(int laneNumber, bool enabled)
        {
            if (enabled)
            {
                m_defectsData.rmwAddLaneInspectionEnabledBookmarkOnCurrentPosition(laneNumber);
            }
            else
            {
                m_defectsData.rmwAddLaneInspectionDisabledBookmarkOnCurrentPosition(laneNumber);
            }

            m_invalidated = true;
        }

        public void AddBookmark(ICustomizableBookmark bookmark)
        {
            m_defectsData.CustomBookmarks.Add(bookmark);
            m_invalidated = true;
        }

        public void AddLaneDefect(int laneNumber, WasteState laneWasteState, LaneDefectSize errorSize, int eventStorageIndex = 0, bool suppressNotifyUpdate = false)
        {
            // Links the defect to the most recent defect-file entry, so it should follow the
            // matching AddInspectionEntry; with no entries the index is -1.
            m_defectsData.rmwAddLaneDefectOnCurrentPosition(
                laneNumber,
                (int)m_defectFile.TotalNumberOfEntries - 1,
                laneWasteState,
                errorSize,
                eventStorageIndex,
                suppressNotifyUpdate);

            m_invalidated = true;
        }

        public void AddTrackEvent(int trackNumber, int repeatNumber, int eventStorageIndex = 0)
        {
            // Uses the same latest-entry index as AddLaneDefect.
            m_defectsData.rmwAddTrackEvent(trackNumber, repeatNumber, eventStorageIndex, (int)m_defectFile.TotalNumberOfEntries - 1);
            m_invalidated = true;
        }

        public void AddWebWaste(WasteState webWaste)
        {
            m_defectsData.AddWebWaste(webWaste);
            m_invalidated = true;
        }

        public void AddNewReferenceBookmark(double repeatNumber)
        {
            m_defectsData.Bookmarks.AddNewReferenceBookmark(repeatNumber);
            m_invalidated = true;
        }

        public void AddNewInspectionBookmark(double repeatNumber, bool on)
        {
            if (on)
            {
                m_defectsData.Bookmarks.AddNewInspectionOnBookmark(repeatNumber);
            }
            else
            {
                m_defectsData.Bookmarks.AddNewInspectionOffBookmark(repeatNumber);
            }

            m_invalidated = true;
        }

        public void UpdateAllToMaximum()
        {
            m_defectsData.UpdateAllToMaximum();
        }

        public void LivePositionIncrementToMaximum()
        {
            m_defectsData.LivePositionIncrementToMaximum();
        }

        public uint GetWasteMask(double defectPosition)
        {
            return m_defectsData.GetWasteMask(defectPosition);
        }

        public LaneError GetLastError()
        {
            // An error is only reported when a last entry exists and its position is non-negative.
            if (DefectsData._lastDefectEntry != null && DefectsData._lastErrorPosition >= 0)
            {
                // A lane error needs both a lane number and a defect storage index ≥ 0; a track
                // error needs a track number and an event storage index ≥ 0.
                bool laneErrorFound = DefectsData._lastLaneNumber >= 0 && DefectsData._lastDefectStorageIndex >= 0;
                bool trackErrorFound = DefectsData._lastTrackNumber >= 0 && DefectsData._lastEventStorageIndex >= 0;

                if (laneErrorFound || trackErrorFound)
                {
                    // Track and Lane are both overwritten, so when only one pair is valid the
                    // other field can receive a negative number.
                    var lastError = DefectsData._lastDefectEntry.Clone();
                    lastError.Track = DefectsData._lastTrackNumber;
                    lastError.Lane = DefectsData._lastLaneNumber;
                    return lastError;
                }
            }

            return null;
        }

        public void Initialize()
        {
            // Returns at once if already initialized; otherwise the lookups run, and a failed
            // lookup leaves the service uninitialized so the call can be retried.
            if (Initialized) return;

            m_LicenseService = ServiceExtensions.Services[ServiceType.License] as ILicenseService;
            m_RollSettings = ServiceExtensions.Settings[SettingsType.RollManager] as IRollSettings;
            m_RollMapSettings = ServiceExtensions.Settings[SettingsType.RollMap] as IRollMapBaseSettings;
            m_InspectionSettings = ServiceExtensions.Settings[SettingsType.Inspection] as IInspectionSettings;

            if (!Initialized) return;

            // && binds tighter than ||, so data is stored with the inspection license, or with the
            // rewind license on a rewinder for which IsQLinkRewinder returns false.
            m_storeDefectsData = m_LicenseService.IsLicenseFeatureEnabled(Licenses.inspection) 
                                 || m_LicenseService.IsLicenseFeatureEnabled(Licenses.inspectionRewind) 
                                 && !m_LicenseService.IsQLinkRewinder();

            // DefectsData is created only here, so every Add, Get or Close call needs a successful
            // Initialize first.
            m_defectsData = new DefectsData();
            // The subscription keeps m_FlushInterval in line with later edits of the setting.
            m_RollMapSettings.PropertyChanged += OnRollMapSettingsChanged;
            m_FlushInterval = m_RollMapSettings.FlushIntervalSeconds;
        }

        private void OnRollMapSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FlushIntervalSeconds is handled; other property changes are ignored.
            switch (e.PropertyName)
            {
                case nameof(IRollMapBaseSettings.FlushIntervalSeconds):
                    m_FlushInterval = m_RollMapSettings.FlushIntervalSeconds;
                    break;
            }
        }
    }
}
