namespace JalvaNor.Platypus.Network
{
    /// <summary> Runs download objects one after another; passed to the Sequencer* events. </summary>
    public interface IDownloadSequencer
    {
    }
}
