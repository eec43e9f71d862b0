/*
 * Reports one swipe per press. A swipe is checked on release, on leaving the element, or during a
 * drag when autoExecute is set, and the used flag stops later checks in the same press from firing
 * again. The direction is the dominant axis of the move from the press point to the current point.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeDetector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerExitHandler
{
    public Action<SwipeDirection> OnSwipe;

    [Tooltip("This is in viewport space")]
    [Range(0.0f, 1.0f)]
    public float SwipeLength;

    public bool autoExecute;

    private bool used;

	private RectTransform rectTransform;
	private Rect boundingRect = new Rect();


	protected void Start()
	{
		rectTransform = transform as RectTransform;

		Vector3[] vectorArray = new Vector3[4];
		rectTransform.GetWorldCorners(vectorArray);

		boundingRect.min = vectorArray[0];
		boundingRect.max = vectorArray[2];
	}

    /// <summary>
    /// Without autoExecute, drags do nothing, and the release or exit decides.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (autoExecute && (DetectSwipe(eventData)))
        { used = true; }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (DetectSwipe(eventData))
        { used = true; }
    }

    /// <summary>
    /// Each new press clears used, which re-arms detection.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        used = false;
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (DetectSwipe(eventData))
        { used = true; }
    }

    private bool DetectSwipe(PointerEventData eventData)
    {
        if (used)
        { return false; }

        // Both screen positions go through the main camera into viewport space, so SwipeLength is a
        // fraction of the screen, e.g. 0.2 needs a move over a fifth of the view.
        Vector3 press = Camera.main.ScreenToViewportPoint(eventData.pressPosition);
        Vector3 current = Camera.main.ScreenToViewportPoint(eventData.position);
        Vector3 direction = current - press;
        // Squared lengths are compared to avoid a square root; with SwipeLength 0, any nonzero
        // movement counts.
        if (direction.sqrMagnitude > (SwipeLength * SwipeLength))
		{
			SwipeDirection swipe = SwipeDirection.Left;
            // Ties go to the vertical axis: a move of (0.3, 0.3) counts as Up.
            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                if (direction.x > 0)
                {
                    swipe = SwipeDirection.Right;
                }
                else
                {
                    swipe = SwipeDirection.Left;
                }
            }
            else
            {
                if (direction.y > 0)
                {
                    swipe = SwipeDirection.Up;
                }
                else
                {
                    swipe = SwipeDirection.Down;
                }
            }

            // Detection counts even when nobody is subscribed, so the press is still marked used.
            OnSwipe?.Invoke(swipe);

            return true;
        }

        return false;
    }
}
