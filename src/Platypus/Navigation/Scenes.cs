/*
 * Lists scene name strings as constants, grouped by the prefix before the first underscore.
 */
namespace JalvaNor.Platypus.Navigation
{
	/// <summary>
	/// Being abstract with only constants, it can't be created directly and its values are read
	/// through the type name, as in Scenes.UNO_MAIN.
	/// </summary>
	public abstract class Scenes
	{
		/// <summary>
		/// Being const, each value is copied into calling code at compile time, so a changed value
		/// reaches other assemblies only when they are rebuilt.
		/// </summary>
		public const string PELRIRO_MAIN = "pelriro_main";
		/// <summary>
		/// After the single PELRIRO entry the constants run alphabetically by group and then by
		/// name within a group; every group here has a _MAIN and an _INSTRUCTIONS entry.
		/// </summary>
		public const string GAMEOFLIFE_FIRSTRUN = "gameOfLife_firstrun";
		public const string GAMEOFLIFE_GAME = "gameOfLife_game";
		public const string GAMEOFLIFE_INSTRUCTIONS = "gameOfLife_instructions";
		public const string GAMEOFLIFE_MAIN = "gameOfLife_main";
		public const string GAMEOFLIFE_SETUP = "gameOfLife_setup";
		public const string GUESSWHO_CROPPICTURESCREEN = "guessWho_cropPictureScreen";
		public const string GUESSWHO_DECORATEPICTURESCREEN = "guessWho_decoratePictureScreen";
		/// <summary>
		/// FIRSTRUN entries exist only for the GAMEOFLIFE, GUESSWHO, MONOPOLY and TWISTER groups.
		/// </summary>
		public const string GUESSWHO_FIRSTRUN = "guessWho_firstrun";
		public const string GUESSWHO_INITSCREEN = "guessWho_initScreen";
		public const string GUESSWHO_INSTRUCTIONS = "guessWho_instructions";
		public const string GUESSWHO_MAIN = "guessWho_main";
		public const string GUESSWHO_TAKEPICTURESCREEN = "guessWho_takePictureScreen";
		public const string MONOPOLY_DECKSELECTSCREEN = "monopoly_deckSelectScreen";
		public const string MONOPOLY_FIRSTRUN = "monopoly_firstrun";
		public const string MONOPOLY_GAMEBIDDINGSCREEN = "monopoly_gameBiddingScreen";
		public const string MONOPOLY_GAMEBIDDINGUNLOCKCARD = "monopoly_gameBiddingUnlockCard";
		public const string MONOPOLY_GAMESCREEN = "monopoly_gameScreen";
		public const string MONOPOLY_INSTRUCTIONS = "monopoly_instructions";
		public const string MONOPOLY_MAIN = "monopoly_main";
		public const string MONOPOLY_PLAYERPOSITIONSCREEN = "monopoly_playerPositionScreen";
		public const string MONOPOLY_PLAYERSTARTSELECTION = "monopoly_playerStartSelection";
		public const string PHASE10_GAME = "phase10_game";
		public const string PHASE10_INSTRUCTIONS = "phase10_instructions";
		public const string PHASE10_MAIN = "phase10_main";
		/// <summary>
		/// SETUP entries appear only in the GAMEOFLIFE and PHASE10 groups.
		/// </summary>
		public const string PHASE10_SETUP = "phase10_setup";
		public const string PICTIONARY_GAME = "pictionary_game";
		public const string PICTIONARY_INSTRUCTIONS = "pictionary_instructions";
		public const string PICTIONARY_MAIN = "pictionary_main";
		public const string SCRABBLE_GAME = "scrabble_game";
		public const string SCRABBLE_INSTRUCTIONS = "scrabble_instructions";
		public const string SCRABBLE_MAIN = "scrabble_main";
		public const string TWISTER_FIRSTRUN = "twister_firstrun";
		public const string TWISTER_GAME = "twister_game";
		public const string TWISTER_INSTRUCTIONS = "twister_instructions";
		public const string TWISTER_MAIN = "twister_main";
		public const string UNO_GAME = "uno_game";
		public const string UNO_INSTRUCTIONS = "uno_instructions";
		public const string UNO_MAIN = "uno_main";
	}
}
