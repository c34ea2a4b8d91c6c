/// <summary>
/// Holds the TubeScan version string and an empty version extension as constants.
/// </summary>
struct TubeScanVersionStruct
{
    internal const string TubeScanVersion = "7.0.53.111";
    internal const string TubeScanVersionExtension = "";
}
