/*
 * Runs queued downloads one after another on DownloadManager's coroutine host and waits for each
 * to report DownloadComplete before taking the next. Two parallel queues hold each object and its
 * stop-on-success flag, and Add enqueues to both so they stay in step. An item added with
 * stopOnSuccess subscribes DownloadComplete, which sets _stopQueue and ends the loop after that
 * item. End stops the coroutine, cancels the current object and raises the cancelled event in
 * place of the finished one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace JalvaNor.Platypus.Network
{
	public class DownloadSequencer : IDownloadSequencer
	{	
		protected SequencerStarted onSequencerStarted;
		protected SequencerFinished onSequencerFinished;
		protected SequencerCancelled onSequencerCancelled;
		
		private Queue<IDownloadObject> _downloadQueue = new Queue<IDownloadObject>();
		private Queue<bool> _stopOnSuccessQueue = new Queue<bool>();
	
		private bool _stopQueue = false;
	
		private IDownloadObject _currentDownloadObject;
		private Coroutine _sequencerCoroutine;

		public DownloadSequencer()
		{}
		
		public IDownloadObject Add(IDownloadObject downloadObject, bool stopOnSuccess = false)
		{
			//Treat it like a FIFO queue. Add to the end of the queue.
			_downloadQueue.Enqueue(downloadObject);
			_stopOnSuccessQueue.Enqueue(stopOnSuccess);
			
			return downloadObject;
		}
		
		public void Begin()
		{
			_sequencerCoroutine = DownloadManager.CoroutineInstance.StartCoroutine(BeginCoroutine());
		}
		
		private IEnumerator BeginCoroutine()
		{
			if (this.onSequencerStarted != null)
				this.onSequencerStarted(this);
			
			while (_downloadQueue.Count > 0 && !_stopQueue)
			{
				_stopQueue = false;
			
				//Use FIFO rules. Take the first item out of the queue.
                bool stopOnSuccess = _stopOnSuccessQueue.Dequeue();
			    // The queued object is passed through DownloadManager.Instance.GetDownloadObject,
			    // and the sequencer then works with whatever that call returns.
			    _currentDownloadObject = DownloadManager.Instance.GetDownloadObject(_downloadQueue.Dequeue());

				if (stopOnSuccess)
				{
					_currentDownloadObject.Subscribe(null, null, null, null, DownloadComplete);
				}
				
				// A coroutine starts only when none is set yet, so an object that is already
				// downloading is waited on instead of being started twice.
				if (_currentDownloadObject.DownloadCoroutine == null)
				{
					_currentDownloadObject.DownloadCoroutine = DownloadManager.CoroutineInstance.StartCoroutine(_currentDownloadObject.Download());
				}
				
				// This polls once per frame, and only DownloadComplete ends the wait, whatever
				// State the object reaches.
				while (!_currentDownloadObject.DownloadComplete)
				{
					yield return null;
				}
			}
			
			if (this.onSequencerFinished != null)
				this.onSequencerFinished(this);
			
			_sequencerCoroutine = null;
		}

		public void End()
		{
			// End does nothing once the sequence has finished, because BeginCoroutine clears
			// _sequencerCoroutine when it ends.
			if (_sequencerCoroutine != null)
			{
				DownloadManager.CoroutineInstance.StopCoroutine(_sequencerCoroutine);
				_sequencerCoroutine = null;

				if (_currentDownloadObject != null)
					_currentDownloadObject.Cancel();
				
				if (this.onSequencerCancelled != null)
					this.onSequencerCancelled(this);
			}
		}
		
		private void DownloadComplete(IDownloadObject downloadObject, DownloadResultObject downloadResultObject)
		{
			_stopQueue = true;
		}
		
		public SequencerStarted SequencerStartedEvent { get { return this.onSequencerStarted; } }
		public SequencerFinished SequencerFinishedEvent { get { return this.onSequencerFinished; } }
		public SequencerCancelled SequencerCancelledEvent { get { return this.onSequencerCancelled; } }

		public event SequencerStarted OnSequencerStarted
		{
			add { this.onSequencerStarted += value; }
			remove{ this.onSequencerStarted -= value;}
		}
		
		public event SequencerFinished OnSequencerFinished
		{
			add { this.onSequencerFinished += value; }
			remove{ this.onSequencerFinished -= value;}
		}
	
		public event SequencerCancelled OnSequencerCancelled
		{
			add { this.onSequencerCancelled += value; }
			remove{ this.onSequencerCancelled -= value;}
		}
	}
}
