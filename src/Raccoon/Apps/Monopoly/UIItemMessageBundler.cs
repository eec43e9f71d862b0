/*
 * Forwards pointer down, up and click events on this UI object to optional callbacks, so other
 * components can react without implementing the event interfaces; unset callbacks are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class UIItemMessageBundler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public SimpleCallback _onDown;
		public SimpleCallback _onUp;
		public SimpleCallback _onClick;

		public void OnPointerDown( PointerEventData eventData )
		{
			if (_onDown != null)
				_onDown();
		}

		public void OnPointerUp( PointerEventData eventData )
		{
			if (_onUp != null)
				_onUp();
		}

		public void OnPointerClick( PointerEventData eventData )
		{
			if (_onClick != null)
				_onClick();
		}
	}
}
