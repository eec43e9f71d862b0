/*
 * Drives the top and bottom copies of the straight and fork panels and turns their button presses
 * into events for the game manager. A fork choice only records a pending side; ContinuePressed
 * then hides the UI and raises OnGoLeft, OnGoRight or OnContinue with the matching profession key.
 * The score buttons raise OnAddScore with plus or minus the story's points, and the card count
 * stays between zero and four per showing. An Animator on the same object is triggered to hide or
 * show each layout, and a start banner slides in on Start and out after five seconds.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class GameUIControl: MonoBehaviour
    {
        #region Fields

        [Header("Scene references")]
        [SerializeField] StraightPanel _topStraightPanel;
        [SerializeField] StraightPanel _bottomStraightPanel;
        [SerializeField] ForkPanel _topForkPanel;
        [SerializeField] ForkPanel _bottomForkPanel;
        [SerializeField] Button _stopButton;
        [SerializeField] GameObject _startText;

        [Header("Project references")]
        public StoryDataContainer Data;

        StoryData _currentStoryData;
        ForkDirections _currentForkData;

        public Action<int> OnAddScore;
        public Action OnContinue;
        public Action<string> OnGoLeft;
        public Action<string> OnGoRight;

        Animator _anim;

        bool _goLeft;
        bool _goRight;
        int addedCards;

        /// <summary>
        /// The trigger names are hashed once so SetTrigger needs no string lookup on each call.
        /// </summary>
        readonly int _atHide = Animator.StringToHash("Hide");
        readonly int _atStraight = Animator.StringToHash("Straight");
        readonly int _atFork = Animator.StringToHash("Fork");
        readonly int _atSideSelected = Animator.StringToHash("SideSelected");

        #endregion

        #region Monobehaviours

        void Start()
        {
            // The banner halves slide in from 600 units above and below over 2 s. After 5 s
            // HideStartText slides them back out, and 1.5 s later the banner is deactivated.
            Invoke("HideStartText", 5);
            MoveFromDirection(_startText.transform.GetChild(0), Vector3.up);
            MoveFromDirection(_startText.transform.GetChild(1), Vector3.down);
        }

        void MoveFromDirection (Transform position, Vector3 direction)
        {
            iTween.MoveFrom (position.gameObject, position.position + (direction * 600), 2);
        }

        void HideStartText()
        {
            MoveToDirection(_startText.transform.GetChild(0), Vector3.up);
            MoveToDirection(_startText.transform.GetChild(1), Vector3.down);
            Invoke("HideText", 1.5f);
        }

        void MoveToDirection(Transform position, Vector3 direction)
        {
            iTween.MoveTo(position.gameObject, position.position + (direction * 600), 2);
        }

        void HideText()
        {
            _startText.SetActive(false);
        }

        protected void OnEnable()
        {
            // The Animator is cached on the first enable. HideUI and the Show methods use it, so
            // the object must have been enabled before they are called.
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }

            _topForkPanel.OnLeftClicked += LeftPressed;
            _topForkPanel.OnRightClicked += RightPressed;
            _bottomForkPanel.OnLeftClicked += LeftPressed;
            _bottomForkPanel.OnRightClicked += RightPressed;
        }

        protected void OnDisable()
        {
            _topForkPanel.OnLeftClicked -= LeftPressed;
            _topForkPanel.OnRightClicked -= RightPressed;
            _bottomForkPanel.OnLeftClicked -= LeftPressed;
            _bottomForkPanel.OnRightClicked -= RightPressed;
        }

        #endregion

        public void HideUI()
        {
            _topForkPanel.Disable();
            _bottomForkPanel.Disable();
            _topStraightPanel.Disable();
            _bottomStraightPanel.Disable();
            _stopButton.enabled = false;
            _anim.SetTrigger(_atHide);
        }

        public void ContinueFork()
        {
            _topForkPanel.Disable();
            _bottomForkPanel.Disable();
            _topStraightPanel.Disable();
            _bottomStraightPanel.Disable();
            _anim.SetTrigger(_atSideSelected);
        }

        public void ShowStraight()
        {
            // This clears a Hide trigger that may still be pending, so it is not consumed after
            // the Straight trigger.
            _anim.ResetTrigger(_atHide);
            // This re-applies the last story data stored by SetStraightData, and the card counter
            // resets to zero for each new showing.
            SetStraightData(_currentStoryData);
            _topStraightPanel.Enable();
            _bottomStraightPanel.Enable();
            addedCards = 0;
            UpdateAddedScore();
            _stopButton.enabled = true;
            _anim.SetTrigger(_atStraight);

            AudioManager.Instance.PlayAudioFromResource(AudioFiles.POPUP);
        }

        public void ShowFork()
        {
            _anim.ResetTrigger(_atHide);
            SetForkData(_currentForkData);
            _topForkPanel.Enable();
            _bottomForkPanel.Enable();
            _stopButton.enabled = true;
            _anim.SetTrigger(_atFork);

            AudioManager.Instance.PlayAudioFromResource(AudioFiles.POPUP);
        }

        public void SetStraightData(StoryData data)
        {
            _currentStoryData = data;
            _topStraightPanel.SetData(data);
            _bottomStraightPanel.SetData(data);
        }

        public void SetForkData(ForkDirections data)
        {
            _currentForkData = data;
            _topForkPanel.SetData(data);
            _bottomForkPanel.SetData(data);
        }

        #region Events from this panel

        public void ContinuePressed()
        {
            HideUI();

            AudioManager.Instance.PlayAudioFromResource(AudioFiles.BTN_NEXTPLAYER_ENDGAME);

            // Left takes priority if both flags were set, and only the flag that fires is cleared.
            if (_goLeft)
            {
                _goLeft = false;
                OnGoLeft?.Invoke(_currentForkData.LeftProfessionKey);
            }
            else if (_goRight)
            {
                _goRight = false;
                OnGoRight?.Invoke(_currentForkData.RightProfessionKey);
            }
            else
            {
                OnContinue?.Invoke();
            }
        }

        public void LeftPressed()
        {
            // This makes the panels non-interactable and plays the SideSelected animation; the
            // direction is acted on only when ContinuePressed runs.
            ContinueFork();
            _goLeft = true;
        }

        public void RightPressed()
        {
            ContinueFork();
            _goRight = true;
        }

        public void AddScorePressed()
        {
            // The cap is four cards, so a fifth press is ignored. Each accepted press adds
            // GainedPoints; for example, 10 points per card gives at most 40 per showing.
            if(addedCards >= 4)
            {
                return;
            }

            addedCards++;
            UpdateAddedScore();
            OnAddScore?.Invoke(_currentStoryData.GainedPoints);
        }

        public void RemoveScorePressed()
        {
            // The count cannot go below zero, so the points taken back never exceed those added
            // since the panel last opened.
            if(addedCards <= 0)
            {
                return;
            }

            addedCards--;
            UpdateAddedScore();
            OnAddScore?.Invoke(-_currentStoryData.GainedPoints);
        }

        public void UpdateAddedScore()
        {
            _topStraightPanel.AddedCards.SetText(addedCards.ToString());
            _bottomStraightPanel.AddedCards.SetText(addedCards.ToString());
        }
        #endregion

    }

}
