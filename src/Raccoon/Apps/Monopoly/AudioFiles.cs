/*
 * Holds the game's sound asset paths as string constants in one place, so callers can use a name
 * instead of repeating the text. Each value is a path under a resources root. It begins with
 * "Sounds/" and has no file extension, the same form as the paths this code passes to the audio
 * manager's resource playback elsewhere.
 */
namespace JalvaNor.Raccoon.Apps.Monopoly
{
    /// <summary>
    /// Abstract and holding only constants, so it is never instantiated; members are read as
    /// AudioFiles.NAME.
    /// </summary>
    public abstract class AudioFiles
    {
        public const string _000924935MIDNIGHTMISCHIEF = "Sounds/000924935-midnight-mischief";
        public const string _008769518HORNBICYCLE = "Sounds/008769518-horn-bicycle";
        public const string _008902759WHISTLEPOLICE = "Sounds/008902759-whistle-police";
        public const string _023167376POSITIVEWINGAMESOUND2 = "Sounds/023167376-positive-win-game-sound-2";
        public const string _026315528TINYBELLCHIMEREMINDER = "Sounds/026315528-tiny-bell-chime-reminder";
        /// <summary>
        /// The value is kept exactly as the asset is named, including its shortened ending;
        /// changing it would stop the path from matching the asset.
        /// </summary>
        public const string _040336658EXCITEMENTBUILDUPTENSIONLOO = "Sounds/040336658-excitement-buildup-tension-loo";
        public const string GAME__AMBIENT_FAMILYFUN = "Sounds/GAME - ambient familyfun";
        public const string GAME__AMBIENT_JAILBIRD = "Sounds/GAME - ambient jailbird";
        public const string GAME__CARD_TURN = "Sounds/GAME - card turn";
        public const string GAME__CARD_TWITCH = "Sounds/GAME - card twitch";
        public const string GAME__DISPLAY_AUCTION_CARD = "Sounds/GAME - display auction card";
        public const string GAME__DISPLAY_FREE_PARKING_CARD = "Sounds/GAME - display free parking card";
        public const string GAME__DISPLAY_SPEEDROUND_CARD = "Sounds/GAME - display speedround card";
        public const string GAME__SWIPE = "Sounds/GAME - swipe";
        /// <summary>
        /// The two spaces before the dash are part of the asset name and match the literal played
        /// when a sale is announced on the bidding screen, so both must stay.
        /// </summary>
        public const string GAME_AUCTION___DEAL = "Sounds/GAME AUCTION  - DEAL";
        public const string GAME_AUCTION__AMBIENT = "Sounds/GAME AUCTION - ambient";
        public const string GAME_AUCTION__BID_BUTTON_TAP = "Sounds/GAME AUCTION - bid button tap";
        public const string GAME_AUCTION__TIMER = "Sounds/GAME AUCTION - timer";
        public const string GAME_AUCTION__UNLOCK_CARD = "Sounds/GAME AUCTION - unlock card";
        public const string GAME_SPEEDROUND__COUNTDOWN = "Sounds/GAME SPEEDROUND - countdown";
        public const string GAME_SPEEDROUND__STOP = "Sounds/GAME SPEEDROUND - stop";
        public const string OVERALL__BUTTON_TAP = "Sounds/OVERALL - button tap";
        public const string OVERALL__SWIPE = "Sounds/OVERALL - swipe";
        public const string SETUP__DECK_TAP = "Sounds/SETUP - deck tap";
        public const string SETUP__WHO_GOES_FIRST_PICKER = "Sounds/SETUP - who goes first picker";
        public const string SETUP__WHO_GOES_FIRST_WINNER = "Sounds/SETUP - who goes first winner";
        public const string START__AMBIENT = "Sounds/START - ambient";
    }
}
