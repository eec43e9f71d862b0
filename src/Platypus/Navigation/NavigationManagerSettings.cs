/*
 * Holds a list of enabled scene paths and a compile-check flag in a ScriptableObject that is
 * reached only through static members. On first use the private Instance loads the asset named by
 * settingsAssetName from a Resources folder. If no such asset is found, it falls back to a fresh
 * instance created in memory. The add, remove and clear methods each call DirtyEditor after they
 * change the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalvaNor.Platypus.Navigation
{
    public class NavigationManagerSettings : ScriptableObject
    {
        const string settingsAssetName = "NavigationManagerSettings";
        const string settingsPath = "RalraViaCommons/Navigation/Resources";
        const string settingsAssetExtension = ".asset";
        
        private static NavigationManagerSettings instance;

        [UnityEngine.SerializeField, UnityEngine.HideInInspector]
        private List<string> enabledScenes = new List<string>();
        
        [UnityEngine.SerializeField, UnityEngine.HideInInspector]
        private bool compileCheck = true;
        
        private static NavigationManagerSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<NavigationManagerSettings>(settingsAssetName);
                    
                    if (instance == null)
                        instance = ScriptableObject.CreateInstance<NavigationManagerSettings>();
                    
                    instance.Initialize();
                }
                
                return instance;
            }
        }

        private void Initialize()
        {
            
        }
                                                                        
        public static void AddScene(string scenePath)
        {
            // AddScene never adds a path twice, and DirtyEditor runs only when the list actually
            // changes.
            if (!Instance.enabledScenes.Contains(scenePath))
            {
                Instance.enabledScenes.Add(scenePath);
                DirtyEditor();
            }
        }
        
        public static void RemoveScene(string scenePath)
        {
            if (Instance.enabledScenes.Contains(scenePath))
            {
                Instance.enabledScenes.Remove(scenePath);
                DirtyEditor();
            }
        }
        
        public static void ClearScenes()
        {
            Instance.enabledScenes.Clear();
            DirtyEditor();
        }
        
        /// <summary>
        /// This returns the live list rather than a copy, so callers that modify it skip both the
        /// duplicate check and DirtyEditor.
        /// </summary>
        public static List<string> EnabledScenes
        {
            get { return Instance.enabledScenes; }
        }
        
        public static bool CompileCheck
        {
            get { return Instance.compileCheck; }
            // The setter changes only the loaded or in-memory instance and does not call
            // DirtyEditor.
            set { Instance.compileCheck = value; }
        }
    
        private static void DirtyEditor()
        {

        }
    }
}
