/*
 * Holds inspector inputs for a web view demo: a URL, an HTML string in a six-line box, two script
 * strings, and URL schemes.
 */
namespace VoxelBusters.NativePlugins.Demo
{
    using UnityEngine;

    public class WebViewDemo : NPDisabledFeatureDemo
    {
        #region Properties

        [SerializeField]
        private string m_url;

        [SerializeField, Multiline(6)]
        private string m_HTMLString;

        [SerializeField]
        private string m_javaScript;

        [SerializeField]
        private string m_evalString;

        /// <summary>
        /// The three default schemes apply unless the inspector overrides them.
        /// </summary>
        [SerializeField]
        private string[] m_schemeList = {"unity", "mailto", "tel"};

        #endregion
    }
}
