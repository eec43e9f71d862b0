/*
 * Applies the theme's font and font material for FontType to a TextMeshPro UGUI text, and resets
 * the text color to white.
 */
using TMPro;
using UnityEngine;

public class ThemeColorTMProText : ThemeColorBase 
{
	public FontType FontType;

	public TextMeshProUGUI Text;

	public override void Initialize()
	{
		if (Text == null)
		{
			Text = GetComponent<TextMeshProUGUI>();
		}
	}

	public override void SetThemeColors()
	{
		Text.color = Color.white;
		Text.font = Theme.Font(FontType);
		Text.fontSharedMaterial = Theme.FontMaterial(FontType);
	}
}
