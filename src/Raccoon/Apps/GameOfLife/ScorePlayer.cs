/*
 * Fills one score row for a player: the name, the car and background tinted in the player's
 * colour, up to six peg icons, and five score columns taken from the player's data.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class ScorePlayer: MonoBehaviour
    {
        [Header("Scene References")]
        [SerializeField] TextMeshProUGUI _nameLabel;
        [SerializeField] TextMeshProUGUI _previousScore;
        [SerializeField] TextMeshProUGUI _missionScore;
        [SerializeField] TextMeshProUGUI _leftoverBonus;
        [SerializeField] TextMeshProUGUI _winBonus;
        [SerializeField] TextMeshProUGUI _totalScore;
        [SerializeField] Image _scoreBg;
        [SerializeField] Image _carImage;
        [SerializeField] Image[] _pegs;

        [Header("Project References")]
        [SerializeField] Sprite _malePeg;
        [SerializeField] Sprite _femalePeg;

        public void Setup(CharacterData player)
        {
            _nameLabel.SetText(player.Name);

            _scoreBg.color = AppManagerGOL.PlayerColorColor(player.CarColor);
            _carImage.color = AppManagerGOL.PlayerColorColor(player.CarColor);
            // Exactly six peg slots are read, so both player.Pegs and _pegs need at least six
            // entries. An empty or unknown peg type hides the icon; Male and Female show the
            // matching sprite.
            for (int i = 0; i < 6; ++i)
            {//Paste Peg sprites according to male/female
                switch (player.Pegs[i])
                {
                    case PegType.None:
                    default:
                        _pegs[i].gameObject.SetActive(false);
                        continue;
                    case PegType.Male:
                        _pegs[i].sprite = _malePeg;
                        _pegs[i].gameObject.SetActive(true);
                        continue;
                    case PegType.Female:
                        _pegs[i].sprite = _femalePeg;
                        _pegs[i].gameObject.SetActive(true);
                        continue;
                }
            }

            // The columns show the previous, mission, leftover card, win bonus and total scores.
            // TotalScore is read from CharacterData rather than summed here.
            _previousScore.SetText(player.PreviousScore.ToString());
            _missionScore.SetText(player.GameScore.ToString());
            _leftoverBonus.SetText(player.CardScore.ToString());
            _winBonus.SetText(player.WinScore.ToString());
            _totalScore.SetText(player.TotalScore.ToString());
        }
    }
}
