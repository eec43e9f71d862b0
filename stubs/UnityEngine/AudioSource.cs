// Stand-in for UnityEngine.AudioSource (Unity engine): nothing is heard; playback is timed on the simulated clock (Time.time) so isPlaying ends with the clip.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool _playing, _paused;
        float _start, _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary> Also the playback speed: a clip lasts length / |pitch| seconds. </summary>
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }

        /// <summary> From Play until Stop, Pause or the clip's end (never ends while loop is on). </summary>
        public bool isPlaying
        {
            get { return _playing && !_paused && clip != null && (loop || (Time.time - _start) * Math.Abs(pitch) < clip.length); }
        }

        /// <summary> Starts the clip from the beginning, or resumes it when paused. </summary>
        public void Play()
        {
            _start = _paused && _playing ? Time.time - (_pausedAt - _start) : Time.time;
            _playing = true;
            _paused = false;
        }

        public void Stop() { _playing = _paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _pausedAt = Time.time;
        }
    }
}
