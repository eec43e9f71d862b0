namespace JalvaNor.Raccoon.Apps.Instructions
{
    using UnityEngine;

    /// <summary>
    /// Optional script attached to an empty game object, that checks if the player has already viewed the instructions.
    /// </summary>
    public class AppPlaySpawner : MonoBehaviour
    {
        /// <summary> Reference to the object containing the AppPlay script</summary>
        [SerializeField] 
        private string AppPlayName;

        /// <summary> The prefab which needs to be spawned, used as reference here</summary>
        [SerializeField] 
        private AppPlayPanel AppPlay;
        
        /// <summary> Forcefully shows the wizard, even if it should not be shown</summary>
        [SerializeField] 
        private bool alwaysShowWizard;

        /// <summary> The container to parent the spawned wizard on. </summary>
        [SerializeField] private Transform _wizardContainer;
        
        /// <summary>
        /// One PlayerPrefs flag per AppPlayName, so each wizard is tracked on its own, e.g.
        /// "hasShownWizard_Uno".
        /// </summary>
        private const string hasShownWizardKey = "hasShownWizard_{0}";

        private void Start()
        {
            alwaysShowWizard = false;
            
            // if the player has not seen the wizard, spawn it
            if (PlayerPrefs.GetInt(string.Format(hasShownWizardKey, AppPlayName), 0) <= 0 || alwaysShowWizard)
            {
                // The flag is stored before spawning, so the wizard counts as seen even if the app
                // closes while it is open.
                PlayerPrefs.SetInt(string.Format(hasShownWizardKey, AppPlayName), 1);
                SpawnAppPlay();
                // Needs an Image on the spawner object. It is only switched on when the wizard is
                // actually shown.
                GetComponent<UnityEngine.UI.Image>().enabled = true;
            }
            // otherwise remove itself
            else
            {
                // Already seen, so the spawner removes itself along with its blocking image.
                Destroy(this.gameObject);
            }
        }
        
        /// <summary>
        /// Instantiates the wizard prefab and sets its position/scale corrrectly.
        /// </summary>
        private void SpawnAppPlay()
        {
            AppPlayPanel newAppPlay = Instantiate(AppPlay);
            // Passing false keeps the prefab's local layout instead of its world position.
            newAppPlay.transform.SetParent(_wizardContainer, false);
            newAppPlay.transform.localPosition = Vector3.zero;
        }
    }
}
