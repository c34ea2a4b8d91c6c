using TubeHardware;

namespace Brilato.Core
{
    /// <summary>
    /// The camera thread object of the program (GD.Vision); null until the program has created
    /// it.
    /// </summary>
    public static class Vision
    {
        public static IuEyeThreadClass Instance => GD.Vision;
    }
}
