namespace JalvaNor.Raccoon.Apps.Instructions
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Handles logic of the card games tutorial wizard, which has a lot of dynamic content.
    /// </summary>
    public class CardGamePanel : BasePanel
    {
        /// <summary> Parent transform of all the screens. </summary>
        [Header("Scene references")]
        public RectTransform ContentContainer;

        /// <summary> Parent transform of all the dot buttons to represent the current frame. </summary>
        public RectTransform DotContainer;

        /// <summary> Controlling the ScrollRect component to show the next image. </summary>
        public ScrollRect Scroll;

        /// <summary> Controlling the swipe events. </summary>
        public SwipeDetector Swiper;
        
        /// <summary> Dot prefab used to generate all prefabs. </summary>
        [Header("Prefabs")]
        public Button DotPrefab;

        /// <summary> The color of the active dot button. </summary>
        public Color DotActiveColor = Color.white;

        /// <summary> The color of the non-active dot button. </summary>
        public Color DotDefaultColor = Color.white;

        /// <summary> Internal counter variable of the current animation frame. </summary>
        private int currentFrame;

        /// <summary> Coroutine used to smoothly scroll. </summary>
        private Coroutine scrollCoroutine;

        /// <summary> Speed of scrolling. Default value scrolls to next image in 1 second. </summary>
        public float scrollSpeed = 1f;

        /// <summary> The Object Dots. </summary>
        private List<GameObject> dots = new List<GameObject>();
        
        protected void Start()
        {
            // Starts at the left end so that it matches frame 0.
            Scroll.normalizedPosition = Vector2.zero;
            SetupDots();
            SetFrame(0);
        }

        protected void OnEnable()
        {
            Swiper.OnSwipe += OnSwipe;
        }

        protected void OnDisable()
        {
            Swiper.OnSwipe -= OnSwipe;
        }
        
        /// <summary>
        /// Called from the Swipe Detector; goes to the next or previous frame.
        /// </summary>
        /// <param name="dir">The swipe direction</param>
        private void OnSwipe(SwipeDirection dir)
        {
            if (dir == SwipeDirection.Left)
            {
                NextFrame();
            }
            else if (dir == SwipeDirection.Right)
            {
                PreviousFrame();
            }
        }

        /// <summary>
        /// Goes to the next animation frame.
        /// </summary>
        public void NextFrame()
        {
            SetFrame(currentFrame + 1);
        }

        /// <summary>
        /// Goes to the previous animation frame.
        /// </summary>
        public void PreviousFrame()
        {
            SetFrame(currentFrame - 1);
        }

        /// <summary>
        /// Goes to a specific animation frame; calculates the normalized scroll view position and starts the smooth scroll animation towards the frame.
        /// </summary>
        /// <param name="frame">The animation frame to scroll to.</param>
        public void SetFrame(int frame)
        {
            // Clamped, so swiping beyond either end stays on the first or last screen. Expects at
            // least two screens, otherwise the divisor below is zero.
            currentFrame = Mathf.Clamp(frame, 0, ContentContainer.childCount - 1);

            SetActiveDot(currentFrame);

            // A previous scroll is stopped first so two coroutines never write the position at the
            // same time.
            if (scrollCoroutine != null)
            {
                StopCoroutine(scrollCoroutine);
                scrollCoroutine = null;
            }

            // Frame index over the last index gives the normalised position. With 5 screens, frame
            // 2 gives 2/4 = 0.5.
            scrollCoroutine = StartCoroutine(ScrollCoroutine(Mathf.Lerp(0f, 1f, 1f * currentFrame / (ContentContainer.childCount - 1))));
        }

        /// <summary>
        /// Smoothly moves the scrollview
        /// </summary>
        /// <param name="targetScrollPosition">The normalized scroll view position to scroll to</param>
        /// <returns></returns>
        private IEnumerator ScrollCoroutine(float targetScrollPosition)
        {
            // Starts from the current position, so an interrupted scroll carries on smoothly from
            // wherever it stopped.
            float originalScrollPosition = Scroll.horizontalNormalizedPosition;
            float time = 0;

            // scrollSpeed is the duration in seconds, so a larger value scrolls more slowly.
            while (time < scrollSpeed)
            {
                time += Time.deltaTime;
                Scroll.horizontalNormalizedPosition = Mathf.Lerp(originalScrollPosition, targetScrollPosition, time / scrollSpeed);
                yield return null;
            }
            
            // Snaps to the exact target, because the last Lerp step can fall short of it.
            Scroll.horizontalNormalizedPosition = targetScrollPosition;
            scrollCoroutine = null;
        }
        
        /// <summary>
        /// Creates the dot buttons, which represent the current animation frame.
        /// </summary>
        private void SetupDots()
        {
            while (DotContainer.childCount > 0)
            {
                // DestroyImmediate is used so that childCount drops inside the loop.
                DestroyImmediate(DotContainer.GetChild(0).gameObject);
            }
            for (int i = 0; i < ContentContainer.childCount; i++)
            {
                var newDot = Instantiate(DotPrefab, DotContainer);
                // Dot names count from 1 while frame indices count from 0.
                newDot.name = (i + 1).ToString();
                newDot.transform.localPosition = Vector3.zero;
                newDot.transform.localScale = Vector3.one;
                newDot.transform.localRotation = Quaternion.identity;
                newDot.GetComponent<Image>().color = DotDefaultColor;
                // Per-iteration copy so each dot's listener keeps its own frame number.
                int frame = i;
                newDot.onClick.AddListener(() =>
                {
                    SetFrame(frame);
                });
            }
        }

        /// <summary>
        /// Sets all the dots to the correct color.
        /// </summary>
        /// <param name="frame">The current animation frame</param>
        private void SetActiveDot(int frame)
        {
            for (int i = 0; i < DotContainer.childCount; i++)
            {
                DotContainer.GetChild(i).GetComponent<Image>().color = i != frame ? DotDefaultColor : DotActiveColor;
            }
        }
    }
}
