/*
 * Base for themed UI parts: Awake caches the shared theme and calls Initialize, then Start calls
 * SetThemeColors, so subclasses can find their components before colors are applied.
 */
using UnityEngine;

public class ThemeColorBase : MonoBehaviour
{
	private ThemeContainer theme;
	protected ThemeContainer Theme
	{
		get
		{
			if (theme == null)
				theme = ThemeObj.Instance.Theme;

			return theme;
		}
	}

	protected void Awake()
	{
		theme = ThemeObj.Instance.Theme;

		Initialize();
	}

	protected void Start()
	{
		SetThemeColors();
	}

	public virtual void Initialize()
	{ }

	public virtual void SetThemeColors()
	{ }
}
