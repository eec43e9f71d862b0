/*
 * Makes its object twitch now and then. It waits _delay seconds, swings its rotation out and back,
 * and each twitch shortens the next wait by _delayDecrease. Reset restores the start rotation and
 * the full delay.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class Twitch : MonoBehaviour
	{
		public  float   _initDelay     = 5f;
		public  float   _delayDecrease = 0.2f;
		public  float   _rotation      = 2f;
		public  float   _speed         = 20f;
		private float   _delay;
		private int     _inversed = 1;
		private float   _timer;
		private float   _twitching;
		private float   _currentRot;
		private Vector3 _startRotation = Vector3.zero;

		public void Reset( )
		{
			transform.rotation = Quaternion.Euler( _startRotation );
			_delay             = _initDelay;
			_timer             = 0f;
			_currentRot        = 0f;
			_twitching         = 0f;
			_inversed          = 1;
		}

		private void OnEnable( )
		{
			_startRotation = transform.rotation.eulerAngles;
			Reset();
		}

		private void Update( )
		{
			if (_twitching != 0)
			{
				_currentRot += _speed * Time.deltaTime * _twitching;

				// 1.1 marks the swing back up from the negative side; reaching 0 there flips
				// _inversed, so each twitch is two swings, the second mirrored on y, and then it
				// stops.
				if (_currentRot >= 0f && _twitching == 1.1f)
				{
					_currentRot = 0f;
					_inversed   *= -1;

					//Only stop if twiching right, wehn twitching left, play left which leads to right
					if (_inversed == 1)
						_twitching = 0f;
					else
						_twitching = 1f;
				}

				if (_currentRot > _rotation)
					_twitching = -1f;
				else if (_currentRot < -_rotation)
					_twitching = 1.1f;

				Vector3 rot = _startRotation + new Vector3( _currentRot, _currentRot * _inversed, 0f );

				transform.rotation = Quaternion.Euler( rot );
			}
			else
			{
				_timer += Time.deltaTime;

				if (_timer >= _delay)
				{
					_twitching = 1;
					_timer     = 0;

					// With the defaults, the waits run 5, 4.8, 4.6 s and so on.
					_delay -= _delayDecrease;

					_startRotation = transform.rotation.eulerAngles;

					AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - card twitch");
				}
			}
		}
	}
}
