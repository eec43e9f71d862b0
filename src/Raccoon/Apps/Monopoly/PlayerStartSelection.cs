/*
 * Who-goes-first screen. Start takes the shared player list and starts loading the game scene in
 * the background. It then flashes random players, each step scheduled again with a slightly longer
 * delay until _toggleTime seconds pass. The player picked on the last step stays as AppManager's
 * current player; then the winner sound plays and the sunbeams show. LoadGameScene waits for the
 * sunbeams and then _delayShowSel more seconds before letting the game scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerStartSelection : MonoBehaviour {

        /// <summary>
        /// Holds the list object at the time of Start; a later add, remove or reset in AppManager
        /// puts a different object in Players.
        /// </summary>
        public List<Player> _players;
        [SerializeField]
        private Image _imgPlayerToken;

        [SerializeField]
        private Image _imgPlayerColor;

        public int _sunbeamsRotationSpeed = 25;
        [SerializeField]
        private GameObject _sunbeams;

        public float _delayToggle = 1f;
        public float _delayToggleIncrease = 0.1f;
        public float _delayShowSel = 4f;
        public float _toggleTime = 5f;
        private AudioSource _selectingSound;

        private bool _showingRandom = true;

        [SerializeField]
        TokenSprites _tokenSprites;
        
        // Use this for initialization
        void Start ()
        {
            AppManager.Singleton.Init();
            // Needs at least two players; with fewer, the pick loop below can never find a
            // different player.
            _players = AppManager.Singleton.Players;

            StartCoroutine(LoadGameScene());
            SelectRandomPlayer();

            Invoke("StopRandomPlayer", _toggleTime);
        }
        private void Update()
        {
            _sunbeams.transform.Rotate(Vector3.back, _sunbeamsRotationSpeed * Time.deltaTime);
        }

        void StopRandomPlayer()
        {
            _showingRandom = false;
        }

        private void SelectRandomPlayer()
        {
            int target = 0;

            do
            {
                // Draws again until the pick differs from the current player, so consecutive
                // flashes always change.
                target = Random.Range(0, _players.Count);
            } while (AppManager.Singleton.CurrentPlayer == _players[target]);

            AppManager.Singleton.CurrentPlayer = _players[target];
            
            _imgPlayerToken.sprite = _tokenSprites.GetSprite(_players[target].Token.Type);
            _imgPlayerColor.color = PlayerSelectToken.GetPlayerColorFromPosition(_players[target].Position);

            Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.PlayAudioFromResource("Sounds/SETUP - who goes first picker");

            // StopRandomPlayer flips this flag after _toggleTime; the next step becomes the final
            // pick. Example: delays run 1, 1.1, 1.2 and so on seconds.
            if (_showingRandom)
            {
                Invoke("SelectRandomPlayer", _delayToggle);
                _delayToggle += _delayToggleIncrease;
            } else
            {
                Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.StopAudio();
                Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.PlayAudioFromResource("Sounds/SETUP - who goes first winner");
                _sunbeams.gameObject.SetActive(true);
            }
        }


        IEnumerator LoadGameScene()
        {
            var startTime = Time.timeSinceLevelLoad;

            // Replaces this screen's history entry with the game screen, so going back from the
            // game skips the picker.
            NavigationManager.Instance.History.RemoveAt(NavigationManager.Instance.History.Count - 1);
            NavigationManager.Instance.History.Add("monopoly_gameScreen");

            var loadOperation = SceneManager.LoadSceneAsync("monopoly_gameScreen");
            // The scene loads but is held back from activating until the winner has been shown.
            loadOperation.allowSceneActivation = false;

            // The sunbeams are turned on only in the final pick step, which ends the wait.
            while (!_sunbeams.activeSelf)
            {
                yield return null;
            }

            yield return new WaitForSeconds(_delayShowSel);

            loadOperation.allowSceneActivation = true;

        }

        void StartGame()
        {

            // Loads the game scene through navigation, apart from the background load in
            // LoadGameScene.
            NavigationManager.Instance.LoadScene("monopoly_gameScreen");
        }
        private void SelectInfo()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            NavigationManager.Instance.LoadScene("monopoly_instructions");
        }
    }
}
