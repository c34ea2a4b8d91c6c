using JalbeNix.ServiceRegistry;
using System.Windows;
using TubeContracts.MVVM;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Maps view models to views and shows them.
    /// </summary>
    public interface IMVVMService
    {
        event System.Action<IViewModelBase> ViewModelRegistered;
        event System.Action<IViewModelBase> ViewModelUnregistered;
        /// <summary>
        /// T must be a FrameworkElement with a parameterless constructor so the view can be created
        /// for vm.
        /// </summary>
        void RegisterViewModel<T>(IViewModelBase vm) where T: FrameworkElement, IViewBase, new();
        void UnregisterViewModel(IViewModelBase vm);
        IViewModelBase[] RegisteredViewModels { get; }
        IViewBase ResolveView(IViewModelBase vm);
        void ShowView(IViewModelBase viewModel, bool showOKButton = true);
    }
}
