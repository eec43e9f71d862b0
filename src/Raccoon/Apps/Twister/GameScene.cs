/*
 * Runs a Twister spinner. Each round picks an action or impression mission and one of four colors,
 * spins the pointer with iTween to the matching 45-degree sector, and shows a mission line drawn
 * from a shuffled queue built from the inspector text. Rounds come from OnSpinnerTapped, where the
 * busy flag lets a second tap hide the shown mission. They also come from AutoMissionRoutine,
 * which repeats on a timer while AutoSpin is on, and taps are ignored during that time. Start has
 * to run before any round so that both queues exist for GetAction.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Button = UnityEngine.UI.Button;

using JalvaNor.Platypus.Util;
using Jalvanor.Thylacine.Commons.Managers;

namespace JalvaNor.Raccoon.Apps.Twister
{
        public class GameScene : BaseScene
        {
                [Header("Scene References")]
                [SerializeField] private MissionPanel _missionView;
                [SerializeField] private Transform Pointer;

                [Header("Values")]
                [SerializeField] private bool _autoSpin;
                /// <summary>
                /// AutoMissionRoutine waits a value drawn from this range before each automatic
                /// spin.
                /// </summary>
                public Range WaitRange;
                public float DisplayTime;
                
                /// <summary>
                /// Each text line is one mission line, and blank lines are dropped when the queue
                /// is built.
                /// </summary>
                [Multiline]
                [SerializeField] string _actions;
                
                [Multiline]
                [SerializeField] string _impressions;

                /// <summary>
                /// Holds the shuffled lines not yet used in this pass; GetAction refills a queue
                /// when it runs empty.
                /// </summary>
                private Queue<string> _actionList;
                private Queue<string> _impressionList;

                /// <summary>
                /// Turning this on while off starts a new auto loop; a running loop only stops at
                /// the end of its current cycle, so toggling off and on quickly keeps that loop
                /// running instead of starting a second one.
                /// </summary>
                public bool AutoSpin
                {
                        get => _autoSpin;
                        set
                        {
                                if (value && !_autoSpin && !_autoLooping)  //going from false to true
                                        StartCoroutine(AutoMissionRoutine());

                                _autoSpin = value;
                        }
                }

                /// <summary>
                /// A tap that starts a spin sets this, and the tap that hides the mission or the
                /// end of each auto cycle clears it. While it is set and the view is hidden, taps
                /// do nothing.
                /// </summary>
                private bool busy;
                /// <summary>
                /// True while AutoMissionRoutine is running, so the setter never starts a second
                /// loop.
                /// </summary>
                private bool _autoLooping;

                protected void Start()
                {                  
                        _missionView.gameObject.SetActive(true);
                        // Both queues are built here because GetAction dequeues from them without
                        // a null check.
                        RegenerateActionsAndImpressions();
                        
                        // Start checks the serialized flag itself, because a value set in the
                        // inspector never passes through the setter.
                        if (AutoSpin)
                                StartCoroutine(AutoMissionRoutine());
                }

                public void OnSpinnerTapped()
                {
                        if (AutoSpin) return;
            
                        // A tap while a mission is shown hides it only if busy is set; otherwise
                        // the tap does nothing.
                        if (_missionView.Visible) //cancel current display
                        {
                                if (busy)
                                {
                                        busy = false;
                                        _missionView.Hide();
                                }
                        }
                        else if (!busy) //if we're not busy with a spin
                        {
                                busy = true;
                                // Random.value lies in [0, 1], so each type comes up about half
                                // the time. Random.Range(0, 4) on ints gives 0 to 3, one of the
                                // four colors that SpinTo handles.
                                var action = Random.value > 0.5f ? MissionType.Action : MissionType.Impression;
                                var color = (TwisterColor) Random.Range(0, 4);

                                SpinTo(action, color);

                                // The 1.5 passed here is the same pause AutoMissionRoutine takes
                                // between SpinTo and ShowMission; the pointer tween itself lasts
                                // 1.2 seconds.
                                _missionView.ShowMission(action, color, GetAction(action), 1.5f);
                        }
                }

                public IEnumerator AutoMissionRoutine()
                {
                        _autoLooping = true;
                        while (true)
                        { 
                                // Each cycle waits, spins, waits 1.5 s (which covers the 1.2 s
                                // pointer tween), shows the mission, waits DisplayTime and then
                                // hides it.
                                yield return new WaitForSeconds(WaitRange.RandomValue);
                                
                                //random color and type
                                var action = Random.value > 0.5f ? MissionType.Action : MissionType.Impression;
                                var color = (TwisterColor) Random.Range(0, 4);
                                
                                SpinTo(action, color);
                                
                                yield return new WaitForSeconds(1.5f);

                                _missionView.ShowMission(action, color, GetAction(action));
                                
                                yield return new WaitForSeconds(DisplayTime);
                                _missionView.Hide();
                                // Clearing busy here lets manual taps spin again once AutoSpin is
                                // off.
                                busy = false;

                                // AutoSpin is checked only after a full cycle, so turning it off
                                // lets the current mission finish.
                                if(!AutoSpin) break;
                        }
                        _autoLooping = false;
                }

                public void SpinTo(MissionType type, TwisterColor color)
                {
                        // The wheel has eight 45-degree sectors centred on odd multiples of 22.5
                        // degrees, with action and impression sectors alternating. A color not
                        // matched below leaves the angle at 0.
                        float angle = 0;
                        
                        if (type == MissionType.Action)
                        {
                                switch (color)
                                {
                                        case TwisterColor.Red: angle = 292.5f; break;
                                        case TwisterColor.Blue: angle = 112.5f; break;
                                        case TwisterColor.Green: angle = 22.5f; break;
                                        case TwisterColor.Yellow: angle = 202.5f; break;
                                }
                        }
                        else
                        {
                                switch (color)
                                {
                                        case TwisterColor.Red: angle = 67.5f; break;
                                        case TwisterColor.Blue: angle = 247.5f; break;
                                        case TwisterColor.Green: angle = 157.5f; break;
                                        case TwisterColor.Yellow: angle = 337.5f; break;
                                }
                        }

                        var offset = Pointer.localEulerAngles.z % 360; //0~360 pos or neg, as opposed to 180~360.
                        // The reduced angle is written back so that the absolute target, at least
                        // 1440 degrees, lies several full turns ahead of the start.
                        Pointer.localEulerAngles = Vector3.forward * offset;
                        
                        //flip sign for counterclockwise
                        var destination = Vector3.forward * (Random.Range(4, 8) * 360 + (360 - angle));        
                        
                        // Random.Range(4, 8) gives 4 to 7 full turns. For Green with Action (22.5)
                        // and 5 turns, the target is 1800 + 337.5 = 2137.5 degrees, reached in 1.2
                        // s with sine easing.
                        iTween.RotateTo(Pointer.gameObject, iTween.Hash("rotation",destination,"islocal",true, "time" ,1.2f, "easeType",iTween.EaseType.easeInOutSine));
          
                        AudioManager.Instance.PlayAudioFromResource("Audio/pointer_TWI");
                }

                /// <summary>
                /// About one call in five (Random.value above 0.8) returns the fixed default key
                /// for the type and leaves the queues untouched.
                /// </summary>
                public string GetAction(MissionType type)
                {
                        //return default 20% of the time, secretly.
                        if (Random.value > 0.8f)
                                return type == MissionType.Action ? "twister.game.action.default" : "twister.game.impression.default";

                        if (type == MissionType.Impression) 
                        {
                                // A refill reshuffles every line, so each line comes up once per
                                // pass. The text needs at least one non-blank line, or Dequeue on
                                // the empty new queue throws.
                                if (_impressionList.Count <= 0) 
                                        RegenerateImpressions();

                                return _impressionList.Dequeue(); 
                        }
                        
                        if (_actionList.Count <= 0)
                                RegenerateActions();
                        
                        return _actionList.Dequeue(); 
                }


                private void RegenerateActionsAndImpressions()
                {
                        RegenerateImpressions();
                        RegenerateActions();
                }

                private void RegenerateImpressions()
                {
                        // Lines are split on newline and carriage return; blank lines and line
                        // endings are not kept as entries.
                        var list = new List<string>(_impressions.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
                        // Shuffled before queueing, so the draw order differs from pass to pass.
                        list.Shuffle();
                        _impressionList = new Queue<string>(list);
                }

                private void RegenerateActions()
                {
                        // Splits the same way as the impressions, so "a\r\nb" gives the two
                        // entries "a" and "b".
                        var list = new List<string>(_actions.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
                        list.Shuffle();
                        _actionList = new Queue<string>(list);
                }
        }
        
}
