/*
 * Loads a file from Unity's streaming assets folder, treating Url as a path inside it. The base
 * download step runs first, then a WWW request. While the request runs, progress is reported every
 * frame and DownloadCancelled is watched. Afterwards at most one of the cancelled, complete or
 * error callbacks fires, and _downloadComplete is set on all three paths.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class StreamingAssetsDownloadObject : BaseDownloadObject
    {
        public StreamingAssetsDownloadObject( string url, FileType fileType ) : base( url, fileType )
        {
            
        }

        public override IEnumerator Download()
        {
            // The base Download runs to its end on the download coroutine host before this request
            // starts.
            yield return DownloadManager.CoroutineInstance.StartCoroutine( base.Download() );

            if( DownloadManager.DEBUG )
            {
                Debug.Log( "StreamingAssetsDownloadObject::Download -> Downloading '" + Url + "' from streaming assets." );
            }

            // Some builds (Android, WebGL) already give the streaming assets as a URL.
            string path = StreamingAssetsPath.Contains( "://" ) ? StreamingAssetsPath : "file://" + StreamingAssetsPath;

            using( WWW www = new WWW( path ) )
            {
                if( onDownloadStarted != null )
                {
                    onDownloadStarted( this );
                }

                while( www.isDone == false && DownloadCancelled == false )
                {
                    if( onDownloadProgressUpdate != null )
                    {
                        onDownloadProgressUpdate( this, www.progress );
                    }

                    yield return null;
                }

                if( DownloadCancelled == true )
                {
                    if( onDownloadCancelled != null )
                    {
                        onDownloadCancelled( this );
                    }
                }

                else if( string.IsNullOrEmpty( www.error ) )
                {
                    if( onDownloadProgressUpdate != null )
                    {
                        onDownloadProgressUpdate( this, 1f );
                    }

                    if( onDownloadComplete != null )
                    {
                        // The result wraps the WWW, which is disposed when the using block ends,
                        // so handlers should read its data during this callback.
                        onDownloadComplete( this, new DownloadResultObject( www, FileType ) );
                    }
                }

                else
                {
                    if( onDownloadError != null )
                    {
                        onDownloadError( this, www.error );
                    }
                }
            }

            _downloadComplete = true;
        }

        /// <summary>
        /// If Url is a rooted path, Path.Combine returns Url alone and the streaming assets folder
        /// is ignored.
        /// </summary>
        public string StreamingAssetsPath
        {
            get
            {
                return Path.Combine( Application.streamingAssetsPath, Url );
            }
        }
    }
}
