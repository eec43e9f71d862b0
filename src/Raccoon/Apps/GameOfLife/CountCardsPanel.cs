/*
 * Builds one CountCardsElement per CountCardData entry at Start and keeps a running card score for
 * whichever player SetNewPlayer last chose. Each element reports signed card values into AddScore,
 * which adds them to that player's CardScore, refreshes the score label and plays a tap sound.
 * Reset zeroes every element and the player's CardScore together so the counters and the total
 * start from the same point. It also tints the elements in the player's colour and scrolls the
 * list back to its start.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using System;
    using System.Collections.Generic;
    using Jalvanor.Thylacine.Commons.Managers;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CountCardsPanel : MonoBehaviour
    {
        [Header("Scene references")]
        [SerializeField]
        private Transform elementsParent;
        [SerializeField]
        private ScrollRect scroll;
        [SerializeField]
        private TextMeshProUGUI playerLabel;
        [SerializeField]
        private TextMeshProUGUI scoreLabel;
        [SerializeField]
        private Image headerImage;

        [Header("Project references")]
        [SerializeField]
        private CountCardsElement cardElement;

        [Header("Data")]
        public CountCardData[] Data;

        private List<CountCardsElement> sceneCountCards = new List<CountCardsElement>();

        private CharacterData currentPlayer;
        
        private CarControl car;
        private CarControl Car
        {
            get
            {
                // Looked up lazily so that SetNewPlayer finds the car even if OnEnable has not
                // stored it yet.
                if (car == null) car = FindObjectOfType<CarControl>();
                return car;
            }
        }

        protected void OnEnable()
        {
            if (car == null)
            {
                car = FindObjectOfType<CarControl>();
            }
        }

        protected void Start()
        {
            Setup();
        }

        public void Setup()
        {
            foreach(var cardData in Data)
            {
                var newElement = Instantiate(cardElement);
                // worldPositionStays is false, so the element takes its local position and scale
                // from the layout parent rather than keeping its prefab world transform.
                newElement.transform.SetParent(elementsParent, false);
                newElement.Setup(cardData.CardImage, cardData.CardValue, AddScore);
                sceneCountCards.Add(newElement);
            }
            Reset();
        }

        public void SetNewPlayer(CharacterData player)
        {
            Car.ShowPlayer(player);
            currentPlayer = player;
            playerLabel.text = player.Name;
            headerImage.color = AppManagerGOL.PlayerColorColor(player.CarColor);

            Reset();
        }

        public void Reset()
        {
            foreach(var element in sceneCountCards)
            {
                element.Reset();
                // During the Reset that runs from Setup at Start, no player is set yet, so the
                // elements keep their prefab colours.
                if (currentPlayer != null)
                {
                    element.SetColor(AppManagerGOL.PlayerColorColor(currentPlayer.CarColor));
                }
            }
            if (currentPlayer != null)
            {
                currentPlayer.CardScore = 0;
                this.scoreLabel.text = currentPlayer.CardScore.ToString();
            }
            else {
                this.scoreLabel.text = "0";
            }

            // ResetScroll is called by name after 0.05 seconds, so the method must keep exactly
            // that name.
            Invoke("ResetScroll", 0.05F);
        }

        private void ResetScroll()
        {
            this.scroll.horizontalNormalizedPosition = 0f;
        }

        /// <summary>
        /// Precondition: SetNewPlayer must have run first, because currentPlayer is read here
        /// without a null check.
        /// </summary>
        private void AddScore(int score)
        {
            currentPlayer.CardScore += score;
            scoreLabel.text = currentPlayer.CardScore.ToString();
            AudioManager.Instance.PlayAudioFromResource("Sounds/button_GOL");
        }

        [Serializable]
        public class CountCardData
        {
            public string ProfessionKey;
            public Sprite CardImage;
            public int CardValue;
        }
    }
}
