/*
 * A base download object that tracks one URL's state, progress, error and timing. Its constructor
 * subscribes its own private handlers to all five of its events, so raising any event also updates
 * these fields. Download() only waits until DownloadManager's running count drops below its
 * maximum and then takes a slot. The cancel, error and complete handlers give that slot back.
 * SaveFile writes a WWW response to the cache path for the URL according to FileType.
 */
using System;
using UnityEngine;
using System.Collections;

namespace JalvaNor.Platypus.Network
{
	public class BaseDownloadObject : IDownloadObject
	{
		protected DownloadStarted onDownloadStarted;
		protected DownloadProgressUpdate onDownloadProgressUpdate;
		protected DownloadCancelled onDownloadCancelled;
		protected DownloadError onDownloadError;
		protected DownloadComplete onDownloadComplete;
		
		private int _instances = 0;
		private string _url = String.Empty;
		private FileType _fileType = FileType.DEFAULT;
		private DownloadState _state = DownloadState.NOT_STARTED;
		private float _progress = 0f;
		private string _error = String.Empty;
		private Coroutine _downloadCoroutine;
		/// <summary>
		/// Both times keep DateTime's default value until the started handler or a terminal handler
		/// sets them, in UTC.
		/// </summary>
		private DateTime _startTime = new DateTime();
		private DateTime _endTime = new DateTime();
		
		/// <summary>
		/// Only a subclass can set this flag. DownloadSequencer polls it through DownloadComplete
		/// to decide when to move to the next item.
		/// </summary>
		protected bool _downloadComplete = false;
		/// <summary>
		/// Cancel only sets this flag and raises no event.
		/// </summary>
		private bool _downloadCancelled = false;

		public BaseDownloadObject(string url, FileType fileType)
		{
			_url = url;
			_fileType = fileType;
			
			// Adding the internal handlers first places them ahead of outside subscribers in each
			// invocation list, so State and the times are updated before other listeners run.
			OnDownloadStarted += new DownloadStarted(HandleOnDownloadStarted);
			OnDownloadProgressUpdate += new DownloadProgressUpdate(HandleOnDownloadProgressUpdate);
			OnDownloadCancelled += new DownloadCancelled(HandleOnDownloadCancelled);
			OnDownloadError += new DownloadError(HandleOnDownloadError);
			OnDownloadComplete += new DownloadComplete(HandleOnDownloadComplete);
		}
	
		private void HandleOnDownloadStarted(IDownloadObject downloadObject)
		{
			_state = DownloadState.STARTED;
			_startTime = DateTime.UtcNow;
		}
		
		private void HandleOnDownloadProgressUpdate(IDownloadObject downloadObject, float progress)
		{
			_progress = progress;
		}
		
		private void HandleOnDownloadCancelled(IDownloadObject downloadObject)
		{
			_state = DownloadState.CANCELLED;
			_endTime = DateTime.UtcNow;
			// The cancelled, error and complete handlers each give back the slot Download took, so
			// a download should raise exactly one of these three events to keep the count
			// balanced.
			DownloadManager.CurrentDownloadCount--;
		}
		
		private void HandleOnDownloadError(IDownloadObject downloadObject, string error)
		{
			_state = DownloadState.ERROR;
			_error = error;
			_endTime = DateTime.UtcNow;
			DownloadManager.CurrentDownloadCount--;
		}
		
		private void HandleOnDownloadComplete(IDownloadObject downloadObject, DownloadResultObject downloadResultObject)
		{
			_state = DownloadState.COMPLETED;
			_endTime = DateTime.UtcNow;
			DownloadManager.CurrentDownloadCount--;
		}
		
		public string Url { get { return _url; } }
		public FileType FileType { get { return _fileType; } }
		public DownloadState State { get { return _state; } }
		public float Progress { get { return _progress; } }
		public string Error { get { return _error; } }
		
		public Coroutine DownloadCoroutine { get { return _downloadCoroutine; } set { _downloadCoroutine = value; } }
		public DateTime StartTime { get { return _startTime; } }
		public DateTime EndTime { get { return _endTime; } }

		public bool DownloadComplete { get { return _downloadComplete; } }
		public bool DownloadCancelled { get { return _downloadCancelled; } }
		
