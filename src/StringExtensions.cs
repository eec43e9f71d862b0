/// <summary>
/// In the global namespace so that every caller sees it without a using.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Fills {0}, {1}... of the text with args. With no args the text is returned as it is.
    /// </summary>
    public static string Format(this string format, params string[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }
}
