/*
 * Lets a card be dragged and flung away. A pointer press arms dragging, each drag step moves the
 * object by the pointer delta, and releasing snaps it back to where it started. If a drag ends
 * farther than _removeDist from the press point, or RandomRemove is called before any swipe,
 * Remove slides the object to four times that direction from its start and calls _onRemoved 0.6 s
 * later.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class SwipeRemove : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		public SimpleCallback _onRemoved;
		public bool _canRemove = true;
		public bool _canSwipeRemove = true;
		public float _removeDist = 1f;
		private bool _swipeEnabled;
		private bool _wasSwiping;

		private Vector3 _oriPos;

		// ============================================ //
		#region METHODS

		private void Start( )
		{
			// The starting position, used both as the snap-back target and as the origin of the
			// fling.
			_oriPos = transform.localPosition;
		}

		/// <summary>
		/// Let callers that have no pointer event run the same press and release logic.
		/// </summary>
		public void OnDown()
		{
			OnPointerDown( null );
		}

		public void OnUp()
		{
			OnPointerUp( null );
		}

		public void OnPointerDown( PointerEventData eventData )
		{
			_swipeEnabled = true;
			_wasSwiping   = false;
		}

		public void OnPointerUp( PointerEventData eventData )
		{
			if (_swipeEnabled)
			{
				_swipeEnabled = false;

				iTween.MoveTo(
					gameObject,
					iTween.Hash(
						"position",
						_oriPos,
						"islocal",
						true,
						"time",
						0.5f
					)
				);
			}
		}

		public System.Collections.IEnumerator Remove( Vector3 dir )
		{
			// When _canRemove is false the whole removal is skipped, including the sound and the
			// callback.
			if (!_canRemove)
				yield break;

			AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - swipe");

			_wasSwiping   = true;
			_swipeEnabled = false;

			iTween.MoveTo( gameObject, iTween.Hash( "position", _oriPos + dir * 4f, "islocal", true, "time", 0.5f ) );

			yield return new WaitForSeconds( 0.6f );

			if (_onRemoved != null)
				_onRemoved();
		}

		public void RandomRemove( )
		{
			if (_wasSwiping)
				return;

			Vector3 randomDir = Vector3.zero;
			randomDir.x = Random.Range( -1f, 1f );
			randomDir.y = Random.Range( -1f, 1f );

			// Scales the random direction to length _removeDist: (0.3, 0.4) has length 0.5, so
			// with _removeDist 1 it becomes (0.6, 0.8).
			randomDir *= _removeDist / randomDir.magnitude;

			StartCoroutine( Remove( randomDir ) );
		}

		#endregion
		// ============================================ //


		// ============================================ //
		#region EVENT HANDLERS

		public void OnBeginDrag( PointerEventData eventData )
		{
			if (!_swipeEnabled)
				return;

			_wasSwiping = true;
		}

		public void OnDrag( PointerEventData eventData )
		{
			if (!_swipeEnabled)
				return;

			Vector3 pos = new Vector3( eventData.position.x,                        eventData.position.y,                        0f );
			Vector3 old = new Vector3( eventData.position.x - eventData.delta.x, eventData.position.y - eventData.delta.y, 0f );

			Vector3 delta = pos - old;

			transform.localPosition += delta;
		}

		public void OnEndDrag( PointerEventData eventData )
		{
			if (!_canSwipeRemove)
				return;

			// The distance is measured from the press point to the release point in screen units,
			// not from the current drag step.
			Vector3 pos  = new Vector3( eventData.position.x,      eventData.position.y,      0f );
			Vector3 push = new Vector3( eventData.pressPosition.x, eventData.pressPosition.y, 0f );

			Vector3 delta = pos - push;

			if (delta.magnitude > _removeDist)
				StartCoroutine( Remove( delta ) );
		}

		#endregion
		// ============================================ //
	}
}
