/// <summary>
/// Holds the product version string and its extension suffix as constants.
/// </summary>
internal struct TubeScanVersionStruct
{
    internal const string TubeScanVersion = "6.0.10.42";
    internal const string TubeScanVersionExtension = @"";
}
