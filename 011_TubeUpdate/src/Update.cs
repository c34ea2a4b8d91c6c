using System;

namespace TubeUpdate
{
    /// <summary>
    /// One step of the settings update: settings saved by a version before Version need it.
    /// UpdatePool runs Prepare of every required step, then Apply of every required step.
    /// </summary>
    internal abstract class Update
    {
        protected Update(Version version)
        {
            Version = version;
        }

        /// <summary>
        /// The first version whose settings no longer need this step.
        /// </summary>
        internal Version Version { get; }

        /// <summary>
        /// The result of the last CheckRequired.
        /// </summary>
        internal bool IsRequired { get; private set; }

        /// <summary>
        /// True, and kept in IsRequired, when settings saved by <paramref name="settingsVersion"/>
        /// need this step.
        /// </summary>
        internal bool CheckRequired(Version settingsVersion)
        {
            IsRequired = settingsVersion < Version;
            return IsRequired;
        }

        /// <summary>
        /// Runs before any step's Apply, e.g. to set up the type mappings the reading needs.
        /// </summary>
        internal abstract void Prepare(CompatibilityInfo info);

        /// <summary>
        /// Changes the settings files of info's folder.
        /// </summary>
        internal abstract void Apply(CompatibilityInfo info);
    }
}
