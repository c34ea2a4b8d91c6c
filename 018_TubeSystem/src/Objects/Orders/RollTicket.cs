/*
 * Holds the identity, naming, counters and lifecycle times of one inspected roll, and carries it
 * between processes and storage. The main constructor fills it from an order (production) or from
 * the roll counter (external roll). It builds RollID, a machine-plus-time RollUniqueID, and a
 * directory that AbsoluteDirectory resolves against DeserializedFrom. The RollID, RollDescription
 * and State setters raise the static RollTicketChanged event unless IsDeserializing is set. Binary
 * storage uses BinaryFormatter and copies results back through SetValues. A license-dependent
 * SHA-256 over ticket fields and roll map file ends sets AllowedUsage and IsValid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using NLog;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection.RollCounter;
using TubeResources;
using TubeStorage.Binary;
using TubeStorage.Persistence;
using TubeStorage.Xml;
using TubeSystem.Workflow.NetCounters;

namespace TubeSystem.Objects.Orders
{
	/// <summary>
	/// Channel to move order/roll data
	/// </summary>
	[Serializable]
    [DebuggerDisplay("{RollID} | {State}")]
    public class RollTicket : IBinaryAccess, IBinaryBase, IRollTicket, ICustomDeserializable
	{
		/// <summary>
		/// Low level serialization version (needed in private XML serialization).
		/// </summary>
		public const int SerializationVersion = 1;

		/// <summary>
		/// Name of the prototype in storage.
		/// </summary>
		public const string PublicName = "RollTicket";

		/// <summary>
		/// Version of this roll ticket implementation
		/// </summary>
		public const string CurrentVersion = "0.9";

        /// <summary>
        /// Lock in database to make roll creation unique between different TubeScan / QLink instances
        /// </summary>
        public const string ROLL_CREATION_LOCK_NAME = "TubeScanRollCreator";

        /// <summary>
        /// Extension for non started rolls on job queue
        /// </summary>
        public const string OnQueueExtension = ".item";

		/// <summary>
		/// Extension for rolls with creation errors
		/// </summary>
		public const string ErrorExtension = ".error";

        /// <summary>
        /// Gets or sets the roll unique Identifier.
        /// </summary>
        public string RollUniqueID { get; set; } = string.Empty;

        /// <summary>
        /// Arbitrary description text for art. no+roll number
        /// </summary>
        string rollDescription = string.Empty;

        /// <summary>
        /// Arbitrary description text for this order+article+roll
        /// </summary>
        string rollID = string.Empty;

        /// <summary>
        /// Description text for this article description
        /// </summary>
        public string ArticleDescription { get; set; } = string.Empty;

        /// <summary>
        /// ArticleID
        /// </summary>
        public string ArticleID { get; set; } = string.Empty;

        /// <summary>
        /// OrderID
        /// </summary>
        public string OrderID { get; set; } = string.Empty;

        /// <summary>
        /// Description text for this order
        /// </summary>
        public string OrderDescription { get; set; } = string.Empty;

        /// <summary>
        /// current roll initiator
        /// </summary>
        public string Operator { get; set; } = string.Empty;

        /// <summary>
        /// serial number of the equipment where the roll was created
        /// </summary>
        public string InspectionMachineSerialNumber { get; set; } = string.Empty;

        /// <summary>
        /// name of the job (template) used to created the roll
        /// </summary>
        public string TemplateName { get; set; } = string.Empty;

        /// <summary>
        /// Factberrors configuration
        /// </summary>
        public RepeatConfig RepeatConfig { get; set; } = new RepeatConfig(0d, 0d, 0d, 0, 0, false, 0d, new LaneSize[1]);

        /// <summary>
        /// Relative directory to persistent roll data
        /// </summary>
        public string RelativeDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Directory the roll ticket was deserialized from
        /// </summary>
        [XmlIgnore]
        public string DeserializedFrom { get; set; } = string.Empty;

        /// <summary>
        /// Backing field for InspectionMachineName; while it is blank, the getter reports
        /// InspectionMachineSerialNumber instead.
        /// </summary>
        private string m_InspectionMachineName = string.Empty;

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        public RollTicket()
		{
			// Nothing to do here.
		}

        /// <summary>
        /// Constructor for deserialization by XML serializer
        /// </summary>
        /// <param name="ticketDirectory">directory of the serialized time from</param>
        public RollTicket(string ticketDirectory)
        {
            // AbsoluteDirectory resolves RelativeDirectory against this directory.
            DeserializedFrom = ticketDirectory;
        }

        /// <summary>
        /// class constructor.
        /// </summary>
        /// <param name="serialNumber">serialNumber unique identifier/hostname of current equipment</param>
        /// <param name="inspectionMachineName">inspection machine name</param>
        /// <param name="inProduction">Should I created a real roll ticket</param>
        /// <param name="currentOrder">Order managing the new roll</param>
        /// <param name="rollID">Originally set roll ID</param>
        /// <param name="config"></param>
        /// <param name="defaultDirectory">Directoy to store ticket to</param>
        /// <param name="ticketDirectory"></param>
        /// <param name="currentJobName"></param>
        public RollTicket(string serialNumber, string inspectionMachineName, bool inProduction, IOrder currentOrder, string rollID, RepeatConfig config, string defaultDirectory, string ticketDirectory, string currentJobName)
		{
			// Suppresses RollTicketChanged while the fields are filled; reset at the end, so
			// listeners hear nothing about a ticket still under construction.
			IsDeserializing = true;

		    // Must be set before CreateUniqueRollId and GetRollIDWithTime, because both format
		    // CreationTime into their result.
		    CreationTime = DateTime.Now;
            InspectionMachineName = inspectionMachineName;

		    // These lines run for external rolls too, so currentOrder and its CurrentPosition must
		    // be non-null in every case.
		    ArticleID = currentOrder.CurrentPosition.ArticleID;
		    ArticleDescription = currentOrder.CurrentPosition.ArticleDescription;
		    OrderID = currentOrder.OrderID;
		    OrderDescription = currentOrder.OrderDescription;
            OrderPosition = currentOrder.CurrentPosition.Index;
            TemplateName = currentJobName ?? string.Empty;

		    // A null serial number becomes "unknown", so RollUniqueID always has a machine part.
		    if (serialNumber == null)
                serialNumber = "unknown";

            InspectionMachineSerialNumber = serialNumber;
		    RollUniqueID = CreateUniqueRollId(InspectionMachineSerialNumber);

            // copy this roll repeat configuration
            RepeatConfig = config;

            // remember deserialization directory in case file move is requested
		    DeserializedFrom = ticketDirectory;

            // Production rolls take the next number within the order: with CurrentRollCount 4 the
            // roll becomes number 5. GetInitialRollID needs this number when rollID is blank, so
            // the order of these two lines matters.
            if (inProduction)
            {
                RollNumber = currentOrder.CurrentPosition.CurrentRollCount + 1;
                RollID = GetInitialRollID(rollID);
                var rollIDWithTime = GetRollIDWithTime();

                // folder on one level under the order to make relative paths simple
                var orderdir = new DirectoryInfo(currentOrder.Directory);
                // The roll folder sits under the order folder's name, two levels up from
                // DeserializedFrom. Example: ..\..\Order7\ followed by the RollID-with-time name.
                RelativeDirectory = Path.Combine(@"..\..\", orderdir.Name, rollIDWithTime);
            }
            else
            {
                // not in production = external roll = no order but roll number from roll number counter
                IRollCounterReadService rollCounterReadService = ServiceExtensions.Services[ServiceType.RollCounterReadService] as IRollCounterReadService;
                // RollNumber stays 0 unless a roll counter service exists and the license is
                // either a QLink rewinder or has neither reduced external roll feature. With 0,
                // RollDescription shows ArticleID and the default RollID ends in -000.
                if (rollCounterReadService != null)
                {
                    var licenseServie = ServiceExtensions.Services[ServiceType.License] as ILicenseService;
                    if (licenseServie != null && (licenseServie.IsQLinkRewinder() || (!licenseServie.IsLicenseFeatureEnabled(Licenses.REDUCED_ROLLS_EXTERNAL_1) && !licenseServie.IsLicenseFeatureEnabled(Licenses.REDUCED_ROLLS_EXTERNAL_2))))
                    {
                        RollNumber = rollCounterReadService.RollNumber;
                    }
                }
                // External rolls always get a default RollID and live directly in
                // defaultDirectory, with no relative part.
                RollID = GetInitialRollID(null);
			    RelativeDirectory = String.Empty;
			    DeserializedFrom = defaultDirectory;
            }

			IsDeserializing = false;
		}

		/// <summary>
		/// Fire a change notification when RollTicket changes.
		/// </summary>
		public void FireChangeNotification() 
		{ 
			// The event starts with an empty handler, so it can be raised without a null check.
			// Unlike the setters, this call ignores IsDeserializing.
			RollTicketChanged(this); 
		}

        /// <summary>
        /// Renames the roll folder to the current GetRollIDWithTime name, for example after RollID
        /// changed. Returns true only when the folder was moved; it returns false when no rename is
        /// needed or a step inside the try throws.
        /// </summary>
        public bool CorrectDirectoryName()
        {
            if (!NeedsRenaming)
                return false;

            string dir = Path.GetDirectoryName(AbsoluteDirectory);
            try
            {
                string newdir = Path.Combine(dir, GetRollIDWithTime());
                if (newdir == AbsoluteDirectory)
                    return false; // no change required
                Directory.Move(AbsoluteDirectory, newdir);
                // Updates whichever part held the folder name, so AbsoluteDirectory points at the
                // moved folder: the last segment of RelativeDirectory, or DeserializedFrom when
                // there is no relative part.
                if (!string.IsNullOrWhiteSpace(RelativeDirectory))
                {
                    RelativeDirectory = Path.Combine(Path.GetDirectoryName(RelativeDirectory), GetRollIDWithTime());
                }
                else
                {
                    DeserializedFrom = newdir;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets if base directory name must be corrected to match the RollID with time
        /// </summary>
        public bool NeedsRenaming
        {
            // Compares only the last path segment of AbsoluteDirectory with the expected name.
            get { return Path.GetFileName(AbsoluteDirectory) != GetRollIDWithTime(); }
        }

        /// <summary>
        /// The empty roll instance (local only).
        /// </summary>
        public static readonly RollTicket Empty = CreateEmpty();

        /// <summary>
        /// Builds the shared placeholder roll: no order, roll number 0, and the no-job subdirectory
        /// as ArticleID. RollUniqueID keeps its initial string.Empty, so IsEmpty holds for any
        /// ticket whose RollUniqueID is also string.Empty.
        /// </summary>
        private static RollTicket CreateEmpty()
        {
            // IsDeserializing blocks RollTicketChanged while the static Empty instance is built.
            RollTicket rollticket = new RollTicket { IsDeserializing = true };
            rollticket.ArticleID = nqDirectory.noJob_subdir;
            rollticket.RollNumber = 0;
            rollticket.RepeatConfig = new RepeatConfig(0d, 0d, 0d, 0, 0, false, 0d, new LaneSize[1]);
			
            rollticket.RelativeDirectory = string.Empty;
            rollticket.CreationTime = DateTime.Now;
            // Runs after RollNumber and ArticleID are set, because the default ID is made from
            // them.
            rollticket.RollID = rollticket.GetInitialRollID(null);

			rollticket.IsDeserializing = false;
			return rollticket;
        }

		/// <summary> 
		/// Gets and sets version of the roll ticket</summary> 
		public string Version
		{
			get { return version; }
			set { version = value; } 
		}
		/// <summary>
		/// Starts at CurrentVersion for new tickets; SetValues and deserialization overwrite it
		/// with the stored value.
		/// </summary>
		private string version = CurrentVersion;

		/// <summary>
		/// Gets or sets the index of the roll within the order.
		/// </summary>
		public Int32 RollNumber { get; set; }

        public string RollDescription
        {
            get
            {
                string rd = string.Empty;
                // Roll number 0 always shows ArticleID. Otherwise an explicit description wins,
                // and RollID is the fallback.
                if (RollNumber == 0) {
                   rd = ArticleID;
                } else {
                   rd = string.IsNullOrEmpty( rollDescription ) ? RollID : rollDescription;
                }
                return rd;
            }
            set
            {
                // Compares with the stored field, not the derived getter value. So setting the
                // text the getter already shows still stores it and raises the event.
                if (rollDescription != value)
                {
                    rollDescription = value;
                    if (!IsDeserializing)
                        RollTicketChanged(this);
                }
            }
        }

        /// <summary>
        /// Unique roll id, consisting of the order+article+roll number.
        /// </summary>
        public string RollID
        {
            get { return rollID; }
            set 
            { 
                // Raises RollTicketChanged only on a real change, and never while IsDeserializing
                // is set.
                if (rollID != value)
                {
                    rollID = value;
                    if (!IsDeserializing)
                        RollTicketChanged(this); 
                }
            }
        }


        RollState state;
        /// <summary>
        /// Updating roll ticket will trigger event if set.
        /// </summary>
        public static event Action<RollTicket> RollTicketChanged = roll => { };

        /// <summary>
        /// Gets the current <see cref="RollState"/> of the roll.
        /// </summary>
        public RollState State
        {
            get { return state; }
            // Only code inside the assembly can set the state; ChangeState goes through this
            // setter and also stamps the matching time.
            internal set
            {
                if (state != value)
                {
                    state = value;
                    if (!IsDeserializing)
                        RollTicketChanged(this);
                }
            }
        }

        /// <summary>
        /// Gets the flag if the roll is associate to an order
        /// </summary> 
        public bool HasOrder
        {
            // A blank OrderID and the UserMessages.NO_ORDER text both mean no order.
            get { return !string.IsNullOrWhiteSpace(OrderID) && UserMessages.NO_ORDER != OrderID; }
        }

        public int OrderPosition { get; set; }

        /// <summary>
        /// Gets the machine name where the roll has been created.
        /// </summary>
        public string InspectionMachineName
        {
            get
            {
                return !string.IsNullOrWhiteSpace(m_InspectionMachineName) ? m_InspectionMachineName : InspectionMachineSerialNumber;
            }
            set
            {
                // Blank values are ignored, so the name can't be cleared once set. Because of the
                // getter fallback, SetValues copying a ticket without a name stores that ticket's
                // serial number here.
                if (!string.IsNullOrWhiteSpace(value) && value != m_InspectionMachineName)
                {
                    m_InspectionMachineName = value;
                }
            }
        }

        /// <summary>
        /// Gets the current repeat number of the roll.
        /// </summary>
        public int RepeatCounter { get; set; }

		/// <summary>
		/// Defect rate calculated from inspection results (not inspection off and non-inspected)
		/// </summary>
		public int DefectCounter { get; set; }

        /// <summary>
        /// count repeats were machine is off + inspection off
        /// </summary>
        public int InspectionOffCounter { get; set; }

	    /// <summary>
	    /// Access rights. Default none.
	    /// </summary>
	    [DefaultValue(RollTicketUsage.None)]
	    public RollTicketUsage AllowedUsage { get; set; }

	    /// <summary>
	    /// Hash of the roll based on attributes and roll map files length.
	    /// </summary>
	    [DefaultValue(null)]
	    public string RollHash { get; set; }

	    /// <summary>
	    /// Check if hash matches current roll state.
	    /// </summary>
	    [XmlIgnore]
	    public bool IsValid => CalculateRollHash() == RollHash;

        /// <summary>
	    /// Allow access depending on software.
	    /// </summary>
	    public void UpdateHash()
	    {
	        // Cleared first, so a license without either reduced-rolls production feature leaves
	        // no hash; IsValid is then false, since CalculateRollHash never returns null. The
	        // level 2 feature wins over level 1. AllowedUsage is set before hashing because
	        // HashTicket includes it.
	        RollHash = null;

	        ILicenseService license = ServiceExtensions.Services[ServiceType.License] as ILicenseService;
	        if (license != null)
	        {
	            if (license.IsLicenseFeatureEnabled(Licenses.REDUCED_ROLLS_IN_PRODUCTION_2))
	            {
	                AllowedUsage = RollTicketUsage.Editable;
	                RollHash = CalculateRollHash();
	            }
	            else if (license.IsLicenseFeatureEnabled(Licenses.REDUCED_ROLLS_IN_PRODUCTION_1))
	            {
	                AllowedUsage = RollTicketUsage.Viewable;
	                RollHash = CalculateRollHash();
	            }
	        }
	    }

        /// <summary>
        /// This calculates a hash value from the roll repeat count and first and last bytes of the roll map files.
        /// If a malicious user espicially tries to modify the roll repeat count the roll map size must be modified also.
        /// </summary>
        /// <remarks>This works under the assumption that asymmetric cryptography is not used.</remarks>
        /// <returns>SHA256 completed with target roll data</returns>
        [DebuggerStepThrough]
        [DebuggerNonUserCode]
        [DebuggerHidden]
        [DebuggerStepperBoundary]
        [SecurityCritical]
        private string CalculateRollHash()
        {
            // Feeds the ticket text and both roll map fingerprints into one running digest. The
            // call order is part of the result, and UpdateHash and IsValid both depend on it.
            var hashAlgorithm = SHA256.Create(); // HMAC was removed,because this is used by including the key in the text
            
            // Write Ticket Data to hash
            HashTicket(hashAlgorithm);

            // Write Rollmap data to hash (defect estimation)
            HashFileFingerPrint(hashAlgorithm, Path.Combine(AbsoluteDirectory, "rollmap.tdf"));
            HashFileFingerPrint(hashAlgorithm, Path.Combine(AbsoluteDirectory, "rollmap.tdi"));

            // Finalize hash for empty data
            var bytes = new byte[0];
            // The empty final block completes the digest; Hash is only available after
            // TransformFinalBlock.
            hashAlgorithm.TransformFinalBlock(bytes, 0, 0);

            // Formats the 32 digest bytes as hex pairs separated by dashes, such as "3F-0A-...".
            return BitConverter.ToString(hashAlgorithm.Hash);
        }

        [DebuggerStepThrough]
        [DebuggerNonUserCode]
        [DebuggerHidden]
        [DebuggerStepperBoundary]
        [SecurityCritical]
        private void HashTicket(SHA256 hash)
        {
            // Usage name, unique ID and repeat count are written as text back to back, with no
            // separators, and hashed as one block. Changing AllowedUsage, RollUniqueID or
            // RepeatCounter after UpdateHash makes IsValid false.
            using (MemoryStream ms = new MemoryStream())
            using (var sw = new StreamWriter(ms))
            {
                // ID
                sw.Write(AllowedUsage.ToString());
                sw.Write(RollUniqueID);

                // Roll length
                sw.Write(RepeatCounter);

                // StreamWriter buffers, so without the flush ToArray would miss the text.
                sw.Flush();

                byte[] buffer = ms.ToArray();
                hash.TransformBlock(buffer, 0, buffer.Length, buffer, 0);
            }
        }

        [DebuggerStepThrough]
        [DebuggerNonUserCode]
        [DebuggerHidden]
        [DebuggerStepperBoundary]
        [SecurityCritical]
        private void HashFileFingerPrint(SHA256 hash, string fileName)
        {
            // Based on RollMap.cs:IsEmpty(),
            // but changed to fail save file not found etc.

            try
            {
                // Hashes the first and the last up to 65536 bytes rather than the whole file, so
                // large roll maps are never read in full.
                MemoryStream ms = new MemoryStream(); //  Byte-Array-MemoryStream
                var buffer = new byte[65536];

                // A missing file adds nothing, so a roll without roll map files still gets a
                // reproducible hash.
                if (File.Exists(fileName))
                {
                    using (var rollmapFileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        int filelength = rollmapFileStream.Read(buffer, 0, buffer.Length);

                        hash.TransformBlock(buffer, 0, filelength, buffer, 0);

                        // Counts the bytes left after the first block. A 100000-byte file leaves
                        // 34464, which are then read from the end, so the two reads don't overlap.
                        // A 200000-byte file has its last 65536 bytes hashed, and a file of 65536
                        // bytes or less is hashed only once.
                        var seek = rollmapFileStream.Seek(0, SeekOrigin.End) - filelength;
                        if (seek > 0)
                        {
                            int bufferlength = (int)Math.Min(buffer.Length, seek);
                            rollmapFileStream.Seek(-bufferlength, SeekOrigin.End);
                            filelength = rollmapFileStream.Read(buffer, 0, bufferlength);

                            hash.TransformBlock(buffer, 0, filelength, buffer, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the digest is still finished by the caller with whatever
                // was fed so far.
                logger.Error(ex, "Error hashing file {0}. It won't be viewable/editable. RollState={1}", fileName, State);
            }
        }

        /// <summary>
        /// Gets the defect rate
        /// </summary>
        [XmlIgnore]
        public double DefectRate { get{ return ( CountNotInsepctedAsBad? (DefectCounter+InspectionOffCounter) : DefectCounter )*100d / RepeatCounter; } }

	    /// <summary>
		/// Gets the total length in meters.
		/// </summary>
		public double TotalLength_m => RepeatCounter * RepeatConfig.RepeatHeight/1000d;

	    /// <summary>
		/// Convert repeat to length
		/// </summary>
		/// <param name="repeatCount">Repeat count</param>
		/// <returns>Repeat in meter</returns>
		public double ToLength_m(double repeatCount)
		{
			// RepeatHeight is in millimetres: 1200 repeats at 500 mm give 600 m. TotalLength_m
			// applies the same formula to RepeatCounter.
			return repeatCount * RepeatConfig.RepeatHeight/1000d;
		}

        /// <summary>
        /// Convert repeat to length in mm
        /// </summary>
        /// <param name="repeatCount">Repeat count</param>
        /// <returns>Repeat in millimeter</returns>
        public double ToLength_mm(double repeatCount)
        {
            return repeatCount * RepeatConfig.RepeatHeight;
        }

        /// <summary>
        /// Convert repeats to lenth
        /// </summary>
        /// <param name="length_mm">length in millimeter</param>
        /// <returns>repeats</returns>
        public double ToRepeats(double length_mm)
        {
            // Inverse of ToLength_mm: 600000 mm at 500 mm per repeat give 1200 repeats.
            return length_mm / RepeatConfig.RepeatHeight;
        }

		/// <summary>
		/// Convert repeat to label count
		/// </summary>
		/// <param name="repeatCount">Repeat count</param>
		/// <returns>Repeat in label count</returns>
		public double ToLabels(double repeatCount)
		{
			// Each repeat holds one label per lane.
			return repeatCount * RepeatConfig.LaneCount;
		}

		/// <summary>
		/// Convert repeat to image count
		/// </summary>
		/// <param name="repeatCount">Repeat count</param>
		/// <returns>Repeat in image count</returns>
		public double ToImages(double repeatCount)
		{
			// Example: 10 repeats, 4 lanes and 2 images per lane give 80 images.
			return ToLabels(repeatCount) * RepeatConfig.ImagesPerLane;
		}

        /// <summary>
        /// Switches DefectRate between counting only defects and also counting inspection-off
        /// repeats. With 5 defects, 3 off and 200 repeats, the rate is 2.5 or 4.0. With
        /// RepeatCounter 0, the double division gives NaN or infinity instead of throwing.
        /// </summary>
        public bool CountNotInsepctedAsBad { get; set; }

        /// <summary>
        /// Gets or sets the index of the next user waste with automatically created name.
        /// </summary>
        public int LastAutoCreatedUserWasteIndex { get; set; }

        public string AbsoluteDirectory
        {
            get
            {
                // GetFullPath resolves the ..\..\ part: DeserializedFrom base\queue\job with
                // ..\..\Order7\R5 gives base\Order7\R5. When both parts are empty, string.Empty is
                // returned without calling GetFullPath.
                string absoluteDir = Path.Combine(DeserializedFrom, RelativeDirectory);
                return string.IsNullOrWhiteSpace(absoluteDir) ? string.Empty : Path.GetFullPath(absoluteDir);
            }
        }

        /// <summary>
        /// Lifecycle times. ChangeState sets Pending, Skipped, Deleted, Sealed and Finished, but
        /// never CreationTime or ArchivedTime.
        /// </summary>
        public DateTime CreationTime { get; internal set;}
        public DateTime PendingTime { get; internal set;}
        public DateTime SkippedTime { get; internal set;}
        public DateTime DeletedTime { get; internal set;}
        public DateTime SealedTime { get; internal set;}
        public DateTime FinishedTime { get; internal set;}
        public DateTime ArchivedTime { get; internal set;}

        public void ChangeState(RollState newState)
        {
            DateTime stateTime;

            // The state setter fires only on a change, but the timestamp below is refreshed on
            // every call. So repeating ChangeState with the same state moves its time forward.
            bool change = newState != State;
            if (change)
            {
                this.State = newState;
            }

            stateTime = DateTime.Now;

            // States without a case here get no timestamp.
            switch (newState)
            {
                case RollState.Pending:
                    PendingTime = stateTime;
                    break;
                case RollState.Skipped:
                    SkippedTime = stateTime;
                    break;
                case RollState.Deleted:
                    DeletedTime = stateTime;
                    break;
                case RollState.Sealed:
                    SealedTime = stateTime;
                    break;
                case RollState.Finished:
                    FinishedTime = stateTime;
                    break;
            }
        }
        
        /// <summary>
        /// Copies the listed fields from another ticket with events suppressed, and always leaves
        /// IsDeserializing false afterwards.
        /// </summary>
        void SetValues(IRollTicket other)
		{
		    IsDeserializing = true;
		    RollID = other.RollID;
            Operator = other.Operator;
            RollUniqueID = other.RollUniqueID;
		    ArticleID = other.ArticleID;
		    ArticleDescription = other.ArticleDescription;
		    RollNumber = other.RollNumber;
		    RelativeDirectory = other.RelativeDirectory;
            DeserializedFrom = other.DeserializedFrom;
		    InspectionMachineName = other.InspectionMachineName;
            InspectionMachineSerialNumber = other.InspectionMachineSerialNumber;
		    OrderID = other.OrderID;
		    OrderDescription = other.OrderDescription;
		    OrderPosition = other.OrderPosition;
		    // Reads the other ticket's derived getter, so an unset description arrives as
		    // ArticleID or RollID and is stored here as explicit text.
		    RollDescription = other.RollDescription;
		    RepeatCounter = other.RepeatCounter;
		    DefectCounter = other.DefectCounter;
		    InspectionOffCounter = other.InspectionOffCounter;
            // Likewise fixes the other ticket's computed file name when it had none set.
            FileNameWithoutExt = other.FileNameWithoutExt;
		    LastAutoCreatedUserWasteIndex = other.LastAutoCreatedUserWasteIndex;
            CountNotInsepctedAsBad = other.CountNotInsepctedAsBad;
		    CreationTime = other.CreationTime;
		    PendingTime = other.PendingTime;
		    DeletedTime = other.DeletedTime;
		    SkippedTime = other.SkippedTime;
		    SealedTime = other.SealedTime;
		    FinishedTime = other.FinishedTime;
		    ArchivedTime = other.ArchivedTime;
            AllowedUsage = other.AllowedUsage;
            RollHash = other.RollHash;
            // With IsDeserializing on, this state change raises no event.
            State = other.State;

            Version = other.Version;

            // pitch config must be cloned!
            if (other.RepeatConfig != null)
            {
                // Copied through the constructor, so the two tickets don't share one RepeatConfig;
                // a null source keeps this ticket's current config.
                RepeatConfig = new RepeatConfig(other.RepeatConfig);
            }

			IsDeserializing = false;
		}

        public override string ToString()
        {
            return RollID;
        }

        #region IRollTicket Members

        /// <summary>
        /// check if both objects address same roll, despite maybe different data (or process id)
        /// </summary>
        /// <param name="other">Other ticket to compare with</param>
        /// <returns>true if the other contains data for the same roll</returns>
        public bool IsSameRollAs(IRollTicket other)
        {
            // Identity rests on RollUniqueID alone, so two tickets for one roll still match even
            // with different counters or state.
            return other != null && RollUniqueID.Equals(other.RollUniqueID);
        }

        /// <summary>
        /// returns true if this roll ticket addresses the default (empty) roll
        /// </summary>
        public bool IsEmpty { get { return IsSameRollAs(Empty); } }
        #endregion

        #region IBinaryAccess and IBinaryBase Members

        /// <summary>
        /// Store/Serialize to information into a byte array
        /// </summary>
        public byte[] Store()
        {
			using (var br = new MemoryStream())
			{
				// BinaryFormatter writes every instance field; static members such as
				// RollTicketChanged, Empty and logger are not included.
				var formatter = new BinaryFormatter();
				formatter.Serialize(br, this);
				return br.ToArray();
			}
        }


        /// <summary>
        /// Read/Deserialize object from a byte array
        /// </summary>
        /// <param name="data">serialized object</param>
        public void Load(byte[] data)
        {
			using (var bw = new MemoryStream(data))
			{
				var formatter = new BinaryFormatter();
				// Deserializes into a separate instance and copies it over with SetValues. This
				// object keeps its identity, raises no change events, and receives only the fields
				// SetValues lists.
				var roll = (RollTicket)formatter.Deserialize(bw);

				SetValues(roll);
			}
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            var storeArray = Store();
            // Length-prefixed, so BinaryRead knows how many bytes to hand to Load. The return
            // value counts the bytes written: 4 for the prefix plus the payload.
            writer.Write(storeArray.Length);
            writer.Write(storeArray);
            return 4 + storeArray.Length;
        }

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, Int16 aObjectVersion)
        {
            // io and aObjectVersion are not consulted; the returned byte count mirrors
            // BinaryWrite.
            int len = reader.ReadInt32();
            byte[] loadArray = reader.ReadBytes(len);
            Load(loadArray);
            return 4 + len;
        }

        Int16 IBinaryBase.Version
        {
            // _version is never assigned, so this reports 0, and assignments are discarded.
            get { return _version; }
            set { }
        }
        private Int16 _version;
        bool IBinaryBase.IsFixedSize { get { return false; } }
	    private int _fixedStorageSize = -1; 
		int IBinaryBase.StorageSize { get { return _fixedStorageSize; } }
        #endregion

        /// <summary>
        /// Create a deep copy of the RollTicket
        /// </summary>
        /// <returns></returns>
        public RollTicket Clone()
        {
            // The clone gets its own RepeatConfig but only the fields SetValues copies.
            var clone = new RollTicket();
            clone.SetValues(this);
            return clone;
        }

        /// <summary>
        /// Directory listings show RollID as the name and use RollUniqueID as the key.
        /// </summary>
        string IDirectoryItem.Name => RollID;

        string IDirectoryItem.UniqueID => RollUniqueID;

        /// <summary>
        /// Gets this creation date of the ticket
        /// </summary>
        [XmlIgnore]
        public DateTime CreationDate => CreationTime;
	    private string fileNameWithoutExt;

	    /// <summary>
        /// Gets or sets the current file name the roll ticket was saved under.
        /// </summary>
        [XmlIgnore]
        public string FileNameWithoutExt
        {
            // Until set, the name follows GetRollIDWithTime and so changes with RollID or
            // CreationTime; once set, it stays fixed.
            get { return fileNameWithoutExt != null ? fileNameWithoutExt : CorrectedFileNameWithoutExt; }
            set { fileNameWithoutExt = value; }
        }

        /// <summary>
        /// Gets the correct file name without extension based on naming convention
        /// </summary>
        public string CorrectedFileNameWithoutExt => GetRollIDWithTime();

	    /// <summary>
        /// Property can be false only if we are deserializing =restore from persistent record
        /// set initialization to false to get notifications about changed properties in the ticket
        /// </summary>
        [XmlIgnore]
        public bool IsDeserializing { get; set; }

        /// <summary>
        /// Backing field for LostMeters. LostRepeats converts it with 1000*LostMeters/RepeatHeight,
        /// so 1.5 m at 500 mm per repeat is 3 repeats.
        /// </summary>
        double lostMeters;
        /// <summary>
        /// Gets or sets the amount of lost material in length
        /// </summary>
        public double LostMeters
        {
            get { return lostMeters; }
            set { lostMeters = value; }
        }

        /// <summary>
        /// Gets the amount of lost material in repeats;
        /// </summary>
        public double LostRepeats => (1000.0 * LostMeters) / RepeatConfig.RepeatHeight;

	    /// <summary>
        /// Get or recover a default roll ID for new rolls
        /// </summary>
        /// <param name="rollID">newest roll id or null to get a default value</param>
        /// <returns>non empty roll id</returns>
        internal string GetInitialRollID(string rollID)
        {
            // A non-blank rollID is returned as is. Otherwise, with OrderID O7, ArticleID A1 and
            // RollNumber 5 the result is O7.A1-005, or O7-005 without an article; the number is
            // padded to three digits.
            return string.IsNullOrWhiteSpace(rollID) ? String.IsNullOrWhiteSpace(ArticleID) ? String.Format("{0}-{1:000}", OrderID, RollNumber) : String.Format("{0}.{1}-{2:000}", OrderID, ArticleID, RollNumber) : rollID;
        }

        /// <summary>
        /// Creat a unique identifyble string
        /// </summary>
        /// <param name="serialNumber">Inspection machine serial number</param>
        /// <returns>Unique id string</returns>
        internal string CreateUniqueRollId(string serialNumber)
        {
            // Combines machine serial and creation time, so two rolls from one machine share an ID
            // only if created within the same formatted time.
            return string.Format("{0}_{1}", serialNumber, CreationTime.ToString(nqFile.CasualDateTimeFormat));
        }

        /// <summary>
        /// Adds a unique time part to the roll ID for the folder name construction
        /// </summary>
        /// <returns></returns>
        internal string GetRollIDWithTime()
        {
            // RollID goes through MakeSafeFileName with a space and '_'. The creation time is
            // appended so folders and files of rolls with the same RollID stay distinct.
            string id = nqFile.MakeSafeFileName(RollID, new[] { ' ' },'_');
            return string.Format("{0}_{1}", id, CreationTime.ToString(nqFile.CasualDateTimeFormat));
        }

        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
	}
}
