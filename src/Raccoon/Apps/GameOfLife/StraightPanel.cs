/*
 * Shows one story space's profession and text on a panel and tints its header, plus and minus
 * icons and card counter in the current player's colour. Interactivity is switched through a
 * CanvasGroup cached on enable.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using JalvaNor.Raccoon.Apps.Instructions;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class StraightPanel: MonoBehaviour
    {
        #region Fields

        [Header("Scene References")]
        [SerializeField] Image ProfessionImage;
        [SerializeField] LocalisableTMProUGUI ProfessionName;
        [SerializeField] TextMeshProUGUI ProfessionNumber;
        [SerializeField] LocalisableTMProUGUI StoryText;
        [SerializeField] Image headerImage;
        [SerializeField] Image plusImage;
        [SerializeField] Image minusImage;
        public TextMeshProUGUI AddedCards;

        private CanvasGroup cGroup;

        #endregion
        #region Monobehaviors

        protected void OnEnable()
        {
            if(cGroup == null)
            {
                cGroup = GetComponent<CanvasGroup>();
            }
        }

        #endregion

        public void Enable()
        {
            // Without a CanvasGroup, Enable and Disable do nothing, and before the first OnEnable
            // the group is not yet cached.
            if (cGroup != null)
            {
                cGroup.interactable = true;
            }
        }
        public void Disable()
        {
            if (cGroup != null)
            {
                cGroup.interactable = false;
            }
        }

        public void SetData(StoryData data)
        {
            ProfessionImage.sprite = data.ProfessionImage;
            ProfessionName.SetKey(data.ProfessionKey);
            ProfessionNumber.SetText(data.ProfessionNumber.ToString());
            // The gained points are passed as the single format argument before the story key is
            // set.
            StoryText.SetArgs(new string[] { data.GainedPoints.ToString() });
            StoryText.SetKey(data.StoryKey);
            // The colour is read through the static GameManager.currentPlayerIndex, so this must
            // run only while that index is valid for the current player list.
            PlayerColor currentPlayerColor = AppManagerGOL.Instance.PlayersData[GameManager.currentPlayerIndex].CarColor;

            Color color = AppManagerGOL.PlayerColorColor(currentPlayerColor);
            plusImage.color = color;
            minusImage.color = color;
            AddedCards.color = color;
            headerImage.color = color;
        }
    }
}
