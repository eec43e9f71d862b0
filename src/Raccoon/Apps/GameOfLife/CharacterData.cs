/*
 * Serializable record of one player: name, car color, gender, six peg slots, and four score parts
 * that TotalScore adds up.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    [System.Serializable]
    public class CharacterData
    {
        public string Name;
        public PlayerColor CarColor;
        public bool Male;
        public PegType[] Pegs = new PegType[6];

        public int PreviousScore = 0;
        public int GameScore = 0;
        public int CardScore = 0;
        public int WinScore = 0;

        public int TotalScore => PreviousScore + GameScore + CardScore + WinScore;

        /// <summary>
        /// Two players are equal when their car colors match, whatever their names or scores;
        /// GetHashCode uses the same color, so sets and dictionaries agree with Equals.
        /// </summary>
        public bool Equals(CharacterData other)
        {
            return CarColor == other.CarColor;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CharacterData other)) return false;
            return CarColor == other.CarColor;
        }

        public override int GetHashCode()
        {
            return CarColor.GetHashCode();
        }

        public override string ToString()
        {
            // The total shown is TotalScore, earlier rounds included.
            return string.Format("{0} has {1} points this round ({2} in total)", Name, GameScore, TotalScore);
        }
    }
}