		/// <summary>
		/// These getters expose the combined delegates, internal handlers included, so that holders
		/// can invoke them; each one is non-null after construction.
		/// </summary>
		public DownloadStarted DownloadStartedEvent { get { return this.onDownloadStarted; } }
		public DownloadProgressUpdate DownloadProgressUpdateEvent { get { return this.onDownloadProgressUpdate; } }
		public DownloadCancelled DownloadCancelledEvent { get { return this.onDownloadCancelled; } }
		public DownloadError DownloadErrorEvent { get { return this.onDownloadError; } }
		public DownloadComplete DownloadCompleteEvent { get { return this.onDownloadComplete; } }

		public event DownloadStarted OnDownloadStarted
		{
			add { this.onDownloadStarted += value; }
			remove{ this.onDownloadStarted -= value;}
		}
		
		public event DownloadProgressUpdate OnDownloadProgressUpdate
		{
			add { this.onDownloadProgressUpdate += value; }
			remove{ this.onDownloadProgressUpdate -= value;}
		}
		
		public event DownloadCancelled OnDownloadCancelled
		{
			add { this.onDownloadCancelled += value; }
			remove{ this.onDownloadCancelled -= value;}
		}
		
		public event DownloadError OnDownloadError
		{
			add { this.onDownloadError += value; }
			remove{ this.onDownloadError -= value;}
		}
		
		public event DownloadComplete OnDownloadComplete
		{
			add { this.onDownloadComplete += value; }
			remove{ this.onDownloadComplete -= value;}
		}
		
		public virtual IEnumerator Download()
		{
            // Polls once per frame while the shared count is at or above MaxDownloadCount; with a
            // maximum of 4 and 4 running, it yields until a handler decrements. The check and the
            // increment run in the same frame with no yield between them, so two waiting
            // coroutines on Unity's main thread cannot both take the last slot.
            while (DownloadManager.CurrentDownloadCount >= DownloadManager.MaxDownloadCount)
            {
                yield return null;
            }

			DownloadManager.CurrentDownloadCount++;
		}
		
		public virtual void Cancel()
		{
			_downloadCancelled = true;
		}
		
		public virtual bool SaveFile(WWW www)
		{
			try
			{
				switch (this.FileType)
				{
				    case FileType.ASSETBUNDLE:
				    case FileType.IMAGE:
				    case FileType.VIDEO:
				    case FileType.AUDIO:
				        // FileMode.Create overwrites any existing cache file for this URL, and
				        // binary types write the raw response bytes.
				        using (System.IO.FileStream fileStream = System.IO.File.Open(DownloadManager.GetCachePath(this.Url), System.IO.FileMode.Create))
				        using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(fileStream))
				        {
				            binaryWriter.Write(www.bytes);
				        }
				        break;
				    case FileType.TEXTASSET:
				        using (System.IO.FileStream fileStream = System.IO.File.Open(DownloadManager.GetCachePath(this.Url), System.IO.FileMode.Create))
				        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream))
				        {
				            // Text goes through StreamWriter's default UTF-8 encoding instead of
				            // the raw bytes.
				            streamWriter.Write(www.text);
				        }
				        break;
				    // DEFAULT and any other value throw here, and the catch turns that into a
				    // logged exception and a false result.
				    default:
				        throw new Exception("Trying to save unknown file type.");
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			
			return true;
		}
		
		public void Subscribe(DownloadStarted downloadStarted, DownloadProgressUpdate progressUpdate, DownloadCancelled downloadCancelled, DownloadError downloadError, DownloadComplete downloadComplete)
		{
			this.onDownloadStarted += downloadStarted;
			this.onDownloadProgressUpdate += progressUpdate;
			this.onDownloadCancelled += downloadCancelled;
			this.onDownloadError += downloadError;
			this.onDownloadComplete += downloadComplete;
			
			// Callers may pass null for handlers they do not need, because combining or removing
			// null leaves a delegate unchanged.
			CreateInstance();
		}
		
		public void Unsubscribe(DownloadStarted downloadStarted, DownloadProgressUpdate progressUpdate, DownloadCancelled downloadCancelled, DownloadError downloadError, DownloadComplete downloadComplete)
		{
			this.onDownloadStarted -= downloadStarted;
			this.onDownloadProgressUpdate -= progressUpdate;
			this.onDownloadCancelled -= downloadCancelled;
			this.onDownloadError -= downloadError;
			this.onDownloadComplete -= downloadComplete;
	
			DestroyInstance();
		}
		
		private void CreateInstance()
		{
			_instances++;
		}
		
		private void DestroyInstance()
		{
			_instances--;
		}
	}
}
