/*
 * Keeps the four defect colors of the RollMapColors control and the IQLinkRollMapConfiguration
 * data context in step, in both directions. The constructor fills the direction list. Once the
 * view is loaded, the colors are copied from the view model into the control. From then on,
 * view-model property changes update the control, and colors picked in the control are written
 * back to the view model.
 */
using System;
using System.Windows.Controls;

using TubeContracts.Configuration;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using JalbeNix.Utils;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// Interaction logic for QLinkRollMapConfigurationView.xaml
    /// </summary>
    public partial class QLinkRollMapConfigurationView : UserControl
    {
        public QLinkRollMapConfigurationView()
        {
            InitializeComponent();
            // The items are the names of the two RollDirection values as strings, LeftRight first,
            // so the combo box holds text rather than enum values.
            RollMapDirection.ItemsSource = new string[] { TubeSystem.Objects.RollDirection.LeftRight.ToString(), TubeSystem.Objects.RollDirection.RightLeft.ToString() };
            this.Loaded += QLinkRollMapConfigurationView_Loaded;
        }

        void QLinkRollMapConfigurationView_Loaded(object sender, RoutedEventArgs e)
        {
            // The data context is read on Loaded, not in the constructor, because a value
            // inherited from the parent is in place by then. If it is not an
            // IQLinkRollMapConfiguration, only the control-to-view-model subscription below is
            // made.
            var vm = this.DataContext as IQLinkRollMapConfiguration;
            if (vm != null)
            {
                this.RollMapColors.SmallDefectColor = vm.SmallDefectColor;
                this.RollMapColors.MediumDefectColor = vm.MediumDefectColor;
                this.RollMapColors.LargeDefectColor = vm.LargeDefectColor;
                this.RollMapColors.AcceptedDefectColor = vm.AcceptedDefectColor;
                vm.PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnViewModelChanged)).As<PropertyChangedEventHandler>();
            }
            // This is subscribed even without a view model; RollMapColorsColorChanged then finds
            // none and returns.
            RollMapColors.ColorChanged += (Action<PenType, Color>)(Invoker<PenType, Color>)new Action<PenType, Color>(RollMapColorsColorChanged);
        }        

        void OnViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = this.DataContext as IQLinkRollMapConfiguration;            
            // Only the four color properties are mirrored, and any other property name is ignored.
            switch(e.PropertyName)
            {
                case nameof(IQLinkRollMapConfiguration.AcceptedDefectColor) :
                    RollMapColors.AcceptedDefectColor = vm.AcceptedDefectColor;
                    break;
                case nameof(IQLinkRollMapConfiguration.SmallDefectColor):
                    RollMapColors.SmallDefectColor = vm.SmallDefectColor;
                    break;
                case nameof(IQLinkRollMapConfiguration.MediumDefectColor):
                    RollMapColors.MediumDefectColor = vm.MediumDefectColor;
                    break;
                case nameof(IQLinkRollMapConfiguration.LargeDefectColor):
                    RollMapColors.LargeDefectColor = vm.LargeDefectColor;
                    break;
            }
        }

        void RollMapColorsColorChanged(PenType penType, Color color)
        {
            var vm = this.DataContext as IQLinkRollMapConfiguration;
            // With no configuration as data context, the picked color is dropped.
            if(vm == null)
            {
                return;
            }

            switch(penType)
            {
                case PenType.Small:
                    vm.SmallDefectColor = color;
                    break;
                case PenType.Medium:
                    vm.MediumDefectColor = color;
                    break;
                case PenType.Large:
                    vm.LargeDefectColor = color;
                    break;
                case PenType.Accepted:
                    vm.AcceptedDefectColor = color;
                    break;
            }
        }
    }
}
