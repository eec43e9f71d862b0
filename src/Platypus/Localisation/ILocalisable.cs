namespace JalvaNor.Platypus.Localisation
{
    /// <summary>
    /// A label that shows the localised text of a key, formatted with args, and refreshes it when
    /// the language changes.
    /// </summary>
    public interface ILocalisable
    {
        void Subscribe();
        void Unsubscribe();
        void OnLocalisationChange();
        string GetKey();
        string[] GetArgs();
        void SetKey(string key);
        void SetArgs(params string[] args);
        void SetKeyAndArgs(string key, params string[] args);
    }
}
