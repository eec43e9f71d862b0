/*
 * Provides one lazily created UploadManager that tracks live uploads, so a repeated request for
 * the same kind of upload to the same URL reuses the running object. It also lazily creates a
 * single hidden GameObject, kept across scene loads, whose UploadManagerCoroutine component hosts
 * the upload coroutines. DEBUG is a shared switch that the upload classes read before logging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class UploadManager
    {
        private static UploadManager _instance;
        private static bool _initialized = false;

        private static bool _debug = false;

        private List<IUploadObject> _currentUploads = new List<IUploadObject>();

        private static UploadManagerCoroutine _coroutineInstance;

        private UploadManager()
        {

        }

        public static UploadManager Instance
        {
            get
            {
                if( _instance == null )
                {
                    _instance = new UploadManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Creates Unity objects, so the first access must come from Unity's main thread.
        /// </summary>
        public static UploadManagerCoroutine CoroutineInstance
        {
            get
            {
                if( _coroutineInstance == null )
                {
                    GameObject gameObject = new GameObject( "__UploadManager_CoroutineInstance__" );
                    _coroutineInstance = gameObject.AddComponent<UploadManagerCoroutine>();

                    GameObject.DontDestroyOnLoad( _coroutineInstance.gameObject );
                }

                return _coroutineInstance;
            }
        }

        /// <summary>
        /// Only sets the flag; the method returns true on every call.
        /// </summary>
        public bool Initialize()
        {
            if( _initialized == false )
            {
                _initialized = true;
            }

            return _initialized;
        }

        public static bool Exists
        {
            get
            {
                return _instance != null;
            }
        }

        /// <summary>
        /// Also requires Instance to have been read at least once, since Exists checks the lazily
        /// created instance.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return Exists && _initialized;
            }
        }

        public static bool DEBUG
        {
            get
            {
                return _debug;
            }

            set
            {
                _debug = value;
            }
        }

        public IUploadObject GetUploadObject( IUploadObject uploadObject )
        {
            if( DEBUG == true )
            {
                Debug.Log( "UploadManager::GetUploadObject" + 
                           "\n\n" + 
                           "Url : " + uploadObject.Url );
            }

            // Finished or cancelled uploads are dropped first, as DownloadManager drops ended
            // downloads, so a later upload to the same Url runs. Matches on runtime type and Url
            // together; an object not yet tracked is added and returned itself.
            _currentUploads.RemoveAll( v => v.UploadComplete || v.UploadCancelled );

            IUploadObject existingUploadObject = _currentUploads.Find( v => v.GetType() == uploadObject.GetType() && v.Url == uploadObject.Url );

            if( existingUploadObject == null )
            {
                _currentUploads.Add( uploadObject );
                existingUploadObject = uploadObject;
            }

            return existingUploadObject;
        }
    }
}
