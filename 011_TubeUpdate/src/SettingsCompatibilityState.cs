namespace TubeUpdate
{
    /// <summary>
    /// How the settings of a folder relate to this version (CompatibilityInfo.State).
    /// </summary>
    internal enum SettingsCompatibilityState
    {
        /// <summary>
        /// No version could be read.
        /// </summary>
        Unknown,

        /// <summary>
        /// No update is required for the version.
        /// </summary>
        Compatible,

        /// <summary>
        /// At least one update is required for the version.
        /// </summary>
        Incompatible,

        /// <summary>
        /// The version is older than 4, which the updates do not cover.
        /// </summary>
        Ignore
    }
}
