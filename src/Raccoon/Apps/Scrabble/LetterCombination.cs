/*
 * Holds the two letters printed on a card: LetterCombination parses a two-character string, and
 * LetterCombinationView shows the front or back letter on its TextMeshPro, or blanks it for null.
 */
using UnityEngine;
using System;
using TMPro;

namespace JalvaNor.Raccoon.Apps.Scrabble
{
    [Serializable]
    public class LetterCombination
    {
        public char FrontLetter;
        public char BackLetter;

        public LetterCombination(string s)
        {
            // Null or any length other than two throws, so a line such as "ab\r" left by a newline
            // split is rejected.
            if (s == null || s.Length != 2)
            {
                throw new FormatException(string.Format("Combination {0} needs to be 2 chars.", s));
            }

            FrontLetter = s[0];
            BackLetter = s[1];
        }
    }

    [RequireComponent(typeof(TextMeshPro))]
    public class LetterCombinationView : MonoBehaviour
    {
        /// <summary>
        /// True shows FrontLetter, false shows BackLetter.
        /// </summary>
        public bool Front = true;

        public void SetLetterCombination(LetterCombination combination)
        {
            if (combination == null)
            {
                this.GetComponent<TextMeshPro>().text = string.Empty;
                return;
            }
            
            this.GetComponent<TextMeshPro>().text = (Front ? combination.FrontLetter : combination.BackLetter).ToString();
        }
    }
}
