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
        /// <summary>
        /// Creates a view model and its view, each with its parameterless constructor, and
        /// returns the handle ShowView shows the view by.
        /// </summary>
        WindowHandle RegisterViewableContent<TView, TViewModel>() where TView : FrameworkElement, IViewBase, new() where TViewModel : IViewModelBase, new();
        /// <summary>
        /// Shows the view of the handle in its own window; with autoClose the window closes when
        /// it loses the focus.
        /// </summary>
        void ShowView(WindowHandle handle, bool autoClose = false, bool showModal = true);
    }
}
