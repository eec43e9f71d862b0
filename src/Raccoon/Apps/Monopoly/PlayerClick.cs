/*
 * Forwards pointer clicks on a player preview to GamePlayManager.PlayerClick, but ignores them
 * while the PlayerPreview on the same object is disabled.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerClick : MonoBehaviour,IPointerClickHandler
    {

        private PlayerPreview _pp;
        public GamePlayManager _manager;


        // Use this for initialization
        private void Start()
        {
            // Needs a PlayerPreview on the same GameObject; otherwise _pp is null and the first
            // click throws.
            _pp = GetComponent<PlayerPreview>();
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            if (_pp.Disabled)
            {
                return;
            }

            _manager.PlayerClick();
        }
    }
}
