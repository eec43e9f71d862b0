/*
 * Constant resource paths for sound clips; GWDecorationManager passes two of them to the audio
 * manager when decorations are spawned or deleted.
 */
namespace JalvaNor.Raccoon.Apps.GuessWho {
    public abstract class AudioFiles {

        // Ref
        public const string CAMERASLRAUTOWINDSHOT_CROPPED = "Sounds/-camera-slr-autowind-shot_cropped";
        public const string CROWDEDHAPPYMALLETSSTINGER_CROPPED = "Sounds/-crowded-happy-mallets-stinger_cropped";
        public const string OVERALL__BUTTON_TAP = "Sounds/OVERALL - button tap";
        public const string BASE_CLICK = "Sounds/base_click";
        public const string TRASH = "Sounds/trash";

    }
}
