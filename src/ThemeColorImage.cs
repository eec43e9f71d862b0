/*
 * Tints an Image from the theme; ColorType None restores the color the image had at Awake instead
 * of using a theme color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ThemeColorImage : ThemeColorBase
{
	public ColorType ColorType;

	public Image Image;

	private Color _originalColor = Color.white;

	public override void Initialize()
	{
		if (Image == null)
		{
			Image = GetComponent<Image>();
		}

		_originalColor = Image.color;
	}

	public override void SetThemeColors()
	{
		if (ColorType == ColorType.None)
		{
			Image.color = _originalColor;
		}
		else
		{
			Image.color = Theme.ColorForType(ColorType);
		}
	}
}
