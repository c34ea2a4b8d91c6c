using System.Runtime.CompilerServices;

// The tests build the internal dialogs and check a folder through CompatibilityInfo and
// UpdatePool without the modal dialogs of CompatibilityUpdate.
[assembly: InternalsVisibleTo("TubeScan.Tests")]
