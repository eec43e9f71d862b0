/*
 * UI Image version of the player preview: it shows the player's color and token sprite and hides
 * both images when no player is set. Like the sprite version, the Player setter only toggles
 * visibility; Start applies color and sprite once.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerPreviewUI : MonoBehaviour
    {
        [SerializeField]
        private Image _colored;

        [SerializeField]
        private Image _token;

        private Player _player;

        [SerializeField]
        TokenSprites _tokenSprites;

        // Use this for initialization
        private void Start()
        {
            SetColor();
            SetToken();
        }

        public Player Player { 
            get
            {
                return _player;
            }

            set
            {
                _player = value;
                if(_player != null)
                {
                    _colored.gameObject.SetActive(true);
                    _token.gameObject.SetActive(true);
                }else
                {
                    _token.gameObject.SetActive(false);
                    _colored.gameObject.SetActive(false);
                }
            }
        }

        public void SetColor()
        {
            if (_player != null)
            {
                // The color is copied in full, including the player's own alpha; this class has no
                // disabled state.
                _colored.color = _player.Color;
            }
        }

        public void SetToken()
        {
            if (_player != null)
            {
                _token.sprite =  _tokenSprites.GetSprite(_player.Token.Type);
            }
        }
    }
}
