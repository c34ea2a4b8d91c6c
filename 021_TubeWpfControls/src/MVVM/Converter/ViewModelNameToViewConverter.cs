/*
 * Turns a bound view model into the view that the MVVM service holds for it. Conversion is
 * one-way, so ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.MVVM;

namespace TubeWpfControls.MVVM.Converter
{
    /// <summary>
    /// Converts the current view model value to its associated View.
    /// </summary>
    public class ViewModelNameToViewConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any other value, null included, yields null, so the bound target shows no content.
			if (value is IViewModelBase vm)
			{
				return m_MVVMService.ResolveView(vm);
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The service is looked up once, when the converter is created.
		/// </summary>
		private IMVVMService m_MVVMService = ServiceExtensions.Services[ServiceType.MVVM] as IMVVMService;
    }
}
