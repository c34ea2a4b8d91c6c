/*
 * Lets a view model register itself with a view type through the MVVM service in the registry, and
 * does nothing when that service is absent.
 */
using System.Windows;
using TubeContracts.MVVM;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace TubeWpfControls.MVVM
{
	public static class IViewModelBaseExtensions
	{
		public static void RegisterViewModel<T>(this IViewModelBase me)
			where T : FrameworkElement, IViewBase, new()
		{
			if (ServiceExtensions.Services[ServiceType.MVVM] is IMVVMService o)
				o.RegisterViewModel<T>(me);
		}
	}
}
