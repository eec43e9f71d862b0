/*
 * A Unity component that drives one player's row on a Phase 10 scoreboard. It shows the player's
 * name, phase and points, and switches between a display layout and a scoring layout that depends
 * on AppManager.RoundType. It also shows the winner and loser states. While scoring, AdjustPoints
 * steps the on-screen counter by one within 0 to 999, stores it in the player's NewPoints and
 * refreshes all checkmarks through Phase10Game. UpdatePoints then calls CommitNewPoints. Awake
 * must run before ScoreSetterTextBorder or ToggleWinner are used, because it caches the border
 * image and the graphics list.
 */
using System;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon;
using JalvaNor.Raccoon.Apps.Instructions;
using TMPro;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Phase10
{
    /// <summary>
    /// Player info script.
    /// </summary>
    public class Phase10Player : MonoBehaviour
    {
        /// <summary>
        /// Amount added or removed on each AdjustPoints call.
        /// </summary>
        private const int PointIncrement = 1;
        /// <summary>
        /// Upper bound for the counter; the lower bound is 0.
        /// </summary>
        private const int MaxPoints = 999;
        private const float WinAnimationStep = 0.05f;
    
        /// <summary>
        /// Index into AppManager.Players used by UpdatePoints and AdjustPoints, so it must match
        /// the player shown in this row.
        /// </summary>
        [SerializeField] private int _index; // Player index

        // Includes information
        [Header("TMPro vars")]
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private LocalisableTMProUGUI _phase;
        [SerializeField] private LocalisableTMProUGUI _points;

        // Options
        [Header("Option game objects")]
        [SerializeField] private GameObject _slash; // The graphical slash between the phase and the points
        [SerializeField] private GameObject _score; // The panel that contains the whole score slider
        [SerializeField] private TextMeshProUGUI _scoreSetterText;

        /// <summary>
        /// Set in Awake from the Image on the parent of _scoreSetterText, and null until then.
        /// </summary>
        private UnityEngine.UI.Image _scoreSetterTextBorder;
        

        private readonly static Color Gray = new Color(0.35f, 0.35f, 0.35f);
        private readonly static Color Red = new Color(0.9f, 0.07f, 0.16f);

        [SerializeField] private GameObject _nextPhase;

        // Win state properties
        [Header("Win state vars")]
        [SerializeField] private GameObject _winnerBorder;
        [SerializeField] private GameObject _winnerText;

        /// <summary>
        /// Every MaskableGraphic under this object, inactive ones included, cached so ToggleWinner
        /// can fade them.
        /// </summary>
        private UnityEngine.UI.MaskableGraphic[] _graphics;

        /// <summary>
        /// UpdateCheckmark forces this to true in Random rounds and otherwise copies the state it
        /// is given.
        /// </summary>
        public bool AllowNextPhase = true;

        public string Name
        {
            set { _name.text = value; }
        }

        public int Phase
        {
            set { _phase.SetArgs(value.ToString()); }
        }

        private bool ShowPhase
        {
            set { _phase.gameObject.SetActive(value); }
        }

        public int Points
        {
            set { _points.SetArgs(value.ToString()); }
        }

        private bool ShowPoints
        {
            set { _points.gameObject.SetActive(value); }
        }

        private bool ShowSlash
        {
            set { _slash.SetActive(value); }
        }

        private bool ShowScoreSetter
        {
            set { _score.SetActive(value); }
        }

        public bool ScoreSetterTextBorder
        {
            // False paints the border red and true paints it gray.
            set { _scoreSetterTextBorder.color = (!value) ? Red : Gray; }
        }

        private bool ShowNextPhase
        {
            set { _nextPhase.SetActive(value); }
        }

        

        private void Awake()
        {
            _graphics = GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>(true);

             _scoreSetterTextBorder = _scoreSetterText.transform.parent.GetComponent<UnityEngine.UI.Image>();
        }

        private void Start()
        {
            _winnerText.gameObject.SetActive(false);
            _winnerBorder.gameObject.SetActive(false);
        }

        /// <summary>
        /// Enables the score setter panel and hides any phase and points texts.
        /// </summary>
        /// <param name="showScore">If set to <c>true</c>, shows the score slider and hide phase and points info</param>
        public void ToggleScoringPhase(bool showScore)
        {
            ShowScoreSetter = showScore;

            // Resets the counter each time the mode is toggled; AdjustPoints parses this text, so
            // it must stay an integer string.
            _scoreSetterText.text = 0.ToString();

            // Clears the checkmark directly, without the punch animation in UpdateCheckmark.
            ToggleCheckmark(false);

           switch (AppManager.RoundType)
            {
                case RoundType.Normal:
                    ShowPhase = true;
                    ShowSlash = false;
                    ShowPoints = !showScore;
                    ShowNextPhase = false;
                    break;
                case RoundType.Random:
                    ShowPhase = true;
                    ShowSlash = false;
                    ShowPoints = !showScore;
                    ShowNextPhase = false;
                    break;
                
                // In scoring mode, Wild hides phase, slash and points and shows the next-phase
                // panel, while Normal and Random keep the phase visible and only hide points.
                case RoundType.Wild:
                    ShowPhase = !showScore;
                    ShowSlash = !showScore;
                    ShowPoints = !showScore;
                    ShowNextPhase = showScore;
                    break;
            }
        }

        /// <summary>
        /// Adjusts UI accordingly if player is a winner or not
        /// </summary>
        /// <param name="win">True if player is winner</param>
        public void ToggleWinner(bool win)
        {
            // The phase is hidden for winners and losers alike.
            ShowPhase = false;

            _winnerText.gameObject.SetActive(win);
            _winnerBorder.gameObject.SetActive(win);
            
            if (win)
            {
                iTween.PunchScale(gameObject, Vector3.one * WinAnimationStep, 0.5f);
            }
            else
            {
                // Losers shrink to 95% and each cached graphic keeps its RGB with alpha set to
                // 0.35; the loop returns at the first null entry, leaving any later graphics
                // unchanged.
                iTween.ScaleTo(gameObject, Vector3.one * 0.95f, 0.5f);
                for (int i = 0; i < _graphics.Length; i++)
                {
                    // If we've reached the end, leave
                    if (_graphics[i] == null)
                    {
                        return;
                    }
                    
                    _graphics[i].color = new Color(_graphics[i].color.r, _graphics[i].color.g, _graphics[i].color.b, 0.35f);
                }
            }
        }

        /// <summary>
        /// Toggles the "next phase" checkmark depending on the state required
        /// </summary>
        /// <param name="state">Bool value pointing to the state of the checkmark.</param>
        public void UpdateCheckmark(bool state)
        {
            // AllowNextPhase is updated before the early return below, so it changes even when
            // nothing animates.
            AllowNextPhase = (AppManager.RoundType == RoundType.Random) ? true : state;

            // If the ON panel is already activated, then don't animate
            if (_nextPhase.transform.GetChild(1).gameObject.activeSelf == state)
            {
                // This also returns when state is false and the ON panel is already off, since
                // only equality is checked.
                return;
            }

            // Then animate this bad boy
            iTween.PunchScale(_nextPhase, Vector3.one / 3.0f, 0.5f);

            ToggleCheckmark(state);
        }

        /// <summary>
        /// Child 0 is the OFF panel and child 1 the ON panel, and they are always set opposite to
        /// each other.
        /// </summary>
        public void ToggleCheckmark(bool state)
        {
            _nextPhase.transform.GetChild(0).gameObject.SetActive(!state);
            _nextPhase.transform.GetChild(1).gameObject.SetActive(state);
        }

        public void UpdatePoints()
        {
            AppManager.Players[_index].CommitNewPoints();
        }

        /// <summary>
        /// Temp points display.
        /// </summary>
        public void AdjustPoints(bool increment)
        {
            var player = AppManager.Players[_index];

            // NewPoints is rebuilt from the counter text, so the text is the running value;
            // int.Parse throws if the text is not an integer.
            player.NewPoints = int.Parse(_scoreSetterText.text);

            player.NewPoints += (!increment) ? -PointIncrement : PointIncrement;

            // Example: decrementing from 0 gives -1, which is clamped back to 0, and incrementing
            // at 999 stays at 999.
            player.NewPoints = Mathf.Clamp(player.NewPoints, 0, MaxPoints);

            _scoreSetterText.text = player.NewPoints.ToString();

            // Runs after NewPoints changes so every row's checkmark reflects the new totals.
            Phase10Game.UpdateAllCheckmarks();

            // The counter punches 5 units up on an increment or down on a decrement, and the sound
            // below is chosen the same way.
            iTween.PunchPosition(_scoreSetterText.gameObject, Vector3.up * ((!increment) ? -1 : 1) * 5f, 0.25f);
            AudioManager.Instance.PlayAudioFromResource((!increment) ? "Sounds/Phase10/phase_10_button_down" : "Sounds/Phase10/phase_10_button_up");
        }
    }
}
