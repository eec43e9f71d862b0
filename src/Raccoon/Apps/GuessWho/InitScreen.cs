using JalvaNor.Platypus.Navigation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class InitScreen : MonoBehaviour
    {
        void Awake()
        {
            // Awake runs before any Start, so AppManager is initialised before the dataset copy
            // begins.
            GWAppManager.Singleton.Init();
        }

        // Use this for initialization
        void Start()
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass multipleActivity = new AndroidJavaClass("com.unity3d.player.MultipleActivity");
            multipleActivity.Dispose();

            StartCoroutine(LoadDataSet());
        }

        private IEnumerator LoadDataSet()
        {
            string uriOfDatasetInObb = Application.streamingAssetsPath + "/QCAR/P1303006_Guess_Who_HD_Cards.xml";
            string uriOfDatasetInObb2 = Application.streamingAssetsPath + "/QCAR/P1303006_Guess_Who_HD_Cards.dat";
            WWW www = new WWW(uriOfDatasetInObb);
            WWW www2 = new WWW(uriOfDatasetInObb2);


            Debug.Log("loading from: " + uriOfDatasetInObb);
            // Both requests are already running, so waiting on each in turn finishes once both are
            // done.
            yield return www;
            yield return www2;
            // The folder must exist before the files are written into it.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/QCAR"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/QCAR");
            }
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/QCAR/P1303006_Guess_Who_HD_Cards.xml", www.bytes);
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/QCAR/P1303006_Guess_Who_HD_Cards.dat", www2.bytes);
            www.Dispose();
            www2.Dispose();
            // Scene index 1 is loaded only after both files are written.
            Application.LoadLevel(1);
        }
    }
}
