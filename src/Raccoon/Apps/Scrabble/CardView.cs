/*
 * Pushes one letter combination, or null to blank it, to every LetterCombinationView under the
 * card, inactive ones included, so both faces update together.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Scrabble
{
    public class CardView : MonoBehaviour
    {
        public void SetLetterCombination(LetterCombination combination)
        {
            var letterCombinationViews = GetComponentsInChildren<LetterCombinationView>(true);

            foreach (var letterCombinationView in letterCombinationViews)
            {
                letterCombinationView.SetLetterCombination(combination);
            }
        }
    }
}
