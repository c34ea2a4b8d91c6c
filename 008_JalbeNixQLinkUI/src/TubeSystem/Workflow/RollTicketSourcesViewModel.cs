/*
 * Keeps an observable list of roll ticket source infos in step with the registered source info
 * service, and exposes commands to add and remove them. The service is looked up in the service
 * registry. The list is filled from the service's current infos and then kept current through its
 * Added and Removed events, which Dispose unsubscribes. Adding hands control to a child add-source
 * view model, and removing forwards the selected info to the service; the list itself changes only
 * through the service's events.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.QLink.UI.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using TubeContracts.Configuration;
using TubeWpfControls.Commands;


namespace TubeSystem.Workflow
{
    public class RollTicketSourcesViewModel : IDisposable
    {
        #region Commands

        public ActionCommand AddCommand { get; private set; }

        public RelayCommand<IRollTicketSourceInfo> EditCommand { get; private set; }

        public RelayCommand<IRollTicketSourceInfo> RemoveCommand { get; private set; }

        #endregion

        #region Observables
        /// <summary>
        /// Changes only through the constructor's initial fill and the two service event handlers.
        /// </summary>
        public ObservableCollection<IRollTicketSourceInfo> Infos { get; private set; } = new ObservableCollection<IRollTicketSourceInfo>();
        #endregion

        /// <summary>
        /// Resolved in a field initializer, before the constructor body runs; a null result leaves
        /// the list empty and subscribes no events.
        /// </summary>
        private IRollTicketSourceInfoService m_SourceInfoService = (IRollTicketSourceInfoService)ServiceExtensions.Services[ServiceType.RollTicketSourceInfo];
        private AddRollTicketSourceViewModel m_AddSourceVM = new AddRollTicketSourceViewModel();
        public RollTicketSourcesViewModel()
        {
            AddCommand = new ActionCommand(p =>
            {
                Add();
            });

            // Its can-execute check returns false for every item, so controls bound to it stay
            // disabled.
            EditCommand = new RelayCommand<IRollTicketSourceInfo>(p => Remove(p), p =>
            {
                return false;
            });

            // Enabled only when the parameter is not null.
            RemoveCommand = new RelayCommand<IRollTicketSourceInfo>(p => Remove(p), p =>
            {
                return CanRemove(p);
            });

            // The commands are created before this check, so the command properties are set even
            // when no service is registered.
            if (m_SourceInfoService == null)
            {
                return;
            }

            foreach (IRollTicketSourceInfo info in m_SourceInfoService.GetAllSourceInfos())
            {
                Infos.Add(info);
            }

            m_SourceInfoService.Added += SourceInfoService_Added;
            m_SourceInfoService.Removed += SourceInfoService_Removed;
        }

        private void SourceInfoService_Removed(IRollTicketSourceInfo info)
        {
            Infos.Remove(info);
        }

        private void SourceInfoService_Added(IRollTicketSourceInfo info)
        {
            Infos.Add(info);
        }

        #region Commands

        private void Add()
        {
            m_AddSourceVM.EnableInput();
        }

        /// <summary>
        /// Passes the given info to the child view model's change-name mode.
        /// </summary>
        private void Edit(IRollTicketSourceInfo info)
        {
            m_AddSourceVM.EnableChangeNameMode(info);
        }

        private bool CanRemove(IRollTicketSourceInfo info)
        {
            return info != null;
        }

        private void Remove(IRollTicketSourceInfo info)
        {
            // A null info is ignored here as well as by CanRemove.
            if(info != null)
                m_SourceInfoService.Remove(info);
        }
        #endregion




        /// <summary>
        /// Unsubscribes only when the service was found, which mirrors the constructor, and
        /// disposes the child view model in every case.
        /// </summary>
        public void Dispose()
        {
            if (m_SourceInfoService != null)
            {
                m_SourceInfoService.Added -= SourceInfoService_Added;
                m_SourceInfoService.Removed -= SourceInfoService_Removed;
            }
            m_AddSourceVM.Dispose();
        }

        /// <summary>
        /// Hides the input window of a source; an input under way is cancelled.
        /// </summary>
        public void HideChildWindows()
        {
            m_AddSourceVM.DisableInputCommand.Execute(null);
        }
    }
}
