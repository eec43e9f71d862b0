/*
 * Holds string constants naming sound clips as resource paths under a Sounds folder, which callers
 * pass to the audio manager's resource-loading calls.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public abstract class AudioFiles
    {
        /// <summary>
        /// Each value keeps the seven-character "Sounds/" prefix, so code that compares against a
        /// loaded clip's name strips it first, as GameManager does with Remove(0, 7).
        /// </summary>
        public const string SWOOSH = "Sounds/Swoosh";
        public const string _BTN_025193421SOFTCLICKHIT_LOUDER = "Sounds/_BTN_025193421-soft-click-hit_louder";
        public const string ADD_REMOVE_CARD = "Sounds/add_remove_card";
        public const string AMBIENT_SOUNDTRACK_GOL = "Sounds/ambient_soundtrack_GOL";
        public const string BTN_NEXTPLAYER_ENDGAME = "Sounds/btn_nextplayer_endgame";
        public const string BTN_SETUP = "Sounds/btn_setup";
        public const string BTN_SETUP_CLOSE = "Sounds/btn_setup_close";
        public const string BUTTON_GOL = "Sounds/button_GOL";
        public const string CAR_NOISE1 = "Sounds/car_noise1";
        public const string CAR_NOISE2 = "Sounds/car_noise2";
        public const string CAR_NOISE3 = "Sounds/car_noise3";
        public const string CAR_NOISE4 = "Sounds/car_noise4";
        /// <summary>
        /// GameManager compares the playing background clip against this name so it does not
        /// restart a track that is already playing.
        /// </summary>
        public const string GAME_BACKGROUNDMUSIC = "Sounds/game_backgroundmusic";
        public const string POPUP = "Sounds/popup";
        public const string SPINNER_MIXDOWN = "Sounds/spinner_mixdown";
        public const string SPINNER_NEWCAR = "Sounds/spinner_newcar";
        public const string TAP_CAR = "Sounds/tap_car";
        public const string TAP_CARDS_INSTRUCTIONS_GOL = "Sounds/tap_cards_instructions_GOL";
        public const string WINNER = "Sounds/winner";
        public const string WINNER_FIREWORKS = "Sounds/winner_fireworks";
    }
}
