/*
 * A view model with change notification, a title and a CloseRequested event.
 */
using System;
using System.ComponentModel;


namespace TubeContracts.MVVM
{
    public interface IViewModelBase : INotifyPropertyChanged
    {
        string Title { get; }
        event Action CloseRequested;
    }
}
