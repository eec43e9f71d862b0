/*
 * Keeps a browser-style history of scene names with a cursor, so scenes can be loaded forward,
 * back or by index. The lazily created singleton seeds the history with the active scene, so
 * cursor 0 points at it from the start. LoadScene and LoadSceneAsync drop every entry after the
 * cursor before appending, as a browser discards forward pages. Each load raises OnLevelWillLoad
 * just before calling SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

namespace JalvaNor.Platypus.Navigation
{
	public class NavigationManager
	{
		private static NavigationManager instance = null;
		private static bool initialized = false;
		private static bool debug = false;
		
		private int _sceneIndex = 0;
		private List<string> _sceneHistory = new List<string>();
		
		public Action OnLevelWillLoad;

	    static NavigationManager()
		{
			
		}

		private NavigationManager() {}
		
		public static NavigationManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NavigationManager();
					// Seeding with the active scene makes index 0 valid before any load, which
					// BackButton reads to disable itself on the first scene.
					instance._sceneHistory.Add(SceneManager.GetActiveScene().name);
				}
				
				return instance;
			}
		}

		public bool Initialize()
		{
			if (!initialized)
				initialized = true;
			
			return initialized;
		}
		
		public static bool Exists
		{
			get
			{
				return instance != null;
			}
		}

		public static bool Initialized
		{
			get
			{
				return Exists && initialized;
			}
		}
		
		public static bool DEBUG
		{
			get
			{
				return debug;
			}
			set
			{
				debug = value;
			}
		}
		
		public void LoadScene(string name)
		{
			// Example: history [A,B,C] with the cursor at 0 after going back twice; loading D
			// trims it to [A], appends D, and the cursor becomes 1.
			while(_sceneHistory.Count - 1 > _sceneIndex)
			{
				_sceneHistory.RemoveAt(_sceneHistory.Count - 1);
			}

			_sceneHistory.Add(name);
			_sceneIndex = _sceneHistory.Count - 1;
			
			if (OnLevelWillLoad != null)
				OnLevelWillLoad();
			
			SceneManager.LoadScene(name);
		}

	    public AsyncOperation LoadSceneAsync(string name)
	    {
	        while(_sceneHistory.Count - 1 > _sceneIndex)
	        {
	            _sceneHistory.RemoveAt(_sceneHistory.Count - 1);
	        }

	        _sceneHistory.Add(name);
	        _sceneIndex = _sceneHistory.Count - 1;
			
	        if (OnLevelWillLoad != null)
	            OnLevelWillLoad();
			
	        return SceneManager.LoadSceneAsync(name);
	    }
		
		public string GetPreviousSceneName()
		{
			return _sceneIndex - 1 >= 0 ? _sceneHistory[_sceneIndex - 1] : null;
		}
	
		public string GetNextSceneName()
		{
			return _sceneIndex + 1 < _sceneHistory.Count ? _sceneHistory[_sceneIndex + 1] : null;
		}
		
		public void LoadPrevious()
		{
			LoadSceneAtIndex(_sceneIndex - 1);
		}
		
		public void LoadNext()
		{
			LoadSceneAtIndex(_sceneIndex + 1);
		}
		
		public void LoadSceneAtIndex(int index)
		{
			// An out-of-range index, such as LoadPrevious at cursor 0 asking for -1, logs an error
			// and leaves both cursor and history unchanged.
			if (index >= 0 && index < _sceneHistory.Count)
			{
				_sceneIndex = index;
				
				if (OnLevelWillLoad != null)
					OnLevelWillLoad();
				
				SceneManager.LoadScene(_sceneHistory[_sceneIndex]);
			}
			else
			{
				Debug.LogError("SceneManager - Could not load scene at index '" + index + "', scene count " + _sceneHistory.Count);
			}
		}
	
		public List<string> History
		{
			get { return _sceneHistory; }
		}
		
		public int SceneIndex
		{
			get { return _sceneIndex; }
		}
	}
}
