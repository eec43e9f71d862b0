/*
 * Drives a player's car piece through its Animator: it triggers left, right or straight drive
 * animations and, after a drive, resets the car or plays a score or winner reveal. Player changes
 * are staged with SetNextPlayer and take effect on ApplyNextPlayer, which refreshes name labels,
 * car tint and pegs. The camera-follow choice is stored by Drive and read later by
 * FinishedDrivingRoutine, so the two must run in that order. Floating score labels and the name
 * balloon are tweened with iTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Jalvanor.Thylacine.Commons.Managers;
using TMPro;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class CarControl : MonoBehaviour
    {
        [Header("Scene References")]
        [SerializeField] private SpriteRenderer _carSprite = null;
        [SerializeField] private SpriteRenderer[] _pegs = null;
        [SerializeField] private TextMeshPro _nameLabelTop = null;
        [SerializeField] private TextMeshPro _nameLabelBottom = null;
        [SerializeField] private GameObject _nameBalloon = null;

        [Header("Project References")]
        [SerializeField] private Sprite _whiteCarSprite = null;
        [SerializeField] private Sprite _malePeg = null;
        [SerializeField] private Sprite _femalePeg = null;

        private Animator _anim = null;
        /// <summary>
        /// Set by HideCar and cleared once FinishedDrivingRoutine has moved the root to the car
        /// sprite's position.
        /// </summary>
        private bool _hideCar = false;

        private CharacterData _nextPlayer = null;
        private CharacterData _currentPlayer = null;

        /// <summary>
        /// The _a hashes are used with Play and the _at hashes with SetTrigger, so each must match
        /// a state name or a trigger name in the controller.
        /// </summary>
        private readonly int _aStatic = Animator.StringToHash("Static");
        private readonly int _aReturn = Animator.StringToHash("Return");
        private readonly int _aShowPlayer = Animator.StringToHash("ShowPlayerScore");

        private readonly int _atStraight = Animator.StringToHash("MoveForward");
        private readonly int _atLeft = Animator.StringToHash("MoveLeft");
        private readonly int _atRight = Animator.StringToHash("MoveRight");

        [FormerlySerializedAs("ScoreLabel")]
        [SerializeField] private TextMeshPro _scoreLabel;
        /// <summary>
        /// Guards ShowName, so a call made while the balloon is showing is ignored.
        /// </summary>
        private bool _routineRunning = false;

        private readonly int _atStart = Animator.StringToHash("Start");
        private readonly int _aShowWinner = Animator.StringToHash("Winner");

        /// <summary>
        /// Set by every Drive call; FinishedDrivingRoutine reads it to choose between snapping to
        /// the static pose and playing the return animation.
        /// </summary>
        private bool _moveCamera = true;

        protected void OnEnable()
        {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }
            // The original label is only a template that ScoreAdded clones, so it stays hidden.
            _scoreLabel.gameObject.SetActive(false);
        }

        protected void Start()
        {
            _nameBalloon.SetActive(false);
        }

        public void ShowCar()
        {
            _anim.SetTrigger(_atStart);
        }

        public void HideCar(DriveDirection direction)
        {
            _hideCar = true;
            Drive(direction, false);
        }

        public void SetColor(PlayerColor color)
        {
            _carSprite.color = AppManagerGOL.PlayerColorColor(color);
            _carSprite.sprite = _whiteCarSprite;
        }

        /// <summary>
        /// If the lengths differ, every peg is left as it was rather than partly updated;
        /// CharacterData has 6 pegs by default, so the scene needs 6 peg renderers.
        /// </summary>
        private void SetPegs(PegType[] pegTypes)
        {
            if (_pegs.Length != pegTypes.Length) return;

            for (int i = 0; i < pegTypes.Length; i++)
            {
                SetPeg(_pegs[i], pegTypes[i]);
            }
        }

        /// <summary>
        /// Any peg type other than Male or Female hides the peg renderer.
        /// </summary>
        private void SetPeg(SpriteRenderer peg, PegType type)
        {
            switch (type)
            {
                case PegType.Male:
                    peg.sprite = _malePeg;
                    peg.enabled = true;
                    break;
                case PegType.Female:
                    peg.sprite = _femalePeg;
                    peg.enabled = true;
                    break;

                default:
                    peg.enabled = false;
                    break;
            }
        }

        public void SetNextPlayer(CharacterData player)
        {
            _nextPlayer = player;
        }

        /// <summary>
        /// Consumes the staged player: a second call without a new SetNextPlayer only logs and
        /// keeps the current player.
        /// </summary>
        public void ApplyNextPlayer()
        {
            if (_nextPlayer == null)
            {
                Debug.Log("no next player set");
                return;
            }

            _currentPlayer = _nextPlayer;
            _nextPlayer = null;

            UpdateVisual();
        }

        public void UpdateVisual()
        {
            _nameLabelTop.text = _currentPlayer.Name;
            _nameLabelBottom.text = _currentPlayer.Name;
            SetColor(_currentPlayer.CarColor);
            SetPegs(_currentPlayer.Pegs);
        }

        public void Drive(DriveDirection direction, bool moveCam = true)
        {
            _moveCamera = moveCam;
            int driveAnimTrigger;
            switch(direction)
            {
                case DriveDirection.Straight:
                    driveAnimTrigger = _atStraight;
                    break;

                case DriveDirection.Left:
                    driveAnimTrigger = _atLeft;
                    break;

                case DriveDirection.Right:
                    driveAnimTrigger = _atRight;
                    break;

                default:
                    driveAnimTrigger = _atStraight;
                    break;
            }
            _anim.SetTrigger(driveAnimTrigger);

            // Three of the seven entries are null, so about 3 drives in 7 play no engine sound.
            string[] carSounds = new string[] { "Sounds/car_noise1", "Sounds/car_noise2", "Sounds/car_noise3", "Sounds/car_noise4", null, null, null };
            string carSound = carSounds[Random.Range(0, carSounds.Length)];
            if (!string.IsNullOrEmpty(carSound))
            {
                AudioManager.Instance.PlayAudioFromResource(carSound);
            }
            
            // Without camera follow, FinishedDriving is scheduled for 0.8 seconds later; with
            // camera follow, the end of the drive is not triggered here.
            if (!moveCam)
            {
                Invoke("FinishedDriving", 0.8f);
            }
        }

        public void FinishedDriving()
        {
            StartCoroutine(FinishedDrivingRoutine());
        }

        /// <summary>
        /// Reads the car sprite's world position after one frame. A frame later it either moves the
        /// root there (when hiding, or when the camera follows, after switching to the static
        /// state) or plays the return state without moving.
        /// </summary>
        private IEnumerator FinishedDrivingRoutine()
        {
            yield return null;
            Vector3 currentPos = _carSprite.transform.position;
            yield return null;
            if (_hideCar)
            {
                _hideCar = false;
                transform.position = currentPos;
            }
            else if (_moveCamera)
            {
                _anim.Play(_aStatic);
                transform.position = currentPos;
            }
            else
            {
                _anim.Play(_aReturn);
            }
        }

        /// <summary>
        /// Clones the hidden template under the same parent at local z -0.5, pops it in from zero
        /// scale over 0.5 s, and destroys it when the pop ends.
        /// </summary>
        public void ScoreAdded(int score)
        {
            TextMeshPro newLabel = Instantiate(_scoreLabel);
            newLabel.gameObject.SetActive(true);
            newLabel.transform.parent = _scoreLabel.transform.parent;
            newLabel.transform.localPosition = Vector3.forward * -0.5f;
            newLabel.text = "+" + score;
            newLabel.transform.localScale = Vector3.one * 2f;
            iTween.ScaleFrom(newLabel.gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce));
            Destroy(newLabel.gameObject, 0.5f);
        }

        public void ShowPlayer(CharacterData player)
        {
            _currentPlayer = player;
            StartCoroutine(ShowPlayerRoutine());
        }

        /// <summary>
        /// Stops camera tracking and drives along the current fork choice, then clears _moveCamera
        /// so the drive ends in the return animation; after 0.8 s it shows the new player's visuals
        /// and the score state.
        /// </summary>
        private IEnumerator ShowPlayerRoutine()
        {
            FindObjectOfType<FollowCamera>().IsTracking = false;
            Drive(NavigationManager.isFork ? (NavigationManager.turnRight ? DriveDirection.Right : DriveDirection.Left) : DriveDirection.Straight, true);
            _moveCamera = false;
            yield return new WaitForSeconds(0.8f);

            UpdateVisual();
            _anim.Play(_aShowPlayer);
        }

        public void ShowWinner(CharacterData player)
        {
            _currentPlayer = player;
            StartCoroutine(ShowWinnerRoutine());
        }

        private IEnumerator ShowWinnerRoutine()
        {
            FindObjectOfType<FollowCamera>().IsTracking = false;
            Drive(NavigationManager.isFork ? (NavigationManager.turnRight ? DriveDirection.Right : DriveDirection.Left) : DriveDirection.Straight, true);
            _moveCamera = false;
            yield return new WaitForSeconds(0.8f);

            UpdateVisual();
            _anim.Play(_aShowWinner);
        }

        public void ShowName()
        {
            if (!_routineRunning)
                StartCoroutine(ShowNameRoutine());
        }

        /// <summary>
        /// Pops the balloon in over 0.6 s, holds until 1.5 s after the start, shrinks it over 0.5
        /// s, then hides it and releases the guard.
        /// </summary>
        private IEnumerator ShowNameRoutine()
        {
            _routineRunning = true;
            _nameBalloon.SetActive(true);
            _nameBalloon.transform.localScale = Vector3.one;
            iTween.ScaleFrom(_nameBalloon, iTween.Hash("time", 0.6f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce));
            yield return new WaitForSeconds(1.5f);
            iTween.ScaleTo(_nameBalloon, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInSine));
            yield return new WaitForSeconds(0.5f);
            _nameBalloon.SetActive(false);
            _routineRunning = false;
        }
    }
}
