namespace TubeContracts.Enums.Inspection
{
    /// <summary>
    /// What the zone editor lays over a texture inspection zone: nothing but its frame, the
    /// reference it learnt, the local contrast (texture), the pixels brighter or darker than the
    /// texture allows, or both. The order is the order of the editor's list.
    /// </summary>
    public enum SelectedTextureInspectionOverlayImage
    {
        None,
        Reference,
        Texture,
        LightBlobs,
        DarkBlobs,
        AllBlobs
    }
}
