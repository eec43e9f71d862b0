/*
 * Awake initialises GWAppManager.Singleton before anything else runs. Start then copies the
 * dataset's .xml and .dat files from streaming assets into a QCAR folder under the persistent data
 * path. It loads scene index 1 only after both files have been written.
 */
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
            GWAppManager.Singleton.Init();
        }

        // Use this for initialization
        void Start()
        {
            // A Java class handle is created and released straight away; nothing else uses it.
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass multipleActivity = new AndroidJavaClass("com.unity3d.player.MultipleActivity");
            multipleActivity.Dispose();

            StartCoroutine(LoadDataSet());
        }

        private IEnumerator LoadDataSet()
        {
            string uriOfDatasetXmlInObb = Application.streamingAssetsPath + "/QCAR/P1303006_Guess_Who_HD_Cards.xml";
            string uriOfDatasetDatInObb = Application.streamingAssetsPath + "/QCAR/P1303006_Guess_Who_HD_Cards.dat";
            // The files are read with WWW because streaming assets on Android sit inside the
            // package, where System.IO cannot read them. Both requests start here, so they load in
            // parallel.
            WWW xmlDownload = new WWW(uriOfDatasetXmlInObb);
            WWW datDownload = new WWW(uriOfDatasetDatInObb);


            Debug.Log("loading from: " + uriOfDatasetXmlInObb);
            yield return xmlDownload;
            yield return datDownload;
            // The QCAR folder is created if it is missing, since WriteAllBytes does not create
            // directories.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/QCAR"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/QCAR");
            }
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/QCAR/P1303006_Guess_Who_HD_Cards.xml", xmlDownload.bytes);
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/QCAR/P1303006_Guess_Who_HD_Cards.dat", datDownload.bytes);
            xmlDownload.Dispose();
            datDownload.Dispose();
            // The scene change comes only after both files are written, so the next scene finds
            // them on disk.
            Application.LoadLevel(1);
        }
    }
}
