namespace AuxiliaryFunctions.CommandLineParser
{
    /// <summary>
    /// The argument that runs the program on a recorded simulation instead of the cameras:
    /// "/usesim file [width] [delay]": the raw file, its width in pixels and the simulated
    /// cameras' delay in ms. A number left out reads 0.
    /// </summary>
    public static class UseSimArg
    {
        public const string Pattern = @"usesim *(\S+) *(\d*) *(\d*)";

        public static bool UseSimulation => Arguments.Instance[Pattern].IsSet;

        public static string FileName => UseSimulation ? Arguments.Instance[Pattern].Values[0] : null;

        public static int WidthInPixel => Number(1);

        public static int DelayInMS => Number(2);

        private static int Number(int index)
        {
            int.TryParse(UseSimulation ? Arguments.Instance[Pattern].Values[index] : null, out int number);
            return number;
        }
    }
}
