#pragma warning disable 1591

#region ReSharper warnings
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable BuiltInTypeReferenceStyle
// ReSharper disable UnusedMember.Local
// ReSharper disable ArrangeStaticMemberQualifier
#endregion

internal struct TubeScanVersionStruct
{
    /// <summary>
    /// Shared version string.
    /// </summary>
    internal const string TubeScanVersion = "7.0.53.111";
    internal const string TubeScanVersionExtension = "";
}
