using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    /// <summary>
    /// The token picker, one per scene. A seat opens it over itself; choosing a token seats,
    /// re-tokens or (Empty) frees that seat's player. Tokens held by other seats are greyed out.
    /// </summary>
    public class TokenSelector : MonoBehaviour
    {
        public static TokenSelector Instance;

        /// <summary>
        /// One button per token, in the order of Token.TokenType (Empty frees the seat).
        /// </summary>
        [SerializeField]
        private Button[] _buttons;

        /// <summary>
        /// The seat being edited while the picker is open.
        /// </summary>
        public PlayerSelectToken PlayerSelectToken { get; set; }

        private void Awake()
        {
            // Set in Awake, so the picker object starts active and the seats hide it when they
            // close it.
            Instance = this;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Marks the tokens other seats hold and holds the other seats still while open.
        /// </summary>
        public void OnOpen()
        {
            var seat = PlayerSelectToken;
            for (var i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].interactable = !AppManager.Singleton.Players.Any(p => p != seat.Player && (int)p.Token.Type == i);
            }

            SetOtherSeatsEnabled(false);
        }

        /// <summary>
        /// Button handler: the argument is the chosen Token.TokenType as int.
        /// </summary>
        public void SelectToken(int type)
        {
            var seat = PlayerSelectToken;
            seat.SetToken(new Token((Token.TokenType)type));
            SetOtherSeatsEnabled(true);
            seat.CloseTokenSelector();
            PlayerPositionScreen.Instance.UpdatePlayerSetup();
        }

        private void SetOtherSeatsEnabled(bool state)
        {
            // The seats are siblings: their sibling index is the seat number.
            foreach (var other in PlayerSelectToken.transform.parent.GetComponentsInChildren<PlayerSelectToken>())
            {
                if (other != PlayerSelectToken)
                    other.SetEnabled(state);
            }
        }
    }
}
