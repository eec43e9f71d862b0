using UnityEngine;

/// <summary>
/// Lazily created singleton that holds the app's theme, the ThemeContainer asset in Resources.
/// </summary>
public class ThemeObj
{
    private const string ThemePath = "ThemeContainer";

    private static ThemeObj _instance;

    private ThemeContainer _theme;

    private ThemeObj()
    {
    }

    public static ThemeObj Instance
    {
        get { return _instance ?? (_instance = new ThemeObj()); }
    }

    public ThemeContainer Theme
    {
        get
        {
            // Loaded on first use, and again if the asset has been unloaded since.
            if (_theme == null)
                _theme = Resources.Load<ThemeContainer>(ThemePath);

            return _theme;
        }
    }
}
