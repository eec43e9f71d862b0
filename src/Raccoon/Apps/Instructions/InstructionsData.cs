using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Instructions {
    /// <summary>
    /// A data object which contains all the game specific information for instruction wizards.
    /// </summary>
    public class InstructionsData : ScriptableObject {
        /// <summary> Base key for tutorial movie keys. Localised in database. </summary>
        public string BaseMovieKey = "instMov{0}";

        /// <summary> Base key for tutorial movie links. Not localised, equal in all languages. </summary>
        public string BaseLinkKey = "instMovwww{0}";

        /// <summary> Base key for tutorial movie subtitles. Not localised, equal in all languages. </summary>
        public string BaseSubtitleLinkKey = "instMovSrt{0}";

        /// <summary> Audio played when a game-specific icon has been tapped. </summary>
        public string ImageTapAudio = string.Empty;

        /// <summary> Audio file played when an instruction screen gets swipd. </summary>
        public string SwipeAudio = string.Empty;
    }
}
