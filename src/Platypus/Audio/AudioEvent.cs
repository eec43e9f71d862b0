using UnityEngine;
using System.Linq;
using JalvaNor.Platypus.Util;

namespace JalvaNor.Platypus.Audio {
        /// <summary>
        /// An AudioEvent can be anything from an AudioClip to an audio track that is looped..
        /// </summary>
        public abstract class AudioEvent : ScriptableObject
        {

                /// <summary>
                /// Each subclass decides how to use the given source; callers own the source.
                /// </summary>
                public abstract void Play(AudioSource source);
        }

        [CreateAssetMenu(fileName = "Simple audio event", menuName = "Audio Events/Simple")]
        public class SimpleAudioEvent : AudioEvent
        {
                public AudioClip[] clips;

                public override void Play(AudioSource source)
                {
                        // An empty clip array leaves the source untouched instead of failing on a
                        // random pick.
                        if (clips.Length == 0)
                                return;

                        source.clip = clips.GetRandom();
                        source.Play();
                }
        }
}
