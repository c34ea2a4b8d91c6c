/// <summary>
/// Version constants for use inside this assembly; being const, they are built into every caller.
/// </summary>
internal struct TubeScanVersionStruct
{
    internal const string TubeScanVersion = "7.0.53.111";

    internal const string TubeScanVersionExtension = "";
}
