namespace TubeContracts.Configuration
{
    /// <summary>
    /// The QLink roll information input: the regular expression a scanned or typed roll text is
    /// read with and the names of its capture groups; the QLink options of the press and its NAS.
    /// </summary>
    public interface IQLinkSettings
    {
        string InputExpression { get; set; }

        string[] NamedCaptureGroups { get; set; }

        QLinkExpressionInputMode RollInfoInputMode { get; set; }

        bool UseJobManagement { get; set; }

        bool UseProductionWithoutQLink { get; set; }

        bool AllowOrderSwitchOnRollRenaming { get; set; }

        bool AllowRollSpliceOnRollRenaming { get; set; }

        string PressName { get; set; }

        bool NasInUse { get; set; }

        bool ShutdownNas { get; set; }

        string PublicQLinkIPAddress { get; }

        string PublicQLinkMacAddress { get; }

        string PublicQLinkHostName { get; }
    }
}
