using TubeHardware;

namespace Brilato.Core
{
    /// <summary>
    /// The camera thread object of the program (GD.Vision) for the windows; null until the
    /// program has created it.
    /// </summary>
    public static class Vision
    {
        public static IuEyeThreadClass Instance => GD.Vision;
    }
}
