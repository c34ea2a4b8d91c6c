namespace Brilato.Core
{
    /// <summary>
    /// Registration of a repeat against the reference: the shift across (RegX) and along (RegY)
    /// the web in pixels and lines; MayBeWrong when the match is not to be trusted.
    /// </summary>
    public struct sRegistration
    {
        public int RegX;
        public int RegY;
        public bool MayBeWrong;

        /// <summary>
        /// No shift.
        /// </summary>
        public static sRegistration Zero => new sRegistration();
    }
}
