using System;

namespace JalvaNor.Raccoon.Apps.Phase10
{
    /// <summary>
    /// Phase 10 state shared by the setup and game scenes: the round type and the player slots.
    /// </summary>
    public static class AppManager
    {
        private const int MaxPlayers = 6;

        public static RoundType RoundType { get; set; }

        /// <summary>
        /// Fixed slots, one per name field; an empty slot is null.
        /// </summary>
        public static readonly Player[] Players = new Player[MaxPlayers];

        /// <summary>
        /// Empties every slot, keeping the length.
        /// </summary>
        public static void Clear(Player[] players)
        {
            Array.Clear(players, 0, players.Length);
        }
    }
}
