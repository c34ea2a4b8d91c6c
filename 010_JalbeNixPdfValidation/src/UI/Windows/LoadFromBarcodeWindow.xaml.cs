/*
 * Turns a scanned or typed barcode into a PDF file path and lets the user confirm only when that
 * path leads to an existing file. Setting Barcode runs a regex replacement taken from the PDF
 * comparison settings and places the result under the configured PDF directory as FileName.
 * FileName raises change notifications for itself and for CanConfirm. ResolvedFileName expands a
 * wildcard name when exactly one file matches, and CanConfirm checks that resolved path and gates
 * ConfirmCommand. The window is its own data context, and both commands close it by setting
 * DialogResult.
 */
using System;
using System.IO;
using System.Windows.Forms.Integration;
using Brilato.Core;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeWpfControls;
using TubeWpfControls.Commands;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace JalbeNix.PdfValidation.UI.Windows
{

    public partial class LoadFromBarcodeWindow : CleanWindow
    {
        
        private string m_barcode = string.Empty;
        public string Barcode
        {
            get { return m_barcode; }
            set
            {
                m_barcode = value;
                
                // BarcodeFormat is the regex pattern and BarcodeSubstitution its replacement; for
                // example, pattern ^(\d+)$ with replacement $1*.pdf turns barcode 1234 into
                // 1234*.pdf, which ResolvedFileName can then expand.
                var barcodeFormat = (Services[ServiceType.Settings] as ISettingsService)[SettingsType.PdfComparisonConfiguration] as IPdfComparisonConfiguration;
                try
                {
                    // Regex.Replace throws on a null value or an invalid pattern, and the empty
                    // catch below then leaves FileName as it was.
                    var filenaname = System.Text.RegularExpressions.Regex.Replace(value,barcodeFormat.BarcodeFormat,barcodeFormat.BarcodeSubstitution);
                    // If the substitution yields an empty result, FileName is cleared, so no
                    // earlier match stays displayed.
                    if (!string.IsNullOrWhiteSpace(filenaname))
                        FileName = Path.Combine(barcodeFormat.PdfDirectory, filenaname);
                    else
                        FileName = string.Empty;
                }
                catch
                {
                    //well, then, no filename can be found for the file
                }
                // Barcode is notified even when the substitution failed and FileName kept its old
                // value.
                NotifyPropertyChange(nameof(Barcode));
            }
        }

        private string m_filename= string.Empty;

        public string FileName
        {
            get { return m_filename; }
            set
            {
                m_filename = value;
                NotifyPropertyChange(nameof(FileName));
                // CanConfirm is computed from FileName, so bindings on it have to be told to
                // re-read it whenever FileName changes.
                NotifyPropertyChange(nameof(CanConfirm));
            }
        }

        public bool CanConfirm
        {
            // This checks the file system on every read and goes through ResolvedFileName, so a
            // wildcard name counts only when it resolves to an existing file.
            get { return File.Exists(ResolvedFileName); }
        }

        public string ResolvedFileName
        {
            get
            {
                // An empty name or a path that already exists is returned unchanged; only in the
                // other cases is the file part used as a search pattern.
                if (string.IsNullOrWhiteSpace(FileName) ||
                    File.Exists(FileName))
                {
                    return FileName;
                }

                //search for wildcard...
                var directory = Path.GetDirectoryName(FileName);
                var filename = Path.GetFileName(FileName);
                try
                {
                    // EnumerateFiles treats * and ? in the file name as wildcards. The result must
                    // be unique: when a second match exists, the unresolved pattern is returned,
                    // so CanConfirm stays false unless a file literally has that name.
                    var filenameEnumerator = Directory.EnumerateFiles(directory, filename).GetEnumerator();
                    filenameEnumerator.MoveNext();
                    var firsthit = filenameEnumerator.Current;
                    if (filenameEnumerator.MoveNext())
                    {
                        return FileName;
                    }
                    return firsthit;
                }
                catch
                {
                    //directory doesn't exist. no biggy.
                }
                // This is reached when enumeration throws, for example for a missing directory or
                // an empty directory part, and the name is returned unresolved.
                return FileName;
            }
        }



        /// <summary>
        /// When a barcode reader is available, no on-screen keyboard is offered; otherwise a
        /// numeric one is offered for typing the barcode.
        /// </summary>
        public KeyboardType KeyboardType =>  
            ((Services[ServiceType.Settings] as ISettingsService)[SettingsType.PdfComparisonConfiguration] as IPdfComparisonConfiguration)
                .BarcodeReaderAvailable ?
            KeyboardType.NoKeyboard :
            KeyboardType.Numeric;

        public ActionCommand ConfirmCommand { get; private set; }

        public ActionCommand CancelCommand { get; private set; }

        public LoadFromBarcodeWindow()
        {
            // While a debugger is attached, the window is not made topmost.
            if (!System.Diagnostics.Debugger.IsAttached)
                Topmost = true;

            // This lets the WPF window receive keyboard input correctly when it is hosted
            // alongside Windows Forms.
            ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
            // Confirm can run only while CanConfirm holds, and setting DialogResult closes the
            // dialog.
            ConfirmCommand = new ActionCommand(p =>
                {
                    DialogResult = true;
                },
                p => CanConfirm);

            CancelCommand = new ActionCommand(p =>
            {
                DialogResult = false;
            });

            // The XAML bindings resolve against this window's own properties.
            DataContext = this;
        }
    }
}
