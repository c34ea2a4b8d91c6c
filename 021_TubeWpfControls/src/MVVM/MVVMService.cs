/*
 * Keeps two registries of WPF views. Views built for view models are keyed by the model and
 * matched by Title, and ShowView displays them in one shared modal window. Views from
 * RegisterViewableContent are keyed by numbered handles, and each gets its own window on first
 * show. The constructor registers the instance with the service registry, which is how the
 * converter and extension methods find it.
 */
using System;
using System.Windows; // For FrameworkElement.
using System.Linq;
using System.Collections.Generic;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.MVVM;
using TubeWpfControls.FileDialogs;

namespace TubeWpfControls.MVVM
{
	/// <summary>
	/// Provides MVVM support for the Tube System. Maintains a registry of ViewModels and their View
	/// counterparts.
	/// </summary>
	public class MVVMService : IService, IMVVMService
	{
		public event Action<IViewModelBase> ViewModelRegistered = d => { };
		public event Action<IViewModelBase> ViewModelUnregistered = d => { };

		public MVVMService()
		{
			ServiceExtensions.Register(this);
		}

		public ServiceType ServiceType
		{
		get { return ServiceType.MVVM; }
		}

		public IViewModelBase[] RegisteredViewModels
		{
			get { return m_Map.Keys.ToArray(); }
		}

		public IViewBase ResolveView(IViewModelBase vm)
		{
			// Matching is by Title, so another instance with the same title resolves to the view
			// registered first.
			if (m_Map.Keys.FirstOrDefault(p => p.Title == vm.Title) is IViewModelBase key)
			{
				return m_Map[key];
			}
			return null;
		}

		public void RegisterViewModel<T>(IViewModelBase vm) where T : FrameworkElement, IViewBase, new()
		{
			// A title that is already registered makes this a no-op: no view is built and no event
			// is raised.
			if(null != m_Map.Keys.FirstOrDefault(
			p => p.Title == vm.Title))
				return;

			T d = new T();
			d.DataContext = vm;
			m_Map.Add(vm, d);

			ViewModelRegistered(vm);
		}

		public void UnregisterViewModel(IViewModelBase vm)
		{
			if ( m_Map.Keys.FirstOrDefault(
				p => p.Title == vm.Title) is IViewModelBase key)
			{
				m_Map.Remove(key);
				// The event receives the stored key, which may be a different instance than the
				// one passed in.
				ViewModelUnregistered(key);
			}
		}

		public void ShowView(IViewModelBase viewModel, bool showOKButton = true)
		{
			m_GenWin.Show(ResolveView(viewModel), showOKButton, true);
		}

		/// <summary>
		/// Handles are numbered from 1 by count, so after two registrations the next call returns
		/// 3.
		/// </summary>
		public WindowHandle RegisterViewableContent<TView, TViewModel>()
			where TView : FrameworkElement, IViewBase, new()
			where TViewModel : IViewModelBase, new()
		{
			TView view = new TView();
			view.DataContext = new TViewModel();
			m_Handles.Add(m_Handles.Count + 1, view);
			ViewModelRegistered((IViewModelBase)view.DataContext);
			return m_Handles.Count;
		}

		/// <summary>
		/// Each handle's view has a window of its own, so views shown without a modal window stay
		/// open side by side. An unknown handle shows nothing.
		/// </summary>
		public void ShowView(WindowHandle handle, bool autoClose = false, bool showModal = true)
		{
			if (!m_Handles.TryGetValue(handle, out IViewBase view))
				return;
			if (!m_Windows.TryGetValue(handle, out GenericWindow window))
			{
				window = new GenericWindow();
				m_Windows.Add(handle, window);
			}
			// Unsubscribing first keeps at most one close handler, so repeated shows do not stack
			// them.
			window.Deactivated -= CloseOnDeactivated;
			if (autoClose)
				window.Deactivated += CloseOnDeactivated;
			// showModal also picks the buttons: modal windows show OK, and the others show Close.
			window.Show(view, showModal, showModal);
		}

		/// <summary>
		/// GenericWindow cancels closing and hides itself, so the cached window can be shown again.
		/// </summary>
		private static void CloseOnDeactivated(object sender, EventArgs e)
		{
			((GenericWindow)sender).Close();
		}

		GenericWindow m_GenWin = new GenericWindow();
		Dictionary<IViewModelBase, IViewBase> m_Map = new Dictionary<IViewModelBase, IViewBase>();
		Dictionary<int, IViewBase> m_Handles = new Dictionary<int, IViewBase>();
		Dictionary<int, GenericWindow> m_Windows = new Dictionary<int, GenericWindow>();
	}
}
