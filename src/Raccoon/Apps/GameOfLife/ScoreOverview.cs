/*
 * Builds the score table by instantiating one ScorePlayer row per player, in list order, under the
 * panel parent.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class ScoreOverview: MonoBehaviour
    {
        [Header("Scene References")]
        [SerializeField] RectTransform playerPanelParent;

        [Header("Project References")]
        [SerializeField] ScorePlayer playerObj;
        [SerializeField] RectTransform dividerObj;

        public void UpdateScore()
        {
            foreach(CharacterData data in AppManagerGOL.Instance.PlayersData)
            {
                ScorePlayer newPlayer = Instantiate(playerObj);
                newPlayer.transform.SetParent(playerPanelParent, false);
                newPlayer.Setup(data);

                // Dividers go only between rows, and none follows the last player, which is
                // matched by reference. With three players, two dividers are added.
                if (data != AppManagerGOL.Instance.PlayersData[AppManagerGOL.Instance.PlayersData.Count - 1])
                {
                    RectTransform newDiveder = Instantiate(dividerObj);
                    newDiveder.SetParent(playerPanelParent, false);
                }
            }
        }
    }
}
