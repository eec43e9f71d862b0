/*
 * Runs the auction screen, where players tap their preview to raise the bid by one and the lot is
 * sold once nobody has bid for a set time. After a start delay, and again after each bid,
 * StartTimer arms a looping countdown that Update advances; when the countdown reaches the limit,
 * Update calls Sold. The bid count, timer and unlock flag are static, so they persist when the
 * scene is left and reloaded. AppManager.Singleton.LastBidPlayer decides whether Start resets them
 * or shows the saved bid. Sold either returns to the game screen with no winner, or shows the sold
 * banner and then the winner, after which ProceedToUnlock works.
 */
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Navigation;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class GameBiddingManager : MonoBehaviour
	{
		[SerializeField] private List<TextMeshProUGUI> _biddingText = new List<TextMeshProUGUI>();

		[SerializeField] private List<PlayerPreview> _positions;

		/// <summary>
		/// _timerTime is how many seconds may pass without a new bid before the sale;
		/// _timeTillTimerStart is the pause before the countdown begins, both at scene start and
		/// after each bid.
		/// </summary>
		[SerializeField] private float _timerTime          = 3f;
		[SerializeField] private float _timeTillTimerStart = 3f;


		[SerializeField] private Image _countdown;

		[SerializeField] private PlayerPreviewUI _auctionWinner;

		[SerializeField] private GameObject _newBidText;
		[SerializeField] private GameObject _soldText;
		[SerializeField] private GameObject _startBidding;


		/// <summary>
		/// Static, so the bid count persists across scene reloads; Start clears it only when no
		/// player holds the last bid.
		/// </summary>
		private static int   _lastBid;
		private static float _timer;
		private        bool  _newBidTextAnimating;

		private static bool _proceedToUnlockEnabled;

		/// <summary>
		/// Whether the timer runs is read from whether the looping timer sound exists. The setter
		/// first stops any current sound so repeated sets never leave two loops; true starts a new
		/// loop and false drops the reference.
		/// </summary>
		private bool TimerActive
		{
			get => _timerAudio != null;
			set
			{
				if (_timerAudio != null)
					AudioManager.Instance.StopAudio(_timerAudio);

				if (value)
				{
					_timerAudio = AudioManager.Instance.PlayAudioFromResource("Sounds/GAME AUCTION - timer");
					_timerAudio.loop = true;
				}
				else
				{
					_timerAudio = null;
				}
			}
		}

		private AudioSource _timerAudio;

		private void Start()
		{
			//setup players
			AppManager.Singleton.Init();
			for (int i = 0; i < AppManager.Singleton.Players.Count; i++)
				_positions[AppManager.Singleton.Players[i].Position].Player = AppManager.Singleton.Players[i];

			//play music
			AudioManager.Instance.PlayBackgroundAudioFromResource("Sounds/GAME AUCTION - ambient");

			//init position
			foreach (PlayerPreview pp in _positions)
			{
				if (pp.Player == null)
					pp.gameObject.SetActive(false);

				pp.SetColor();
				pp.SetToken();
				pp.Disabled = false;
			}

			//start timer
			Invoke(nameof(StartTimer), _timeTillTimerStart);

			//reset auction state if new game or set to last state
			if (AppManager.Singleton.LastBidPlayer == null)
			{
				_lastBid              = 0;
				_timer                = 0;
				TimerActive           = false;
				_proceedToUnlockEnabled = false;
			}
			else
			{
				foreach (TextMeshProUGUI bidding in _biddingText)
					bidding.text = _lastBid.ToString();
			}

			StartCoroutine( TryPulse() );

			iTween.ScaleFrom(_startBidding.gameObject, Vector3.one * 0.25f, 1f);

			// The banner starts shrinking half a second before the countdown: with the default 3 s
			// delay it starts at 2.5 s and is hidden 0.3 s later.
			StartCoroutine( HideStartBidding(_timeTillTimerStart - 0.5f) );
		}

		private IEnumerator HideStartBidding(float delay)
		{
			yield return new WaitForSeconds(delay);

			iTween.ScaleTo(_startBidding.gameObject, Vector3.zero, 1f);

			yield return new WaitForSeconds(0.3f);

			_startBidding.SetActive(false);
		}

		private void Update()
		{
			if (TimerActive)
			{
				_timer += Time.deltaTime;
				// The fill drains from 1 to 0; with _timerTime 3, the fill is 0.5 after 1.5 s.
				_countdown.fillAmount = 1f - _timer / _timerTime;

				if (_timer >= _timerTime)
				{
					Sold();
				}
			}
			else
			{
				_countdown.fillAmount = 1f;
			}
		}

		public void Bid( PlayerPreview pp )
		{
			// Empty slots and the current highest bidder are ignored, so nobody can outbid
			// themself.
			if (pp.Player == null || pp.Player == AppManager.Singleton.LastBidPlayer)
				return;

			AudioManager.Instance.PlayAudioFromResource("Sounds/GAME AUCTION - bid button tap");

			iTween.ScaleTo(pp.gameObject, Vector3.one * 0.9f, 0.5f);

			// Cancelling the pending start and stopping the timer restarts the wait, so the
			// countdown begins again _timeTillTimerStart seconds after this bid.
			CancelInvoke(nameof(StartTimer));

			TimerActive = false;

			_countdown.fillAmount = 1f;

			AppManager.Singleton.LastBidPlayer = pp.Player;
			_lastBid++;


			pp.Disabled = true;

			for (int i = 0; i < _positions.Count; i++)
			{
				if (_positions[i] == pp)
					continue;

				_positions[i].Disabled = false;
			}

			_newBidText.gameObject.transform.localRotation = Quaternion.identity;
			float angle = AppManager.GetRandomCardAngle( AppManager.Singleton.LastBidPlayer );
			_newBidText.gameObject.transform.Rotate( Vector3.back, angle );

			foreach (TextMeshProUGUI bidding in _biddingText)
				bidding.text = _lastBid.ToString();

			Invoke(nameof(StartTimer), _timeTillTimerStart);


			// If the new-bid banner is still scaling in, a further bid leaves it as it is.
			// Otherwise any pending hide steps are cancelled and the banner grows from zero. Its
			// completion callback then schedules the shrink after 1 s and the deactivation 0.75 s
			// after that.
			if (!_newBidTextAnimating)
			{
				CancelInvoke(nameof(DisableNewBidTextAnimation));
				CancelInvoke(nameof(DisableNewBidText));

				_newBidTextAnimating = true;

				_newBidText.gameObject.transform.localScale = new Vector3( 0f, 0f, 0f );
				_newBidText.gameObject.SetActive( true );

				iTween.ScaleTo(
					_newBidText.gameObject,
					iTween.Hash(
						"x",
						1f,
						"y",
						1f,
						"z",
						1f,
						"time",
						0.5f,
						"easeType",
						iTween.EaseType.easeOutCirc,
						"onComplete",
						"EnableNewBidTextSpawn",
						"onCompleteTarget",
						gameObject
					)
				);

			}
		}

		private void EnableNewBidTextSpawn( )
		{
			_newBidTextAnimating = false;
			CancelInvoke(nameof(DisableNewBidTextAnimation));
			Invoke(nameof(DisableNewBidTextAnimation), 1f);
		}

		private void DisableNewBidTextAnimation( )
		{
			iTween.ScaleTo( _newBidText.gameObject, iTween.Hash( "scale", Vector3.zero, "time", 0.75f, "easeType", iTween.EaseType.easeInCirc ) );
			CancelInvoke(nameof(DisableNewBidText));
			Invoke(nameof(DisableNewBidText), 0.75f);
		}

		private void DisableNewBidText( )
		{
			_newBidText.gameObject.SetActive( false );
		}

		public void StartTimer( )
		{
			_countdown.gameObject.SetActive( true );
			_timer      = 0;
			TimerActive = true;
		}

		public void Sold( )
		{
			TimerActive = false;

			AudioManager.Instance.PlayAudioFromResource( "Sounds/GAME AUCTION  - DEAL" );

			// A bid count of zero means nobody bid during the countdown, so nobody wins the lot
			// and the next player takes the turn.
			if (_lastBid == 0)
			{
				AppManager.Singleton.LastBidPlayer = null;
				AppManager.Singleton.NextPlayerStarts();
				NavigationManager.Instance.LoadScene( "monopoly_gameScreen" );
			}
			else
			{
				// Otherwise the sold banner and winner card are turned to the winner's angle and
				// all bidding is disabled; ShowPayText reveals the winner 1.5 s later.
				_countdown.gameObject.SetActive( false );

				float angle = AppManager.GetRandomCardAngle( AppManager.Singleton.LastBidPlayer );
				_auctionWinner.gameObject.transform.localRotation = Quaternion.identity;
				_auctionWinner.gameObject.transform.Rotate( Vector3.back, angle );
				
				_soldText.gameObject.transform.localRotation = Quaternion.identity;
				_soldText.gameObject.transform.Rotate( Vector3.back, angle );
				_soldText.gameObject.SetActive( true );

				iTween.ScaleFrom( _soldText.gameObject, iTween.Hash( "scale", Vector3.zero, "time", 0.5f, "easeType", iTween.EaseType.easeInCirc ) );

				for (int i = 0; i < _positions.Count; i++)
				{
					_positions[i].Disabled = true;
				}
				Invoke(nameof(ShowPayText), 1.5f);
			}
		}

		private void ShowPayText()
		{
			_soldText.gameObject.SetActive(false);

			_auctionWinner.Player = AppManager.Singleton.LastBidPlayer;
			_auctionWinner.gameObject.SetActive(true);

			_proceedToUnlockEnabled = true;
		}

		public void ProceedToUnlock()
		{
			if (_proceedToUnlockEnabled)
			{
				AudioManager.Instance.PlayAudioFromResource( "Sounds/GAME AUCTION - unlock card" );

				NavigationManager.Instance.LoadScene( "monopoly_gameScreen" );
			}
		}


		private IEnumerator TryPulse( )
		{
			while (true)
			{
				for (int i = 0; i < _positions.Count; i++)
				{
					if (_positions[i].Disabled)
						continue;

					// (3 + sin) / 4, with sin in [-1, 1], makes the scale swing between 0.5 and 1.
					_positions[i].Bar.DoPulse( Vector3.one * (3f + Mathf.Sin( Time.time * 10f )) / 4f );
				}

				yield return new WaitForEndOfFrame();
			}
		}
	}
}
