/*
 * A view model for a form that adds a roll ticket source or renames an existing one, with every
 * check and change delegated to the roll ticket source info service. The constructor reads the
 * license to choose which source kinds are offered and creates the window that shows the form.
 * EnableInput opens the form in add mode and EnableChangeNameMode opens it in edit mode;
 * PathInputAllowed records which mode is active. When the service accepts a confirm, the fields
 * are cleared and input is switched off. Dispose closes the window.
 */
using System;
using System.Runtime.CompilerServices;
using AuxiliaryFunctions.Extensions;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Pattern;
using TubeSystem.Workflow;
using TubeWpfControls.Commands;

namespace JalbeNix.QLink.UI.Settings
{
    public class AddRollTicketSourceViewModel : NotifyPropertyChanged, IDisposable
    {
        private bool m_InputEnabled;
        private string m_UNCPath = string.Empty;
        private string m_Name = string.Empty;
        private bool m_EditingAllowed;
        private bool m_LocalPressAvailable = true;
        private bool m_IsLocalPress;
        private SourceKind m_SourceKind;
        /// <summary>
        /// Default choice of kinds, used when no license service is found or when the license
        /// matches neither branch in the constructor.
        /// </summary>
        private SourceKind[] m_AvailableSourceKinds = new SourceKind[] { SourceKind.LocalPress, SourceKind.Folder };

        private IRollTicketSourceInfo m_OldInfo;
        private AddRollTicketSourceWindow m_AddSourceWindow;

        /// <summary>
        /// Field initializers run before the constructor body, so the service must already be
        /// registered when this view model is built: the SourceKind assignment in the constructor
        /// reads HasLocalPress from it.
        /// </summary>
        private IRollTicketSourceInfoService m_SourceInfoService = ServiceExtensions.Services[ServiceType.RollTicketSourceInfoService] as IRollTicketSourceInfoService;


        public string UNCPath
        {
            get { return m_UNCPath; }
            set
            {
                if (m_UNCPath != value)
                {
                    m_UNCPath = value;
                    NotifyPropertyChange();
                }
            }
        }


        public string Name
        {
            get { return m_Name; }
            set
            {
                if (m_Name != value)
                {
                    m_Name = value;
                    NotifyPropertyChange();
                }
            }
        }

        public SourceKind SourceKind
        {
            get { return m_SourceKind; }
            set
            {
                if (m_SourceKind != value)
                {
                    m_SourceKind = value;
                    // Offering local press needs both conditions. For example, with no local press
                    // registered yet, choosing LocalPress gives true and choosing Folder gives
                    // false. If a local press already exists, the result is false for every kind.
                    LocalPressAvailable = !m_SourceInfoService.HasLocalPress && value == SourceKind.LocalPress;
                    NotifyPropertyChange();
                }
            }
        }


