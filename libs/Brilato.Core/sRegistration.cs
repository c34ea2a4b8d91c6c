namespace Brilato.Core
{
    /// <summary>
    /// Registration of a repeat against the reference: the shift in X and Y (pixels, lines) and
    /// whether the coarse registration may be wrong.
    /// </summary>
    public struct sRegistration
    {
        public int RegX;
        public int RegY;
        public bool MayBeWrong;

        public static readonly sRegistration Zero = new sRegistration();
    }
}
