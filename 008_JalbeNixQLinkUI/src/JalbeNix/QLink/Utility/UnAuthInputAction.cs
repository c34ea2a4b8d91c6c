using TubeContracts.Enums;

namespace JalbeNix.QLink.Utility
{
    /// <summary>
    /// An input made without authorisation, by its kind.
    /// </summary>
    public class UnAuthInputAction
    {
        public EUnAuthType Type { get; set; }
    }
}