        public bool IsLocalPress
        {
            get { return m_IsLocalPress; }
            set
            {
                if (m_IsLocalPress != value)
                {
                    m_IsLocalPress = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Only EnableInput, EnableChangeNameMode and DisableInput change this, so the form opens
        /// and closes only through those methods.
        /// </summary>
        public bool InputEnabled
        {
            get { return m_InputEnabled; }
            private set
            {
                if (m_InputEnabled != value)
                {
                    m_InputEnabled = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Besides letting the path be edited, this flag picks the operation in Confirm: true adds
        /// a new source and false edits m_OldInfo.
        /// </summary>
        public bool PathInputAllowed
        {
            get { return m_EditingAllowed; }
            set
            {
                if (m_EditingAllowed != value)
                {
                    m_EditingAllowed = value;
                    NotifyPropertyChange();
                }
            }
        }

        public bool LocalPressAvailable
        {
            get { return m_LocalPressAvailable; }
            set
            {
                if (m_LocalPressAvailable != value)
                {
                    m_LocalPressAvailable = value;
                    NotifyPropertyChange();
                }
            }
        }

        public SourceKind[] AvailableSourceKinds
        {
            get { return m_AvailableSourceKinds; }
            set
            {
                if (m_AvailableSourceKinds != value)
                {
                    m_AvailableSourceKinds = value;
                    NotifyPropertyChange();
                }
            }
        }

        public ActionCommand ConfirmCommand { get; private set; }
        public ActionCommand DisableInputCommand { get; private set; }
        public ActionCommand FolderBrowserCommand { get; private set; }

        public AddRollTicketSourceViewModel()
        {
            // The confirm command can run only while the service validates the current path, name,
            // kind and local-press flag.
            ConfirmCommand = new ActionCommand(p => Confirm(), p => ValidateInput());
            DisableInputCommand = new ActionCommand(p => DisableInput());
            FolderBrowserCommand = new ActionCommand(p => ShowBrowser());

            // The cast gives null if the service is missing or of another type; in that case the
            // default kinds stay.
            var licenseService = ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;
            if (licenseService != null && licenseService.IsQLinkRewinder())
            {
                AvailableSourceKinds = new[] { SourceKind.Rewind, SourceKind.Folder };
            }
            else if (licenseService != null && licenseService.IsLicenseFeatureEnabled(Licenses.Inspection))
            {
                AvailableSourceKinds = new[] { SourceKind.Folder };
            }

            // set the initially selected source kind, if possible
            if (AvailableSourceKinds.Length > 0)
            {
                // The first offered kind becomes the initial selection, for example Rewind for a
                // rewinder license. The setter skips its work when the value equals the current
                // one.
                SourceKind = AvailableSourceKinds[0];
            }

            m_AddSourceWindow = new AddRollTicketSourceWindow(this);
        }

        public void EnableInput()
        {
            PathInputAllowed = true;
            // Uses the same rule as the SourceKind setter, so local press is offered only when
            // none exists and LocalPress is selected.
            LocalPressAvailable = !m_SourceInfoService.HasLocalPress && m_SourceKind == SourceKind.LocalPress;
            InputEnabled = true;
        }

        internal void EnableChangeNameMode(IRollTicketSourceInfo info)
        {
            // Kept so that Confirm can pass the unchanged original to Edit alongside the new
            // values.
            m_OldInfo = info;
            UNCPath = info.UNCPath;
            Name = info.Name;
            SourceKind = info.SourceKind;
            PathInputAllowed = false;
            // This must come after the SourceKind assignment, because that setter recomputes
            // LocalPressAvailable; forcing false here stops local press from being offered in edit
            // mode.
            LocalPressAvailable = false;
            InputEnabled = true;
        }

        private bool ValidateInput()
        {
            return m_SourceInfoService.Validate(m_UNCPath, m_Name, m_SourceKind, m_IsLocalPress);
        }

        private void Confirm()
        {
            // Built from the current field values, so the path and kind typed or chosen in the
            // form go into the add or edit call.
            var info = new RollTicketSourceInfo(m_Name, m_UNCPath, m_SourceKind, IsLocalPress);

            bool success = PathInputAllowed
                ? m_SourceInfoService.Add(info)
                : m_SourceInfoService.Edit(m_OldInfo, info);

            // When the service rejects the request, the fields and open input are left as they
            // are, so the user can correct them and confirm again.
            if (success)
            {
                ResetInfo();
                DisableInput();
            }
        }

        private void DisableInput()
        {
            InputEnabled = false;
        }

        /// <summary>
        /// SourceKind is not reset, so the next add starts with the kind that was last used.
        /// </summary>
        private void ResetInfo()
        {
            Name = string.Empty;
            UNCPath = string.Empty;
            IsLocalPress = false;

            m_OldInfo = null;
            // Unlike EnableInput, this ignores the selected kind and only checks whether a local
            // press already exists.
            LocalPressAvailable = !m_SourceInfoService.HasLocalPress;
        }

        private void ShowBrowser()
        {
            using(var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                // Uri.TryCreate turns an absolute path into a URI, so for example "C:\Rolls"
                // preselects "C:\Rolls" through LocalPath. A relative or empty path fails and the
                // dialog opens without a preselected folder.
                dialog.SelectedPath = Uri.TryCreate(UNCPath, UriKind.Absolute, out Uri uri) ? uri.LocalPath : string.Empty;

                if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Cancelling keeps the earlier path.
                    UNCPath = dialog.SelectedPath;
                }
            }
        }

        public void Dispose()
        {
            // The window was created in the constructor, so disposing ends its lifetime together
            // with this view model.
            m_AddSourceWindow.Close();
        }
    }
}
