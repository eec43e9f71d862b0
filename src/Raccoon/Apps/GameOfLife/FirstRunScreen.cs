/*
 * Marks in PlayerPrefs that the first-run screen has been shown, so ShowFirstRunscreen reads false
 * after its Start, and loads the game scene with a tap sound.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
	public class FirstRunScreen : BaseSceneScript 
	{
		static string VariableName = "HasShownFirstRunScreen_GameOfLife";
		public static string NextScene = string.Empty;

		public static bool ShowFirstRunscreen
		{
			get
			{
				return PlayerPrefs.GetInt(VariableName, 0) <= 0;
			}
		}

		protected void Start()
		{
			PlayerPrefs.SetInt(VariableName, 1);		
		}

		public void ToGameScreen()
		{
			PelriroNavigation.PlayTapAudio (PelriroGames.GameOfLife);
			JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("gameOfLife_game");
		}
	}
}
