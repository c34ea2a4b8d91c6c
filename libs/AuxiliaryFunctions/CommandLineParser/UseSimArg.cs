namespace AuxiliaryFunctions.CommandLineParser
{
    /// <summary>
    /// The argument that runs the program on a recorded simulation instead of the cameras:
    /// "/usesim file [stripes] [width]".
    /// </summary>
    public static class UseSimArg
    {
        public const string Pattern = @"usesim *(\S+) *(\d*) *(\d*)";

        public static bool UseSimulation => Arguments.Instance[Pattern].IsSet;
    }
}
