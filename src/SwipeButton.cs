/*
 * A Button that also raises OnRelease each time the pointer is lifted, after the normal button
 * handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwipeButton : Button
{
    public Action OnRelease;

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        OnRelease?.Invoke();
    }
}
