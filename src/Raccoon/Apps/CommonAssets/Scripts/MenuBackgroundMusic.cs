/*
 * On start, plays the chosen game's menu music at volume 0.6, unless background music is already
 * playing.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.CommonAssets.Scripts
{
    public class MenuBackgroundMusic : MonoBehaviour
    {
        [Header("Play music from:")]
        [SerializeField]
        private PelriroGames _game;
        
        private void Start()
        {
            PelriroNavigation.PlayMenuBackgroundMusic(_game);
        }
    }
}
