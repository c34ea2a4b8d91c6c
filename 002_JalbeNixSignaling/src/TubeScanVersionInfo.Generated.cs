/// <summary>
/// Holds the build version string and its extension as compile-time constants.
/// </summary>
internal struct TubeScanVersionStruct
{
    internal const string TubeScanVersion = "7.0.53.111";
    internal const string TubeScanVersionExtension = "";
}
