using System;
using System.Windows;

namespace TubeWpfControls.FileDialogs
{
    /// <summary>
    /// This class holds the arguments for a nqFileDialog control.
    /// </summary>
    public class nqFileDialogEventArgs : EventArgs
    {
        /// <summary>
        /// The dialog window's caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The owning window of the nqFileDialog.
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// Location of the dialog.
        /// </summary>
        public WindowStartupLocation StartupLocation { get; set; }

        /// <summary>
        /// Directory to start the dialog in.  If this directory does
        /// not exist, uses the user's Documents library.
        /// </summary>
        public string StartupDirectory { get; set; }

        /// <summary>
        /// Flags to set/clear to show or hide areas of the root
        /// navigation tree.
        /// </summary>
        public bool ShowNetwork { get; set; }

        /// <summary>
        /// Flags to set/clear to show or hide areas of the root
        /// navigation tree.
        /// </summary>
        public bool ShowFavorites { get; set; }

        /// <summary>
        /// Flags to set/clear to show or hide areas of the root
        /// navigation tree.
        /// </summary>
        public bool ShowLibraries { get; set; }

        /// <summary>
        /// Flags to set/clear to show or hide areas of the root
        /// navigation tree.
        /// </summary>
        public bool ShowLocalTubeStorage { get; set; }
    }
}
