using System;
using System.ComponentModel;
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
        public EnhancedZoneInspectionService()
        {
            Follow(ServiceExtensions.Settings?[SettingsType.TextInspection] as ITextInspectionSettings);
            Follow(ServiceExtensions.Settings?[SettingsType.TextureInspection] as ITextureInspectionSettings);
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.EnhancedZoneInspection;

        public event Action EnhancedZoneTypeChanged = () => { };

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
