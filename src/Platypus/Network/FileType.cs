namespace JalvaNor.Platypus.Network
{
    /// <summary> What a download holds, and so how its result is read and cached. </summary>
    public enum FileType
    {
        DEFAULT,
        ASSETBUNDLE,
        IMAGE,
        VIDEO,
        AUDIO,
        TEXTASSET
    }
}
