/*
 * The colour wheel for turns. SetColors assigns player colours to the parts in repeating order.
 * Show, Hide and FullHide tween the visual to one of three marker transforms. RotateToColor spins
 * the wheel to the part with a matching colour, while RotateToNextColor, called from Show, nudges
 * it by one part, advances colorIndex and later flashes that part. colorIndex is the state shared
 * by the rotation, the advance and the flash.
 */
using System.Collections;
using UnityEngine;
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using System.Collections.Generic;
    using Jalvanor.Thylacine.Commons.Managers;
    using Instructions;

    [SelectionBase]
    public class GameSpinner : MonoBehaviour
    {

        [Header("Scene References")]
        public List<SpinnerPart> Parts;
        public Transform[] Dots;
        public Transform SpinnerVisual;
        public Transform VisualPos;
        public Transform BasePos;
        public Transform HiddenPos;

        [Header("Car sprites")]
        [SerializeField]
        private Sprite _blankCar;
        [SerializeField]
        private Sprite _blankCarBackground;

        [Header("Tweakables")]
        public float MoveTime = 0.5f;

        private int playerCount;
        private int colorIndex;

        protected void LateUpdate()
        {
            foreach(var dot in Dots)
            {
                // The dots are reset to world identity every frame after other updates have run,
                // so they stay upright while their parent wheel spins.
                dot.rotation = Quaternion.identity;
            }
        }

        public void SetColors(PlayerColor[] colors)
        {
            playerCount = colors.Length;

            // This local shadows the colorIndex field, so SetColors leaves the spinner's current
            // index untouched.
            int colorIndex = 0;
            foreach (var spinnerPart in Parts)
            {
                SetPartColor(spinnerPart, colors[colorIndex]);
                // With 3 colours the parts cycle 0, 1, 2, 0, 1, 2 until every part has one.
                colorIndex = (colorIndex + 1) % playerCount;
            }
        }

        public void SetPartColor(SpinnerPart part, PlayerColor color)
        {
            part.SetImages(color, AppManagerGOL.PlayerColorColor(color));
        }

        [ContextMenu("Show")]
        public void InstantShow()
        {
            SpinnerVisual.localPosition = VisualPos.localPosition;
        }

        public void Show(bool nextColor = true)
        {
            iTween.MoveTo(SpinnerVisual.gameObject, MoveHash(VisualPos));

            if (nextColor)
            {
                RotateToNextColor(0.5F);
            }
        }

        [ContextMenu("Hide")]
        public void InstantHide()
        {
            SpinnerVisual.localPosition = BasePos.localPosition;
        }

        public void Hide()
        {
            iTween.MoveTo(SpinnerVisual.gameObject, MoveHash(BasePos));
        }

        [ContextMenu("Full hide")]
        public void InstantFullHide()
        {
            SpinnerVisual.localPosition = HiddenPos.localPosition;
        }

        public void FullHide()
        {
            iTween.MoveTo(SpinnerVisual.gameObject, MoveHash(HiddenPos));
        }

        public void SetRandomRotation()
        {
            SpinnerVisual.localEulerAngles = Vector3.forward * UnityEngine.Random.Range(0, 360f);
        }

        public void RotateToColor(PlayerColor color, float duration)
        {
            // FindIndex returns -1 when no part has the colour, which gives an end angle of 240.
            colorIndex = Parts.FindIndex(part => part.Col == color);

            // Each part is 30 degrees wide; for example, index 2 gives 330. Adding 6 * 300 = 1800
            // degrees, exactly five full turns, makes the wheel spin visibly and still stop at the
            // same angle.
            float endRotation = 270f + colorIndex * 30f;
            AudioManager.Instance.PlayAudioFromResource("Sounds/spinner_mixdown");
            iTween.RotateTo(SpinnerVisual.gameObject, iTween.Hash("rotation", Vector3.forward * (endRotation + 6 * 300), "time", duration, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        }

        private void RotateToNextColor(float duration)
        {
            AudioManager.Instance.PlayAudioFromResource("Sounds/spinner_newcar");
            // iTween RotateBy takes the amount in revolutions, so 1/12 is 30 degrees, the same
            // one-part step that RotateToColor uses.
            iTween.RotateBy(SpinnerVisual.gameObject, iTween.Hash("amount", Vector3.forward * (1f / 12f), "delay", MoveTime/2, "time",MoveTime,  "islocal", true, "easetype", iTween.EaseType.easeOutBack));
            colorIndex = (colorIndex + 1) % Parts.Count;

            // The rotation ends after MoveTime / 2 + MoveTime, which is 0.75 seconds for 0.5, so
            // the flash at 2 * MoveTime (1 second) starts after it. The call is by name and
            // depends on the method name FlashCurrentPart.
            Invoke("FlashCurrentPart", 2*MoveTime);
        }
        
        public void FlashCurrentPart()
        {
            StartCoroutine(FlashRoutine(Parts[colorIndex].Background));
        }

        private IEnumerator FlashRoutine(SpriteRenderer spriteRenderer)
        {
            Color originalColor = spriteRenderer.color;
            float duration = this.MoveTime / 2;

            // Each half of the flash takes duration / 2, that is MoveTime / 4; with MoveTime 0.5,
            // brightening and fading take 0.125 seconds each.
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / (duration / 2))
            {
                spriteRenderer.color = Color.Lerp(originalColor, Color.white, progress);
                yield return null;
            }
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / (duration / 2))
            {
                spriteRenderer.color = Color.Lerp(Color.white, originalColor, progress);
                yield return null;
            }
            // The loop stops once progress passes 1, which may be short of the exact end colour,
            // so the original colour is set explicitly.
            spriteRenderer.color = originalColor;
        }

        Hashtable MoveHash(Transform target)
        {
            return iTween.Hash("position", target.localPosition, "time", MoveTime, "islocal", true, "easetype", iTween.EaseType.easeInOutSine);
        }
    }
}
