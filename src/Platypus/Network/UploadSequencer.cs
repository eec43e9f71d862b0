/*
 * Runs queued uploads one at a time on the UploadManager coroutine host. Add only enqueues. Begin
 * starts a coroutine that dequeues each object, swaps it for any matching tracked upload, starts
 * its Upload unless it already has a coroutine, and waits frame by frame until it reports
 * complete. End stops that coroutine and cancels the current upload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class UploadSequencer
    {
        private Queue<IUploadObject> _uploadQueue = new Queue<IUploadObject>();
        private IUploadObject _currentUploadObject = null;

        private Coroutine _sequencerCoroutine;

        public UploadSequencer()
        {
            
        }

        public IUploadObject Add( IUploadObject uploadObject )
        {
            _uploadQueue.Enqueue( uploadObject );

            return uploadObject;
        }

        public void Begin()
        {
            _sequencerCoroutine = UploadManager.CoroutineInstance.StartCoroutine( BeginCoroutine() );
        }

        private IEnumerator BeginCoroutine()
        {
            while( _uploadQueue.Count > 0 )
            {
                // The object returned may be an earlier one already running, which is why its
                // coroutine is checked before starting another.
                _currentUploadObject = UploadManager.Instance.GetUploadObject( _uploadQueue.Dequeue() );

                if( _currentUploadObject.UploadCoroutine == null )
                {
                    _currentUploadObject.UploadCoroutine = UploadManager.CoroutineInstance.StartCoroutine( _currentUploadObject.Upload() );
                }

                while( _currentUploadObject.UploadComplete == false )
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Objects still queued are not cleared, so a later Begin continues with them.
        /// </summary>
        public void End()
        {
            if( _sequencerCoroutine != null )
            {
                UploadManager.CoroutineInstance.StopCoroutine( _sequencerCoroutine );
                _sequencerCoroutine = null;

                if( _currentUploadObject != null )
                {
                    _currentUploadObject.Cancel();
                }
            }
        }
    }
}
