using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.Pictionary
{
        /// <summary>
        /// Ends a drag and compares the last frame's pointer delta with Minimum; the delta is per
        /// frame, so a long slow swipe can still count as below it.
        /// </summary>
        public class SpinnerSwiped : MonoBehaviour, IDragHandler, IEndDragHandler
        {
                [SerializeField] private PictionaryGame _spinner;
                private const float Minimum = 5f; //minimum move required to trigger the new pictionary

                /// <summary>
                /// A long enough swipe spins the wheel for a new challenge, as a tap does.
                /// </summary>
                public void OnEndDrag(PointerEventData eventData)
                {
                        if (eventData.delta.magnitude < Minimum)
                                return; //moved less, cancel   
                        _spinner.OnSpinnerTapped();
                }

                public void OnDrag(PointerEventData eventData)
                {
                }
        }
}
