using System.Reflection;

// The settings files record the version of the assembly that defines their types; the settings
// update compares it with the TubeScan versions that changed the files.
[assembly: AssemblyVersion(TubeScanVersionStruct.TubeScanVersion)]
