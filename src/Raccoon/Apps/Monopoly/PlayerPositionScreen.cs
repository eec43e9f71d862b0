/*
 * Seat setup screen. Start initializes the shared state and clears any players left from before.
 * UpdatePlayerSetup shows the tablet prompt while fewer than two players are seated, and otherwise
 * shows the Go button. LoadDeckSelect then leads to the who-goes-first scene.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerPositionScreen : MonoBehaviour
    {
        private const int MaxPlayers = 3;
        [SerializeField]
        private PlayerSelectToken[] _playerTokens;

        [SerializeField]
        private GameObject _objTablet;
        [SerializeField]
        private GameObject _objGo;

        public static PlayerPositionScreen Instance;

        private void Awake()
        {
            // A static handle to the latest instance, so other objects can call UpdatePlayerSetup.
            Instance = this;
        }

        // Use this for initialization
        private void Start()
        {
            AppManager.Singleton.Init();
            AppManager.Singleton.ResetPlayers();
        }

        public void UpdatePlayerSetup()
        {
            _objTablet.SetActive(AppManager.Singleton.Players.Count < 2);
            // The punch plays only when Go is hidden and about to appear, not on every update
            // while it is already shown.
            if(!_objGo.activeSelf && !_objTablet.activeSelf)
            {
                iTween.PunchScale(_objGo, Vector3.one * 0.15f, 1.25f);
            }
            _objGo.SetActive(! _objTablet.activeSelf);
        }

        public void LoadDeckSelect()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("monopoly_playerStartSelection");
        }
    }
}
