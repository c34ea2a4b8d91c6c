using TubeWpfControls;

namespace TubeSystem.Objects
{
    ///<remarks>Special class for registering defects presenters and notting them.</remarks>
    public class nqDefectPresentersRegistrar
    {
        ///<summary>
        ///Presenter to notify about update with our defect data.
        ///</summary>
        public nqIDefectsPresenter Presenter { get; set; }

        ///<summary>
        ///Notifies subscribed method with given data.
        ///</summary>
        public void NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction)
        {
            // With no presenter set, the update is dropped silently, so notifying before
            // registration loses the data rather than failing.
            if (Presenter == null) return;

            // Only one presenter is held, so setting another replaces it.
            Presenter.NotifyUpdate(aDefectsData, aNotifyAction);
        }
    }
}
