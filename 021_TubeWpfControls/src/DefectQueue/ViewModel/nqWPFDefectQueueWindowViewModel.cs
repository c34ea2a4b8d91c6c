/*
 * Wraps one defect-queue control view model for a window. It is built from the given settings or
 * with its parameterless constructor, and ControlVM change is announced on every assignment.
 */
using TubeContracts.Pattern;
using TubeContracts.Configuration;

namespace TubeWpfControls.DefectQueue.ViewModel
{
    public class nqWPFDefectQueueWindowViewModel: NotifyPropertyChanged
    {
        private nqWPFDefectQueueControlViewModel _controlVM;
        public nqWPFDefectQueueWindowViewModel(IDefectQueueSystemSettings s)
        {
            ControlVM = new nqWPFDefectQueueControlViewModel(s);
        }

        public nqWPFDefectQueueWindowViewModel()
        {
            ControlVM = new nqWPFDefectQueueControlViewModel();
        }
        public nqWPFDefectQueueControlViewModel ControlVM
        {
            get { return _controlVM; }
            set
            {
                _controlVM = value;
                // Raised even when the same instance is assigned again, since no equality check
                // comes first.
                OnPropertyChanged("ControlVM");
            }
        }   
    }
}
