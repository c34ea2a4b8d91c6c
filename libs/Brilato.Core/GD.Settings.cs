namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Settings of the loaded job; ReInitFromDirectory replaces them with those read from a
        /// job or configuration folder.
        /// </summary>
        public static nqUserSettings Settings { get; set; } = new nqUserSettings();
    }
}
