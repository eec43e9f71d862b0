/*
 * Initializes the shared state when the main scene starts and clears GamePlayManager's
 * card-showing flag.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class MainSceneMonopoly : MonoBehaviour
    {
        // Use this for initialization
        private void Start()
        {
            var manager = AppManager.Singleton;
            manager.Init();
            manager.LoadDecks();

            GamePlayManager.CardShowing = false;
        }
    }
}
