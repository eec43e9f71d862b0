/*
 * Builds and runs a download sequence from the download source components on its GameObject. The
 * serialized begin setting picks which Unity lifecycle callback starts the sequence. When it is
 * set to Custom, no callback starts it and only CustomCallSequencer does. Each start creates a
 * fresh sequencer. Download events flow back into the protected virtual hooks, which subclasses
 * override to use the downloaded data.
 */
using UnityEngine;
using System;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    public class BaseSequencerComponent: MonoBehaviour
    {
        public enum BeginEnum
        {
            Custom,
            Awake,
            Start,
            OnEnable
        }

        [SerializeField]
        private BeginEnum _beginEnum;

        void Awake()
        {
            if (_beginEnum == BeginEnum.Awake)
            {
                CreateAndStartSequencer();
            }
        }
        void Start()
        {
            if (_beginEnum == BeginEnum.Start)
            {
                CreateAndStartSequencer();
            }
        }
        /// <summary>
        /// Unity calls this on every enable, so with OnEnable selected each re-enable starts
        /// another sequence.
        /// </summary>
        void OnEnable()
        {
            if (_beginEnum == BeginEnum.OnEnable)
            {
                CreateAndStartSequencer();
            }
        }

        public void CustomCallSequencer()
        {
            CreateAndStartSequencer();
        }

        private void CreateAndStartSequencer()
        {
            DownloadSequencer downloadSequencer = new DownloadSequencer();

            // Components come back in their order on the GameObject, and that order sets the order
            // in which sources join the sequence.
            Component[] components = GetComponents<Component>();
            for (int i = 0; i < components.Length; i++)
            {
                if(components[i] is IDownloadComponent)
                {
                    IDownloadComponent downloadComponent = (IDownloadComponent)components[i]; 
                    // Only enabled BaseDownloadComponent sources are added, and a disabled source
                    // is skipped rather than queued.
                    if((downloadComponent is BaseDownloadComponent) && ((BaseDownloadComponent)downloadComponent).enabled)
                    {
                        downloadSequencer.Add(downloadComponent.GetDownloadObject(FileType.IMAGE), downloadComponent.StopOnSuccess)
                            .Subscribe(OnDownloadStarted, OnProgressUpdate, OnDownloadCancelled, OnDownloadError, OnDownloadComplete);
                    }
                }
            }

            downloadSequencer.Begin();
        }

        protected virtual void OnDownloadStarted(IDownloadObject downloadObject) { }
        protected virtual void OnProgressUpdate(IDownloadObject downloadObject, float progress) { }
        protected virtual void OnDownloadCancelled(IDownloadObject downloadObject) { }
        protected virtual void OnDownloadError(IDownloadObject downloadObject, string error) { }
        protected virtual void OnDownloadComplete(IDownloadObject downloadObject, DownloadResultObject downloadResultObject) { }
    }
}
