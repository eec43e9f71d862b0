using UnityEngine;

namespace JalvaNor.Raccoon.Apps.CommonAssets.Scripts
{
    public class GameBackgroundMusic : MonoBehaviour
    {
        [Header("Play music from:")]
        [SerializeField]
        private PelriroGames _game;
        
        private void Start()
        {
            // Always stops any playing music and starts this game's music. Games that have no game
            // music entry are left silent.
            PelriroNavigation.PlayGameBackgroundMusic(_game);
        }
    }
}
