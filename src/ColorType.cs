/// <summary>
/// Theme colour of a ThemeColorImage; None keeps the Image's own colour.
/// </summary>
public enum ColorType
{
    None,
    Main,
    Secondary,
    Back
}
