/*
 * Sprite-based preview of one player: a colored seat graphic plus a token sprite, with a disabled
 * look. Awake caches the visible child sprites, the text and the starting scale. Toggling Disabled
 * tweens the scale to 90% or back and dims everything to 0.35 alpha through SetColor. Setting
 * Player only shows or hides the two renderers; the color and sprite change through SetColor and
 * SetToken, which Start calls once.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerPreview : MonoBehaviour
    {
        [SerializeField]
        SpriteRenderer _colored;
        [SerializeField]
        SpriteRenderer _token;

        Player _player;

        bool _disabled;
        SpriteRenderer[] _graphics;
        TMP_Text _text;

        [SerializeField]
        ScaleBeatAtRate _bar;
        [SerializeField]
        UnityEngine.UI.Button _button;
        private Vector3 _startScale;

        [SerializeField]
        TokenSprites _tokenSprites;

        public ScaleBeatAtRate Bar
        {
            get { return _bar; }
        }

        private void Awake()
        {
            var allSprites = transform.GetComponentsInChildren<SpriteRenderer>();
            // Only sprites visible at Awake are kept, so sprites authored as transparent stay
            // hidden when SetColor rewrites alpha.
            _graphics = allSprites.Where(graphic => (graphic.color.a > 0f)).ToArray();
            _text = GetComponentInChildren<TMP_Text>();
            // Tween targets are built from this original scale, so repeated toggles do not shrink
            // the preview step by step.
            _startScale = transform.localScale;

        }

        // Use this for initialization
        private void Start()
        {
            SetColor();
            SetToken();
        }

        public Player Player
        {
            get
            {
                return _player;
            }

            set
            {
                _player = value;
                if (_player != null)
                {
                    _colored.gameObject.SetActive(true);
                    _token.gameObject.SetActive(true);
                }
                else
                {
                    _token.gameObject.SetActive(false);
                    _colored.gameObject.SetActive(false);
                }
            }
        }

        

        public bool Disabled
        {
            get
            {
                return _disabled;
            }

            set
            {
                float f = value ? 0.9f : 1f;
                // Tweens only on an actual change, but the button state and colors are reapplied
                // every time.
                if(_disabled != value)
                {
                    Hashtable hash = iTween.Hash("scale", _startScale * f, "time" , 0.75f, "easeType", iTween.EaseType.easeOutCirc);
                    iTween.ScaleTo(this.gameObject, hash);

                }
                
                _disabled = value;
                if(_button != null)
                    _button.interactable = !_disabled;

                SetColor();
            }
        }


        public void SetColor()
        {
            // Disabled gives alpha 0.35 and enabled gives 1; the same alpha goes to the sprites,
            // the text and the player color.
            float a = _disabled ? 0.35f : 1f;
            for (int i = 0; i < _graphics.Length; i++)
            {
                var c = _graphics[i].color;
                c.a = a;
                _graphics[i].color = c;
            }

            if (_text != null)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, a);
            }


            if (_player != null)
            {
                // Uses the player's color rather than the renderer's current color, so the seat
                // color is restored at the chosen alpha.
                _colored.color = new Color(_player.Color.r, _player.Color.g, _player.Color.b,a);
            }
        }

        public void SetToken()
        {
            if (_player != null)
            {
                // Does nothing until a Player is assigned.
                _token.sprite = _tokenSprites.GetSprite(_player.Token.Type);
            }
        }
    }
}
