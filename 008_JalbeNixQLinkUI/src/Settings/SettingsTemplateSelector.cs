using System.Windows;
using System.Windows.Controls;
using TubeContracts.Configuration;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// Picks the view of a settings tab by the settings' kind: the editor view for the workflow
    /// editor's configuration, the roll map view for the editor's roll map configuration; other
    /// settings get the tab control's default.
    /// </summary>
    public class SettingsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditorConfigurationTemplate { get; set; }

        public DataTemplate RollMapConfigurationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is IQLinkEditorConfiguration)
                return EditorConfigurationTemplate;
            if (item is IQLinkRollMapConfiguration)
                return RollMapConfigurationTemplate;
            return base.SelectTemplate(item, container);
        }
    }
}
