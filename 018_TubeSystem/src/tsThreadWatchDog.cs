namespace TubeSystem
{
    /// <summary>
    /// Tells whether the program's camera threads are alive. The thread factories set the flags
    /// when their first thread starts and when their last one ends.
    /// </summary>
    public static class tsThreadWatchDog
    {
        /// <summary>
        /// True while a stripe camera thread runs.
        /// </summary>
        public static volatile bool IsStripeCameraThreadRunning;

        /// <summary>
        /// True while a traversing camera thread runs.
        /// </summary>
        public static volatile bool IsTraverseCameraThreadRunning;

        /// <summary>
        /// True while the thread that processes the stripes (the inspection) runs.
        /// </summary>
        public static volatile bool IsDataProcessingThreadRunning;
    }
}
