/*
 * Takes a screenshot when the component starts, and builds a path to a file of the same name under
 * persistent data.
 */
namespace VoxelBusters.NativePlugins.Demo
{
    using UnityEngine;
    using System.IO;

    public class Utility : MonoBehaviour
    {
        #region Unity Methods

        private void Start()
        {
            // Unity writes the capture at the end of the frame, so the file is not there yet.
            ScreenCapture.CaptureScreenshot("Screenshot.png");
        }

        #endregion

        #region Static Methods

        public static string GetScreenshotPath()
        {
            return Path.Combine(Application.persistentDataPath, "Screenshot.png");
        }

        #endregion
    }
}
