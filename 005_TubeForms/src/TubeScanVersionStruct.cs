/// <summary>
/// Holds the product version and build metadata as compile-time string constants visible within
/// this assembly; it has no instance members.
/// </summary>
struct TubeScanVersionStruct
{
    internal const string TubeScanVersion = "7.5.99.0";
    internal const string TubeScanVersionExtension = "";
    internal const string GitBranch = "";
    internal const string BuildDate = ""; // yyyy-MM-dd HH:mm:ss.fff zzz
    internal const string BuildUrl = "";
    internal const string BuildNumber = "";
    internal const string BuildJob = "";
    internal const string Copyright = "";
}
