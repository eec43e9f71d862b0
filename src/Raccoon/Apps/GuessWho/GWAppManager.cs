using System.Collections.Generic;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Guess Who app manager: holds the picture being decorated and its saved stickers across
    /// scene loads.
    /// </summary>
    public class GWAppManager
    {
        private static GWAppManager _singleton;

        GWAppManager()
        {
        }

        /// <summary>
        /// Lazily created on first access; lives for the whole process.
        /// </summary>
        public static GWAppManager Singleton
        {
            get { return _singleton ?? (_singleton = new GWAppManager()); }
        }

        /// <summary>
        /// Stickers saved for the current picture; DecoratePictureScreen spawns them again.
        /// </summary>
        public static List<DecorationData> Decorations { get; private set; } = new List<DecorationData>();

        /// <summary>
        /// The picture being decorated, or null when none has been chosen.
        /// </summary>
        public Picture PictureTaken { get; private set; }

        /// <summary>
        /// Starts the app with no picture and no stickers.
        /// </summary>
        public void Init()
        {
            ClearPictureTaken();
        }

        public void SetPictureTaken(Picture picture)
        {
            PictureTaken = picture;
        }

        /// <summary>
        /// Drops the picture, and with it the stickers saved on it.
        /// </summary>
        public void ClearPictureTaken()
        {
            PictureTaken = null;
            Decorations.Clear();
        }
    }
}
