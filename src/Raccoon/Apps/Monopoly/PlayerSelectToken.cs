/*
 * One seat on the setup screen. The seat's sibling index becomes the player Position and picks its
 * color. A click moves the shared TokenSelector onto this seat and points it at this object.
 * SetToken then adds, updates or removes the seat's Player in AppManager, depending on whether the
 * token is Empty and whether a player already exists. SetEnabled greys the seat out and blocks
 * opening the selector.
 */
using System;
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    /// <summary>
    /// Connects one single token selection option to a player.
    /// Opens the TokenSelector-UI on Click.
    /// The Options are defined by the Enumeration TokenType.
    /// </summary>
    public class PlayerSelectToken : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The enum order maps seat positions 0, 1 and 2 to their colors.
        /// </summary>
        private enum PlayerColor
        {
            DarkBlue,
            Green,
            Red
        }

        private GameObject _tokenSelectorAnchor;
        /// <summary>
        /// Static and shared; each seat's Start assigns TokenSelector.Instance to it again.
        /// </summary>
        private static TokenSelector _tokenSelector;

        /// <summary>
        /// Set from the sibling index, so the order in the hierarchy decides position, color and
        /// player sort order.
        /// </summary>
        private int _playerPosition;

        [SerializeField]
        private SpriteRenderer _playerColorImage;
        private Sprite _initEmptySprite;

        [SerializeField]
        private SpriteRenderer _tokenImage;

        private Player _player;

        private MaskableGraphic[] _graphics;
        private bool _enabled = true;


        [SerializeField]
        TokenSprites _tokenSprites;

        public static Color GetPlayerColorFromPosition(int position)
        {
            switch ((PlayerColor)position)
            {
                case PlayerColor.DarkBlue:
                    return new Color(0, 0.43f, 0.72f);
                case PlayerColor.Green:
                    return new Color(0, 0.64f, 0.32f);
                case PlayerColor.Red:
                    return new Color(0.92f, 0, 0.1f);
                default:
                    // Any position above 2 throws, so only the first three siblings have a color.
                    throw new ArgumentOutOfRangeException("position", position, null);
            }
        }

        private Token _token = new Token();
        public Token Token {
            get
            {
                return _token;
            }
            private set
            {
                _token = value;
            }
        }



        /// <summary>
        /// Only UI graphics (MaskableGraphic) among the children are dimmed to 0.5 alpha; the two
        /// SpriteRenderer fields are not.
        /// </summary>
        public void SetEnabled(bool state)
        {
            _enabled = state;

            for (int i = 0; i < _graphics.Length; i++)
            {
                var c = _graphics[i].color;
                c.a = (!state) ? 0.5f : 1f;
                _graphics[i].color = c;
            }
        }

        private void Awake()
        {
            _graphics = GetComponentsInChildren<MaskableGraphic>();
        }

        // Use this for initialization
        private void Start()
        {
            _playerPosition = gameObject.transform.GetSiblingIndex();
            // Keeps the placeholder sprite so the seat can return to it when its player is
            // removed.
            _initEmptySprite = _playerColorImage.sprite;
            _tokenImage.gameObject.SetActive(false);

            _tokenSelector = TokenSelector.Instance;

            _tokenSelectorAnchor = _tokenSelector.gameObject;
        }

        public void OpenTokenSelector()
        {
            if (!_enabled) return;
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);


            // The selector is placed at this seat's position and rotation before it is told which
            // seat it serves.
            _tokenSelectorAnchor.gameObject.SetActive(true);
            _tokenSelectorAnchor.transform.position = gameObject.transform.position;
            _tokenSelectorAnchor.transform.rotation = gameObject.transform.rotation;
            _tokenSelector.PlayerSelectToken = this;
            _tokenSelector.OnOpen();
        
            // Moves the seat one unit along local -z while the selector is open.
            // CloseTokenSelector reverses it, so opens and closes must pair up or the offset
            // builds up.
            gameObject.transform.localPosition += new Vector3(0, 0, -1);
        }



        public void CloseTokenSelector()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            _tokenSelectorAnchor.gameObject.SetActive(false);
            _tokenSelector.PlayerSelectToken = null;
            gameObject.transform.localPosition -= new Vector3(0, 0, -1);
        }


        /// <summary>
        /// Sets the token of the Player Input UI.
        /// Creates a new Player Object and adds it to the Singleton if there was no Player.
        /// </summary>
        /// <param name="token"></param>
        public void SetToken(Token token)
        {
            // Set even for Empty, whose sprite shows while the token image is hidden by the Player
            // setter.
            _tokenImage.sprite = _tokenSprites.GetSprite(token.Type);

            // No Token / No Player
            if (token.Type == Token.TokenType.Empty)
            {
                if (_player != null)
                    AppManager.Singleton.RemovePlayer(_player);
                this.Player = null;
            }
            // New Token on empty spot
            else if (_player == null)
            {
                // The new player gets an empty name and this seat's position and color; AddPlayer
                // keeps the list sorted.
                this.Player = new Player(string.Empty, _playerPosition, token, GetPlayerColorFromPosition(_playerPosition));
                AppManager.Singleton.AddPlayer(this.Player);
            }
            // Change token
            else
            {
                // The same Player object stays in the shared list with its token swapped, so the
                // list order is unchanged.
                _player.Token = token;

            }
            this.Token = token;

            iTween.PunchScale(_tokenImage.gameObject, Vector3.one * 0.25f,0.5f);
        }

        public Player Player
        {
            get { return _player; }
            set
            {
                if (value == null)
                {
                    // With no player, the placeholder sprite comes back untinted.
                    _playerColorImage.sprite = _initEmptySprite;
                    _playerColorImage.color = Color.white;
                }
                else
                {
                    // With a player, the Blank token sprite is tinted with the seat color as a
                    // background behind the token.
                    _playerColorImage.sprite = _tokenSprites.GetSprite(Token.TokenType.Blank);
                    _playerColorImage.color = GetPlayerColorFromPosition(_playerPosition);
                }
                _tokenImage.gameObject.SetActive(value != null);
                _player = value;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OpenTokenSelector();
        }
    }
}
