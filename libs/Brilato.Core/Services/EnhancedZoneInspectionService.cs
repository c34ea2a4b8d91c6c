using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.Inspection;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Follows the text and texture inspection settings and tells when either is switched on or
    /// off (EnhancedZoneTypeChanged). It needs both settings registered before it is made.
    /// </summary>
    public class EnhancedZoneInspectionService : IEnhancedZoneInspectionService, IService
    {
        private readonly ITextInspectionSettings m_TextSettings;
        private readonly ITextureInspectionSettings m_TextureSettings;

        public EnhancedZoneInspectionService()
        {
            m_TextSettings = ServiceExtensions.Settings?[SettingsType.TextInspection] as ITextInspectionSettings;
            m_TextureSettings = ServiceExtensions.Settings?[SettingsType.TextureInspection] as ITextureInspectionSettings;
            Follow(m_TextSettings);
            Follow(m_TextureSettings);
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.EnhancedZoneInspection;

        public event Action EnhancedZoneTypeChanged = () => { };

        public event Action AdvancedDefectInspectionSettingsAccepted = () => { };

        /// <summary>
        /// Tells the listeners of EnhancedZoneTypeChanged, e.g. once both switches were set.
        /// </summary>
        public void FireSettingsChanged()
        {
            EnhancedZoneTypeChanged();
        }

        /// <summary>
        /// Shows the settings of the enhanced inspection switched on (texture, else text) in a
        /// property grid, owned by the window of ownerHandle. OK takes the edits over and raises
        /// AdvancedDefectInspectionSettingsAccepted; closing the window drops them.
        /// </summary>
        public void ShowSettingsWindow(IntPtr ownerHandle)
        {
            var settings = (m_TextureSettings != null && m_TextureSettings.IsEnabled ? m_TextureSettings : (object)m_TextSettings) as ISettings;
            if (settings == null)
            {
                return;
            }

            var copy = (ISettings)Activator.CreateInstance(settings.GetType());
            copy.Assign(settings);
            using (var form = new Form { Text = settings.Name, Width = 500, Height = 400, StartPosition = FormStartPosition.CenterParent })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = copy });
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog(Control.FromHandle(ownerHandle)) == DialogResult.OK)
                {
                    settings.Assign(copy);
                    AdvancedDefectInspectionSettingsAccepted();
                }
            }
        }

        private void Follow(INotifyPropertyChanged settings)
        {
            if (settings != null)
            {
                settings.PropertyChanged += OnSettingsChanged;
            }
        }

        private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITextInspectionSettings.IsEnabled))
            {
                EnhancedZoneTypeChanged();
            }
        }
    }
}
