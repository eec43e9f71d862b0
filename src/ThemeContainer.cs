/*
 * Asset holding a theme's two fonts, their materials and three colors, looked up by font type or
 * color type.
 */
using UnityEngine;

public class ThemeContainer : ScriptableObject
{
	public TMPro.TMP_FontAsset MainFont;
	public Material MainMaterial;

	public TMPro.TMP_FontAsset SecondaryFont;
	public Material SecondaryMaterial;

	public Color MainColor = Color.black;
	public Color SecondaryColor = Color.white;
	public Color BackColor = Color.clear;

	/// <summary>
	/// Unrecognized font types use the main font, and FontMaterial likewise uses the main material.
	/// </summary>
	public TMPro.TMP_FontAsset Font(FontType type)
	{
		switch (type)
		{
			case FontType.Main: return MainFont;
			case FontType.Secondary: return SecondaryFont;

			default: return MainFont;
		}
	}

	public Material FontMaterial(FontType type)
	{
		switch (type)
		{
			case FontType.Main: return MainMaterial;
			case FontType.Secondary: return SecondaryMaterial;

			default: return MainMaterial;
		}
	}

	/// <summary>
	/// None and unknown types fall back to MainColor; ThemeColorImage checks for None itself before
	/// calling.
	/// </summary>
	public Color ColorForType(ColorType type)
	{
		switch (type)
		{
			case ColorType.None: return MainColor;
			case ColorType.Main: return MainColor;
			case ColorType.Secondary: return SecondaryColor;
			case ColorType.Back: return BackColor;

			default: return MainColor;
		}
	}
}
