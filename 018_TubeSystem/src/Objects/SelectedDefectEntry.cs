/*
 * Holds one defect selected for review: the LaneError it came from, the lane and track it was
 * found in, and whether it was accepted or rejected. Lane and track use -1 for not set. Every
 * constructor and Reset keep foundEntry non-null, so the pass-through properties have an object to
 * read. CopyFrom, CopyTo and Clone move all four pieces between entries, while Accept, Reject and
 * Reset drive the state.
 */
namespace TubeSystem.Objects
{
    /// <summary>
    /// Unknown is the zero value, so an entry whose state was never set reads as Unknown.
    /// </summary>
    public enum DefectAcceptedState 
    { 
        Unknown, 
        Accepted,
        NotAccepted
    }


    public class SelectedDefectEntry
    {
        #region FIELDS
        internal LaneError foundEntry;
        /// <summary>
        /// lane index on base to 0
        /// </summary>
        internal int lane = -1;
        
        /// <summary>
        /// track index in lane base on 0
        /// </summary>
        int track = -1;
        
        DefectAcceptedState state;
        #endregion        
        #region CONSTRUCTORS

        public SelectedDefectEntry()
        {
            this.foundEntry = new LaneError();
            this.track = -1;
            this.lane = -1;
        }


        public SelectedDefectEntry(LaneError error)
        {
            if (error != null) this.foundEntry = error;
            else this.foundEntry = new LaneError();
            this.track = -1;
            this.lane = -1;
        }

        /// <summary>
        /// Chained constructors run this(error) first, so the LaneError fallback and the -1
        /// defaults apply before lane, track and state are overwritten.
        /// </summary>
        public SelectedDefectEntry(LaneError error, int lane)
            : this(error)
        {
            this.lane = lane;
        }

        public SelectedDefectEntry(LaneError error, int lane,int track)
            : this(error, lane)
        {
            this.track = track;
        }

        public SelectedDefectEntry(LaneError error,int lane, int track, DefectAcceptedState state):
            this(error,lane,track)
        {
            this.state = state;
        }

        #endregion
        #region INTERFACE
        #region COPY
        public void CopyFrom(SelectedDefectEntry other)
        {
            // A null foundEntry on the source leaves this entry's current LaneError in place,
            // while lane, track and state are always taken over.
            if (other.foundEntry != null)
                this.foundEntry = other.foundEntry;

            this.lane = other.lane;
            this.track = other.track;
            this.state = other.state;
        }

        public void CopyTo(SelectedDefectEntry target)
        {
            
            if (this.foundEntry != null)
            target.foundEntry = this.foundEntry;

            target.lane = this.lane;
            target.track = this.track;
            target.state = this.state;
        }

        public SelectedDefectEntry Clone()
        {
            // Starts from the default constructor's fresh LaneError, which CopyFrom then replaces
            // with this entry's one unless that is null.
            var temp = new SelectedDefectEntry();
            temp.CopyFrom(this);
            return temp;
        }
        #endregion

        #region OPERATIONS

        public void Accept()
        {
            this.state = DefectAcceptedState.Accepted;
        }

        public void Reject()
        {
            this.state = DefectAcceptedState.NotAccepted;
        }

        /// <summary>
        /// Returns the entry to the same values the parameterless constructor gives, with the state
        /// back to Unknown.
        /// </summary>
        public void Reset() 
        {
            this.foundEntry = new LaneError();
            this.track = -1;
            this.lane = -1;
            this.state = DefectAcceptedState.Unknown;
        }       
       
        #endregion

        #region PROPERTIES
       
        public bool IsAccepted => (this.state == DefectAcceptedState.Accepted);
        public bool IsNotAccpeted => (this.state == DefectAcceptedState.NotAccepted);
        public bool IsUnknown => (this.state == DefectAcceptedState.Unknown);
        


        public LaneError FoundEntry
        { 
            get { return foundEntry; }
            set { foundEntry = value; }
        }

        public double DefectPosition => foundEntry.DefectPosition;
        public int DefectStorageIndex => this.foundEntry.DefectStorageIndex;
        public int EventStorageIndex => this.foundEntry.EventStorageIndex;

        public int Lane { get { return lane; } set { this.lane = value; } }
        public int Track { get { return track; } set { this.track = value; } }
        public DefectAcceptedState State { get { return state; } set { state = value; } }
 

        #endregion
        #endregion

    }
}
