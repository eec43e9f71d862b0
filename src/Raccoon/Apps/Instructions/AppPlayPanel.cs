namespace JalvaNor.Raccoon.Apps.Instructions
{
    using Jalvanor.Thylacine.Commons.Managers;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Basic script to operate AppPlay pop-up/wizard screen.
    /// </summary>
    public class AppPlayPanel : BasePanel
    {
        /// <summary> Animator to set frames with </summary>
        [Header("Scene references")]
        public Animator Anim;

        /// <summary> Explanation text of current frame </summary>
        public LocalisableTMProUGUI FrameExplanation;

        /// <summary> Internal key to set explanation text mesh with </summary>
        public string FrameExplanationKey;

        /// <summary> Gets the screen swipe events </summary>
        public SwipeDetector Swiper;

        /// <summary> GameObject containing the "skip" button </summary>
        public GameObject SkipButton;

        /// <summary> Contains the frame dots, generated based on the amount of <see cref="TotalFrames"/>. </summary>
        [Header("Dots")]
        public RectTransform DotContainer;

        /// <summary> Prefab of a single dot button, representing the current frame. </summary>
        public Button DotPrefab;
        
        /// <summary> The amount of animation frames the app play has </summary>
        [Header("AppPlay variables")]
        public int TotalFrames;

        /// <summary> The color of the dot icon that represents the current frame </summary>
        public Color DotActiveColor = Color.white;

        /// <summary> The color of the dot icons that represents the non-active frames </summary>
        public Color DotDefaultColor = Color.white;
        
        /// <summary> Instructions data, containing the texts and movie info. </summary>
        [Header("Data object")]
        public InstructionsData Data;

        /// <summary> The current animation frame </summary>
        private int currentFrame;

        /// <summary>
        /// Whether or not the app play has a start screen or not. 
        /// </summary>
        /// <remarks>
        /// 15-11-2021: This feature has been disabled completely.
        /// </remarks>
        private bool ShowStart
        {
            get { return false; }
        }

        /// <summary>
        /// Falls back to an Animator on this object when none is assigned, because SetFrame does
        /// nothing without one.
        /// </summary>
        protected void OnEnable()
        {
            if (Anim == null)
            {
                Anim = GetComponent<Animator>();
            }
            
            // Subscribed here and removed in OnDisable, so a disabled wizard never reacts to
            // swipes and the handler is never added twice.
            Swiper.OnSwipe += OnSwipe;
        }

        protected void OnDisable()
        {
            Swiper.OnSwipe -= OnSwipe;
        }

        /// <summary>
        /// Dots must exist before SetFrame(0) so the first dot can be coloured as active.
        /// </summary>
        protected void Start()
        {
            SetupDots();
            SetFrame(0);
            SkipButton.SetActive(ShowStart);
            Swiper.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets the wizard to a specific animation frame.
        /// </summary>
        /// <param name="frame"></param>
        public void SetFrame(int frame)
        {
            if (Anim == null)
            {
                Debug.Log("animator does not exist?");
                return;
            }
            if (FrameExplanation == null)
            {
                Debug.Log("Frame explanation does not exist?");
                return;
            }
            
            // Past the last frame, SetStartFrame is used. Since ShowStart returns false, the
            // current frame then stays where it was.
            if (frame >= TotalFrames)
            {
                SetStartFrame();
                return;
            }
            // Going back from frame 0 is ignored, so the wizard stays on the first frame.
            if (frame < 0)
            {
                return;
            }
            
            currentFrame = frame;
            // Animator states are numbered from 1 while frames count from 0: frame 0 plays
            // "Frame1" and frame 2 plays "Frame3".
            Anim.Play(string.Format("Frame{0}", frame + 1));
            // FrameExplanationKey is a format string filled with the zero-based frame, so "key{0}"
            // gives "key2" for frame 2.
            FrameExplanation.SetKey(string.Format(FrameExplanationKey, frame));
            SetActiveDot(currentFrame);
        }

        /// <summary>
        /// A left swipe moves forward and a right swipe moves back. The swipe sound plays even when
        /// the frame cannot change.
        /// </summary>
        private void OnSwipe(SwipeDirection dir)
        {
            if (dir == SwipeDirection.Left)
            {
                NextFrame();
                AudioManager.Instance.PlayAudioFromResource(Data.SwipeAudio);
            }
            else if (dir == SwipeDirection.Right)
            {
                PreviousFrame();
                AudioManager.Instance.PlayAudioFromResource(Data.SwipeAudio);
            }
        }

        /// <summary>
        /// Sets the animation frame to the next one.
        /// </summary>
        public void NextFrame()
        {
            SetFrame(currentFrame + 1);
        }

        /// <summary>
        /// Sets the animation frame to the previous one.
        /// </summary>
        public void PreviousFrame()
        {
            SetFrame(currentFrame - 1);
        }
        
        /// <summary>
        /// Sets the animation frame to the last frame which contains the start button.
        /// </summary>
        public void SetStartFrame()
        {
            if (ShowStart)
            {
                currentFrame = TotalFrames;
                Anim.Play("Frame_Start");
                FrameExplanation.SetKey(string.Empty);

                SetActiveDot(currentFrame);
            }
        }

        /// <summary>
        /// Removes the app play object</summary>
        public void Remove()
        {
            // the prefab is instantiated from the spawner prefab so check if it exists
            if (GetComponentInParent<AppPlaySpawner>() != null)
            {
                Destroy(GetComponentInParent<AppPlaySpawner>().gameObject);
            }
            // otherwise just destroy itself
            else
            {
                Destroy(gameObject);
            }
        }
        
        /// <summary>
        /// Skips instructions, deleting the whole wizard.
        /// </summary>
        public void Skip()
        {
            Remove();
        }
        
        /// <summary>
        /// Adds dots to the UI, so the player knows which animation frame he's currently on.
        /// </summary>
        private void SetupDots()
        {
            // DestroyImmediate lowers childCount straight away. Destroy only takes effect at the
            // end of the frame, so this loop would never end.
            while (DotContainer.childCount > 0)
            {
                DestroyImmediate(DotContainer.GetChild(0).gameObject);
            }
            for (int i = 0; i < TotalFrames; i++)
            {
                var newDot = CreateDot(i.ToString());
                // Copy of the loop index so that each listener keeps its own frame number rather
                // than the final value of i.
                int frame = i;
                newDot.onClick.AddListener(() =>
                {
                    SetFrame(frame);
                });
            }
            if (ShowStart)
            {
                var newDot = CreateDot("Start");
                newDot.onClick.AddListener(SetStartFrame);
            }
        }
        
        /// <summary>
        /// Creates a single dot component.
        /// </summary>
        /// <param name="name">GameObject name</param>
        /// <returns></returns>
        private Button CreateDot(string name)
        {
            // Dots are added in frame order, so a dot's child index equals its frame number.
            // SetActiveDot relies on this.
            Button newDot = Instantiate(DotPrefab, DotContainer);
            newDot.name = name;
            newDot.transform.localPosition = Vector3.zero;
            newDot.transform.localScale = Vector3.one;
            newDot.transform.localRotation = Quaternion.identity;
            newDot.GetComponent<Image>().color = DotDefaultColor;
            return newDot;
        }

        /// <summary>
        /// Sets the dots to the correct color settings.
        /// </summary>
        /// <param name="frameNr">The current animation frame</param>
        private void SetActiveDot(int frameNr)
        {
            // Assumes the container holds only dots, each with an Image. A frame number without a
            // matching dot leaves every dot in the default colour.
            for(int i = 0; i < DotContainer.childCount; i++)
            {
                DotContainer.GetChild(i).GetComponent<Image>().color = i!=frameNr ? DotDefaultColor : DotActiveColor;
            }
        }
    }
}
