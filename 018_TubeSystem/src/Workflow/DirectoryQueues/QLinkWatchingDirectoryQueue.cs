/*
 * A watching directory queue of roll tickets, usually bound to one roll state. Enqueue first moves
 * a ticket to that state, then hands it to the base queue. If the ticket's "Queue" registration
 * can be taken exclusively, Enqueue also corrects the ticket's directory name before handing it
 * over, and releases the registration afterwards. Count changes seen through PropertyChanged are
 * re-raised as a collection reset and FileWatcherChanged, posted to the synchronization context
 * captured at construction. GetRollAsync falls back to briefly polling for a ticket that has not
 * yet appeared.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using TubeSystem.Objects.Orders;
using TubeStorage.Persistence;

namespace TubeSystem.Workflow.DirectoryQueues
{
	public class QLinkWatchingDirectoryQueue : WatchingDirectoryQueue<RollTicket>, ILocalized , INamedCollection, IGetContainingQueue, INotifyCollectionChanged
	{
		/// <summary>
		/// Set only by the root/queuePath constructor; the path-and-name constructor leaves it at
		/// the enum default.
		/// </summary>
		RollState m_LinkedState;
		/// <summary>
		/// Mirrors the accessibility reported through OnStateChanged.
		/// </summary>
		bool m_Accessible;

		public RollState LinkedState { get { return m_LinkedState; } }
        public string Localized { get { return GetLocalizedStateName(m_LinkedState); } }
        public string Name { get; private set; }

        public bool Accessible
		{
			get { return m_Accessible; }
			set
			{
				if (m_Accessible != value)
				{
					m_Accessible = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Accessible"));
				}

			}
		}

		public bool Contains(RollTicket roll)
		{
			// A ticket counts as contained when the indexer finds its RollUniqueID; a null lookup
			// means absent.
			return this[roll.RollUniqueID] != null;
		}

		/// <summary>
		/// Free-standing queue named by the caller, not derived from a state; subdirectory watching
		/// is optional and cleanup is off.
		/// </summary>
		public QLinkWatchingDirectoryQueue(string path, bool includeSubDirectories, string name) : 
            base(path, 1, typeof(RollTicket).Name, nqTubeScanVersion.TubeScanAssemblyVersion, includeSubDirectories, FileOptions.WriteThrough, false)
        {
            Name = name;
            // Called in the constructor so the captured context is that of the constructing
            // thread.
            FollowItemChanges();
        }

		/// <summary>
		/// The queue lives at root combined with queuePath and never watches subdirectories; its
		/// Name is the state's enum name.
		/// </summary>
		public QLinkWatchingDirectoryQueue(string root, string queuePath, RollState _linkedState, bool cleanUp = false) :
				base(Path.Combine(root, queuePath), 
					1, 
					typeof(RollTicket).Name, 
					nqTubeScanVersion.TubeScanAssemblyVersion, 
					false,
					FileOptions.WriteThrough,
					cleanUp)
		{
			m_LinkedState = _linkedState;
            Name = m_LinkedState.ToString();
            FollowItemChanges();
        }

        public async Task<RollTicket> GetRollAsync(string rollID)
        {
            // Returns at once when the ticket is already present; otherwise waits for the polling
            // task, which may still yield null.
            var roll = this[rollID];
            if (roll == null)
            {
                roll = await GetRollTicketTask(rollID);
            }

            return roll;
        }

        private Task<RollTicket> GetRollTicketTask(string rollID)
        {
            RollTicket roll = null;
            var ret = new Task<RollTicket>(() =>
            {
                // Each pass sleeps 100 ms, then looks the ticket up again. The break happens once
                // i reaches 11, so there are at most 12 lookups, about 1.2 s, and each sleep
                // blocks a pool thread.
                int i = 0;
                while (roll == null)
                {
                    System.Threading.Thread.Sleep(100);
                    roll = this[rollID];

                    if (i++ > 10)
                        break;
                }
                return roll;
            });
            // The task is created cold, so it must be started here or the await would never
            // finish.
            ret.Start();
            return ret;
        }

		public override void Enqueue(RollTicket ticket)
		{
			// The state is changed before registration and enqueueing, so the stored ticket
			// carries this queue's state.
			ticket.ChangeState(m_LinkedState);

			RollUserList userList = new RollUserList(ticket);
			bool registered = false;
			try
			{
				// If the exclusive registration fails, the ticket is still enqueued, just without
				// the directory-name correction.
				if (userList.RegisterExclusive("Queue", 0))
				{
					registered = true;
					ticket.CorrectDirectoryName();
				}

				base.Enqueue(ticket);

			}
			finally
			{
				// In a finally block, so a registration taken here is released even when
				// base.Enqueue throws.
				if (registered)
					userList.Unregister("Queue", 3000);
			}
		}

        protected override void OnStateChanged(bool isAccessible)
		{
			Accessible = isAccessible;
			base.OnStateChanged(isAccessible);
		}


        #region Change notification and state look-up

        private SynchronizationContext m_Context;

        /// <summary>
        /// Raised when the tickets of the queue change, with the queue's hash code and the new
        /// number of tickets; on the thread that created the queue when that has a
        /// synchronization context (the UI thread), else on the thread that saw the change.
        /// </summary>
        public event Action<int, int> FileWatcherChanged;

        /// <summary>
        /// Raised as a reset when the tickets change, on the same thread as FileWatcherChanged, so
        /// lists bound to the queue show its tickets again.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// This queue for its own state; a single queue holds no other.
        /// </summary>
        public QLinkWatchingDirectoryQueue GetQueue(RollState state)
        {
            return state == m_LinkedState ? this : null;
        }

        private void FollowItemChanges()
        {
            m_Context = SynchronizationContext.Current;
            PropertyChanged += OnQueuePropertyChanged;
        }

        private void OnQueuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Count changes are relayed; Accessible and other property changes are ignored
            // here.
            if (e.PropertyName != nameof(Count))
                return;

            if (m_Context == null)
                RaiseItemsChanged();
            else
                m_Context.Post(_ => RaiseItemsChanged(), null);
        }

        private void RaiseItemsChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            FileWatcherChanged?.Invoke(GetHashCode(), Count);
        }

        #endregion

        public static string GetLocalizedStateName(RollState state)
        {
            switch (state)
            {
                case RollState.InProduction:
                    return TubeResources.UserMessages.ROLL_STATE_PRODUCTION;
                case RollState.Pending:
                    return TubeResources.UserMessages.ROLL_STATE_PENDING;
                case RollState.Sealed:
                    return TubeResources.UserMessages.ROLL_STATE_SEALED;
                case RollState.Skipped:
                    return TubeResources.UserMessages.ROLL_STATE_SKIPPED;
                case RollState.Deleted:
                    return TubeResources.UserMessages.ROLL_STATE_DELETED;
                case RollState.Finished:
                    return TubeResources.UserMessages.ROLL_STATE_FINISHED;
                case RollState.Archived:
                    return TubeResources.UserMessages.ROLL_STATE_ARCHIVED;
                // Any state not listed above, including the default, shows the "none" text.
                default:
                    return TubeResources.UserMessages.ROLL_STATE_NONE;
            }
        }
    }
}
