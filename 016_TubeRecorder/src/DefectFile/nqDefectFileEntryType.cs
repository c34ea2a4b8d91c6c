namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Kind of a defect file entry as stored in the .tdf and .tdi files; Reference and Defect are
    /// the names the roll-map explorer uses for the same values.
    /// </summary>
    public enum nqDefectFileEntryType : ushort
    {
        dfeReference = 1,
        dfeDefect = 2,

        Reference = dfeReference,
        Defect = dfeDefect
    }
}
