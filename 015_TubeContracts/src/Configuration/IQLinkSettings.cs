namespace TubeContracts.Configuration
{
    /// <summary>
    /// The QLink roll information input: the regular expression a scanned or typed roll text is
    /// read with and the names of its capture groups.
    /// </summary>
    public interface IQLinkSettings
    {
        string InputExpression { get; set; }

        string[] NamedCaptureGroups { get; set; }
    }
}
