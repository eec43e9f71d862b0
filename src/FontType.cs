/// <summary>
/// Theme font (and its material) of a ThemeColorTMProText.
/// </summary>
public enum FontType
{
    Main,
    Secondary
}
