using System;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// The connection to the QLink server (NAS) and the QLink workflow options, kept with the
    /// system. The commands are format strings: NetworkInfoCommand takes the network device,
    /// NSLookupCommand the IP address, Login the IP address and the command to run there.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class QLinkConfiguration : ISettings, IQLinkSettings
    {
        private bool m_UseJobManagement;

        /// <summary>
        /// Raised with the new value when UseJobManagement of any QLinkConfiguration changes.
        /// </summary>
        public static event Action<bool> UseJobManagementChanged = activated => { };

        public SettingsType[] Type => new[] { SettingsType.QLinkConfiguration };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "QLinkConfiguration";

        public bool UseJobManagement
        {
            get { return m_UseJobManagement; }
            set
            {
                if (value != m_UseJobManagement)
                {
                    m_UseJobManagement = value;
                    UseJobManagementChanged(value);
                }
            }
        }

        /// <summary>
        /// A roll may be renamed to another order during production.
        /// </summary>
        public bool AllowOrderSwitchOnRollRenaming { get; set; }

        /// <summary>
        /// A renamed roll is spliced: the part before the renaming becomes a roll of its own.
        /// </summary>
        public bool AllowRollSpliceOnRollRenaming { get; set; }

        /// <summary>
        /// The rolls and orders are managed as with QLink, without a QLink server.
        /// </summary>
        public bool UseProductionWithoutQLink { get; set; }

        /// <summary>
        /// Name of the press, as QLink knows it.
        /// </summary>
        public string PressName { get; set; } = string.Empty;

        /// <summary>
        /// The press keeps its QLink data on a NAS.
        /// </summary>
        public bool NasInUse { get; set; }

        /// <summary>
        /// How the roll information is entered: typed or read from a barcode.
        /// </summary>
        public QLinkExpressionInputMode RollInfoInputMode { get; set; } = QLinkExpressionInputMode.Text;

        /// <summary>
        /// Regular expression that splits a barcode or an entry into the named capture groups.
        /// </summary>
        public string InputExpression { get; set; } = string.Empty;

        public string[] NamedCaptureGroups { get; set; } = new string[0];

        public bool UseBarcode { get; set; }

        /// <summary>
        /// MAC address of the NAS, woken up over the network before it is connected.
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// The NAS is shut down when TubeScan ends.
        /// </summary>
        public bool ShutdownNas { get; set; }

        public string ShutDownCommand { get; set; } = string.Empty;

        /// <summary>
        /// Network devices (comma separated) searched for the NAS.
        /// </summary>
        public string NetworkDevices { get; set; } = string.Empty;

        public string NetworkInfoCommand { get; set; } = string.Empty;

        public string NSLookupCommand { get; set; } = string.Empty;

        /// <summary>
        /// Program that runs a command on the NAS.
        /// </summary>
        public string CommunicationCommand { get; set; } = string.Empty;

        public string Login { get; set; } = string.Empty;

        /// <summary>
        /// Address of the NAS found ("local" or "unconnected" when there is none).
        /// </summary>
        public string PublicQLinkIPAddress { get; set; } = string.Empty;

        public string PublicQLinkMacAddress { get; set; } = string.Empty;

        public string PublicQLinkHostName { get; set; } = string.Empty;

        /// <summary>
        /// Copies the values of another QLinkConfiguration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is QLinkConfiguration source)
            {
                UseJobManagement = source.UseJobManagement;
                AllowOrderSwitchOnRollRenaming = source.AllowOrderSwitchOnRollRenaming;
                AllowRollSpliceOnRollRenaming = source.AllowRollSpliceOnRollRenaming;
                UseProductionWithoutQLink = source.UseProductionWithoutQLink;
                PressName = source.PressName;
                NasInUse = source.NasInUse;
                RollInfoInputMode = source.RollInfoInputMode;
                InputExpression = source.InputExpression;
                NamedCaptureGroups = source.NamedCaptureGroups?.ToArray() ?? new string[0];
                UseBarcode = source.UseBarcode;
                MacAddress = source.MacAddress;
                ShutdownNas = source.ShutdownNas;
                ShutDownCommand = source.ShutDownCommand;
                NetworkDevices = source.NetworkDevices;
                NetworkInfoCommand = source.NetworkInfoCommand;
                NSLookupCommand = source.NSLookupCommand;
                CommunicationCommand = source.CommunicationCommand;
                Login = source.Login;
                PublicQLinkIPAddress = source.PublicQLinkIPAddress;
                PublicQLinkMacAddress = source.PublicQLinkMacAddress;
                PublicQLinkHostName = source.PublicQLinkHostName;
            }
        }
    }
}
