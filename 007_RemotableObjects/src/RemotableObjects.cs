/*
 * Exposes a DefectsData instance over .NET Remoting through MyRemotableObjectR, a
 * MarshalByRefObject whose members forward to the wrapped ServerInstance. MyLocalObjectRemoting is
 * a DefectsData subclass fed by such a provider. Its ListDoubles and LaneDisabled getters copy
 * only the entries the local list lacks, so repeated reads fetch just the new tail. That copy
 * assumes the provider's lists only grow by appending, and entries already copied are never
 * refreshed or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Runtime.Remoting;


namespace RemotableObjects
{
    /// <summary>
    /// Because this derives from MarshalByRefObject, a caller in another domain holds a proxy, and
    /// each member runs against ServerInstance where this object lives.
    /// </summary>
    public class MyRemotableObjectR : MarshalByRefObject, TubeSystem.Objects.nqIDefectsData
    {
        public TubeSystem.Objects.DefectsData ServerInstance;
        public List<double> _doubles = new List<double>();
        /// <summary>
        /// Builds its own DefectsData with both constructor arguments null.
        /// </summary>
        public MyRemotableObjectR()
        {
            ServerInstance = new TubeSystem.Objects.DefectsData(null, null);
        }
        /// <summary>
        /// The given instance must not be null, or every forwarding member throws
        /// NullReferenceException.
        /// </summary>
        public MyRemotableObjectR(TubeSystem.Objects.DefectsData aMyRemotableObjectInstance)
        {
            ServerInstance = aMyRemotableObjectInstance;
        }
        public void SetMessage(string message)
        {
            ServerInstance.SetMessage(message);
        }

        public void GetAllMachineCounters(out int aClearCounter, out double aPosition, out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal)
        {
            throw new NotImplementedException();
        }

        public void GetUpdateMasks(out long aDefectsUpdateMask, out long aTrackEventsUpdateMask, out long aLaneWasteUpdateMask, out long aLaneOffOnUpdateMask)
        {
            throw new NotImplementedException();
        }

        public int IntValue
        {
            set { ServerInstance.IntValue = value; }
            get { return ServerInstance.IntValue; }
        }

        public List<double> ListDoubles
        {
            get { return ServerInstance.ListDoubles; }
        }

        /// <summary>
        /// Counts the list here, next to the data, so a caller can get the size without taking the
        /// list itself.
        /// </summary>
        public int ListDoubles_Count
        {
            get { return ServerInstance.ListDoubles.Count; }
        }
        /// <summary>
        /// Unlike ListDoubles_Count, this value comes from the wrapped object's own property.
        /// </summary>
        public int ListDoubles_Count2
        {
            get { return ServerInstance.ListDoubles_Count2; }
        }

        public TubeWpfControls.EventDefinition.nqListLaneDisabled LaneDisabled
        {
            get { return ServerInstance.LaneDisabled; }
        }
        public int LaneDisabled_Count
        {
            get
            {
                return ServerInstance.LaneDisabled.Count;
            }
        }
        /// <summary>
        /// Unlike LaneDisabled_Count, this value comes from the wrapped object's own property.
        /// </summary>
        public int LaneDisabled_Count2
        {
            get { return ServerInstance.LaneDisabled_Count2; }
        }

        public TubeWpfControls.EventDefinition.nqListLaneDisabled[] LaneOffOn
        {
            get { return ServerInstance.LaneOffOn; }
        }

        public TubeSystem.Objects.nqListLaneError[] Defects
        {
            get { return ServerInstance.Defects; }
        }
        public TubeSystem.Objects.nqListLaneError[] TrackEvents
        {
            get { return ServerInstance.TrackEvents; }
        }
        public TubeWpfControls.EventDefinition.nqListLaneWaste[] LaneWaste
        {
            get { return ServerInstance.LaneWaste; }
        }

    }

    public class MyLocalObjectRemoting : TubeSystem.Objects.DefectsData
    {
        /// <summary>
        /// May be null, in which case the overridden getters return the local lists unchanged.
        /// </summary>
        MyRemotableObjectR _remoteProvider;
        public MyLocalObjectRemoting(MyRemotableObjectR aRemoteProvider)
            : base(null, null)
        {
            _remoteProvider = aRemoteProvider;
        }
        public override List<double> ListDoubles
        {
            get
            {
                if (_remoteProvider != null)
                {
                    // The provider's list is read twice, once for its count and once for the
                    // range, so each read is a separate call to the provider.
                    int c = _remoteProvider.ListDoubles.Count;
                    // Example: the provider holds 10 values and the local list holds 7, so i is 3
                    // and GetRange(7, 3) appends the values at indexes 7 to 9; if the provider
                    // holds fewer, i is not positive and nothing changes.
                    int i = c - _doubles.Count;
                    if (i > 0)
                        _doubles.AddRange(_remoteProvider.ListDoubles.GetRange(_doubles.Count, i));
                }
                return _doubles;
            }

        }

        public override TubeWpfControls.EventDefinition.nqListLaneDisabled LaneDisabled
        {
            get
            {
                if (_remoteProvider != null)
                {
                    // Same tail copy as ListDoubles, applied to the inherited _laneDisabled list.
                    int c = _remoteProvider.LaneDisabled.Count;
                    int i = c - _laneDisabled.Count;
                    if (i > 0)
                        _laneDisabled.AddRange(_remoteProvider.LaneDisabled.GetRange(_laneDisabled.Count, i));
                }
                return _laneDisabled;
            }

        }

    }

}
