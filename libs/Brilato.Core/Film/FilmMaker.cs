namespace Brilato.Core.Film
{
    /// <summary>
    /// What the film recorder records, in the order the settings window lists it.
    /// </summary>
    public enum RecordingMode
    {
        Continuous,
        NumberOfRepeats
    }

    /// <summary>
    /// The film recorder (the settings window's recorder page): how it records while
    /// tsProductionData.MakeFilm is set.
    /// </summary>
    public class FilmMaker
    {
        public static FilmMaker Instance { get; } = new FilmMaker();

        public RecordingMode Mode { get; private set; }

        /// <summary>
        /// Repeats recorded in RecordingMode.NumberOfRepeats.
        /// </summary>
        public int NumberOfRepeatsToRecord { get; set; }

        public void ChangeMode(RecordingMode mode)
        {
            Mode = mode;
        }
    }
}
