/*
 * Provides one lazily created AudioManager that persists across scenes, loads clips from Resources
 * and plays them on AudioSource components of its own GameObject. One looping source holds the
 * background music. Other clips go to a pool of AudioObject wrappers, and a pooled source is
 * reused only when it is stopped, not private and has no pending stop callback. Private sources
 * stay reserved until a release stops them and clears the flag. Callbacks, fades and background
 * cross-fades run as coroutines on the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalvanor.Thylacine.Commons.Managers
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance;
        private AudioSource backgroundPlayer;
        private bool mute;

        /// <summary>
        /// Wraps one pooled AudioSource together with the flags that keep it out of reuse.
        /// </summary>
        private class AudioObject
        {
            private AudioSource source;
            public bool isPrivate;
            public Action onStoppedPlaying;
            
            public AudioObject(AudioSource src)
            {
                source = src;
                // Under Unity's equality a destroyed component also compares equal to null, so it
                // is rejected here too.
                if (source == null)
                    throw new Exception("source for AudioObject can't be null");
            }

            public AudioSource Source
            {
                get { return source; }
            }

            public bool CanBeReused
            {
                // All three conditions must hold, so a source with a pending callback stays
                // reserved after it stops until that callback is cleared.
                get { return onStoppedPlaying == null && !source.isPlaying && !isPrivate; }
            }

            /// <summary>
            /// Clears the private flag and stops the source. StopAudio also drops the callback, so
            /// the entry can be reused right away.
            /// </summary>
            public void Release()
            {
                isPrivate = false;
                Instance.StopAudio(source);
            }
        }

        /// <summary>
        /// The pool grows only in InternPlayAudio and shrinks only in RemoveAudioSource and
        /// FadeOutRoutine; the background source is never in it.
        /// </summary>
        List<AudioObject> audioObjects = new List<AudioObject> ();

        private AudioManager()
        {
        }


        public static AudioManager Instance
        {
            get
            {
                // sShuttingDown is static and never reset, so after any manager's OnDestroy every
                // later call here returns null with a warning.
                if (sShuttingDown)
                {
                    Debug.LogWarning("Getting Audiomanager instance while shutting down! - Ignore this while stopping play mode in editor");
                    return null;
                }
                if (instance == null)
                {
                    // The first access builds a GameObject with this component and a looping,
                    // fully 2D background source, kept across scene loads.
                    GameObject gameObject = new GameObject("AudioManager");
                    instance = gameObject.AddComponent(typeof(AudioManager)) as AudioManager;
                    instance.backgroundPlayer = gameObject.AddComponent(typeof (AudioSource)) as AudioSource;
                    instance.backgroundPlayer.spatialBlend = 0f;
                    instance.backgroundPlayer.loop = true;
                    DontDestroyOnLoad(gameObject);
                }
                return instance;
            }
        }

        public AudioSource BackgroundPlayer
        {
            get { return backgroundPlayer; }
        }

        public string CurrentBackgroundClip
        {
            get
            {
                // A paused background source reports isPlaying as false, so this also returns an
                // empty string while paused.
                if (BackgroundPlayer.clip != null && BackgroundPlayer.isPlaying)
                {
                    return BackgroundPlayer.clip.name;
                }
                return string.Empty;
            }
        }

        public bool Mute
        {
            get
            {
                return mute;
            }
            set
            {
                // Applies to the background source and every pooled source. SetNewClip copies the
                // flag to each source that receives a new clip, so later plays follow it too.
                mute = value;
                backgroundPlayer.mute = mute;

                foreach (AudioObject obj in audioObjects)
                {
                    obj.Source.mute = mute;
                }
            }
        }

        public AudioSource PlayBackgroundAudioFromResource(string audioPath)
        {
            // Stops the current music even when the new clip fails to load; in that case null is
            // returned and nothing plays.
            StopBackgroundAudio();
            AudioClip clip = GetAudioClipFromResource(audioPath);
            if (clip != null && backgroundPlayer != null)
            {
                SetNewClip(backgroundPlayer, clip);
                backgroundPlayer.loop = true;
                backgroundPlayer.Play();
                return backgroundPlayer;
            }
            return null;
        }

        public void StopBackgroundAudio()
        {
            if (backgroundPlayer != null)
            {
                backgroundPlayer.Stop();
            }
        }

        public void PauseBackgroundAudio()
        {
            if (backgroundPlayer != null)
            {
                backgroundPlayer.Pause();
            }
        }

        public void ResumeBackgroundAudio()
        {
            if (backgroundPlayer != null)
            {
                backgroundPlayer.Play();
            }
        }

        public void CrossFadeBackgroundAudioFromResource(string audioPath, float duration)
        {
            AudioClip clip = GetAudioClipFromResource(audioPath);

            if (clip != null)
            {
                // The new source plays on the same GameObject next to the old one. SetNewClip
                // leaves it at volume 1, but StartCoroutine runs the first step in this same call,
                // which sets it to 0.
                AudioSource audioSourceTemp = instance.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                SetNewClip(audioSourceTemp, clip);
                audioSourceTemp.loop = true;
                audioSourceTemp.Play();
                StartCoroutine(CrossFadeBackGround(audioSourceTemp, duration));
            }
        }

        IEnumerator CrossFadeBackGround(AudioSource newBackGroundPlayer, float duration)
        {
            // Both volumes move linearly over duration: from 0.8 over 2 s, each source is at 0.4
            // after 1 s. A duration of 0 or less skips the loop and swaps at once.
            float currentVolume = backgroundPlayer.volume;
            for (float currentTime = 0; currentTime < duration; currentTime += Time.deltaTime)
            {
                newBackGroundPlayer.volume = Mathf.Lerp(0f, currentVolume, currentTime / duration);
                backgroundPlayer.volume = Mathf.Lerp(currentVolume, 0f, currentTime / duration);
                yield return null;
            }

            newBackGroundPlayer.volume = currentVolume;
            // Only the old AudioSource component is destroyed. The new one becomes the source that
            // the other background methods act on.
            Destroy(backgroundPlayer);
            backgroundPlayer = newBackGroundPlayer;
        }

        public AudioSource PlayRandomAudioFromFolder(string folder)
        {
            AudioClip[] clips = GetAudioClipsFromResourceFolder (folder);
            if (clips == null || clips.Length == 0)
                return null;

            // Random.Range on ints excludes the upper bound, so any index from 0 to Length - 1 can
            // be picked.
            return InternPlayAudio(clips[UnityEngine.Random.Range (0, clips.Length)], false, null);
        }
        
        public AudioSource PlayPrivateRandomAudioFromFolder(string folder)
        {
            AudioClip[] clips = GetAudioClipsFromResourceFolder (folder);
            if (clips == null || clips.Length == 0)
                return null;

            return InternPlayAudio(clips[UnityEngine.Random.Range (0, clips.Length)], true, null);
        }
        
        [Obsolete("Use PlayRandomAudioFromFolder or PlayPrivateRandomAudioFromFolder for a private audio source")]
        public AudioSource PlayRandomAudioFromFolder(string folder, bool privateSource)
        {
            AudioClip[] clips = GetAudioClipsFromResourceFolder (folder);
            if (clips == null || clips.Length == 0)
                return null;

            return PlayAudio(clips[UnityEngine.Random.Range (0, clips.Length)], privateSource);
        }

        public AudioSource PlayAudioFromResource (string audioPath)
        {
            return PlayAudioFromResource (audioPath, null);
        }
        
        public AudioSource PlayAudioFromResource (string audioPath, Action onStoppedPlaying)
        {
	        AudioClip clip = GetAudioClipFromResource (audioPath);
	        // Returns null when the clip can't be loaded. Otherwise the callback, if given, runs
	        // once the source stops playing.
	        return clip == null ? null : PlayAudio (clip, onStoppedPlaying);
        }

        public AudioSource PlayPrivateAudioFromResource(string audioPath)
        {
            AudioClip clip = GetAudioClipFromResource (audioPath);
            return clip == null ? null : PlayPrivateAudio (clip);
        }

        public AudioSource FadeInAudioFromResource(string audioPath, float fadeDuration)
        {
            AudioClip clip = GetAudioClipFromResource(audioPath);
            if (clip == null) return null;

            // A private source can't be taken by other play calls during the fade, and it stays
            // reserved until it is released.
            var source = InternPlayAudio(clip, true, null);
            source.volume = 1; //instant but yeah setting volume kinda instant..
            // FadeInAudio pauses the source, and its routine then reads this volume of 1 as the
            // end volume and ramps up from 0.
            FadeInAudio(source, fadeDuration);
            return source;
        }

[Obsolete("Use PlayAudioFromResource or PlayPrivateAudioFromResource for a private audio source")]
        public AudioSource PlayAudioFromResource(string audioPath, bool privateSource)
        {
            AudioClip clip = GetAudioClipFromResource(audioPath);
            if (clip == null)
                return null;

            return privateSource ? PlayPrivateAudio(clip) : PlayAudio(clip);
        }

        public AudioSource PlayAudio(AudioClip clip) { return PlayAudio (clip, null); }

        public AudioSource PlayAudio(AudioClip clip, Action onStoppedPlaying)
        {
            return InternPlayAudio(clip, false, onStoppedPlaying);
        }

        public AudioSource PlayPrivateAudio(AudioClip clip)
        {
            return InternPlayAudio(clip, true, null);
        }
        
        [Obsolete("Use PlayAudio or PlayPrivateAudio for a private audio source")]
        public AudioSource PlayAudio(AudioClip clip, bool privateSource)
        {
            return InternPlayAudio(clip, privateSource, null);
        }

        public void StopAudio(AudioClip clip)
        {
            // Stops each pooled source that currently holds the clip; the background source is
            // left alone.
            for (int i = 0; i < audioObjects.Count; i++)
            {
                if (audioObjects[i].Source.clip == clip)
                {
                    StopAudio (audioObjects[i].Source);
                }
            }
        }

        public void StopAudio(AudioSource source)
        {
            if (source == null) return;
            
            source.Stop();
            // Clearing the callbacks means a stop through here never fires onStoppedPlaying, and
            // the entry becomes reusable unless it is private.
            var found = audioObjects.FindAll(obj => obj.Source == source);
            foreach (var obj in found)
            {
                obj.onStoppedPlaying = null;
            }
        }

        public AudioSource FadeInAudio(AudioSource source, float duration)
        {
	        if (source == null) return null; //too bad

            // Pausing right away keeps the source silent during the frame that FadeInRoutine waits
            // before reading the volume.
            source.Pause();
	        StartCoroutine (FadeInRoutine(source, duration));
	        return source;
        }
  
        private IEnumerator FadeInRoutine(AudioSource source, float duration)
        {
            yield return null; //wait for stuff.
            var endVolume = source.volume;
            source.Play();
       
            var progress = 0f;
            // progress grows by deltaTime / duration each frame, so a 0.5 s fade at 60 fps takes
            // about 30 steps. A duration of 0 makes progress infinite after one step.
            while(progress <= 1f)
            {
                source.volume = Mathf.Lerp(0f, endVolume, progress);
                yield return null;
                progress += Time.deltaTime / duration;
            }
       
            // Sets the exact end volume, because the last Lerp step can stop short of it.
            source.volume = endVolume;
        }
   
        public AudioSource FadeOutAudio(AudioSource source, float duration)
        {
            if (source == null) return null; //too bad

            // The fade ends by removing the source from the pool and destroying it, after which
            // the returned reference can no longer be used.
            StartCoroutine (FadeOutRoutine(source, duration));
		    return source;
        }

        private IEnumerator FadeOutRoutine(AudioSource source, float duration)
        {
            var originalVolume = source.volume;
            
            var progress = 0f;
            while(progress <= 1f)
            {
                source.volume = Mathf.Lerp(originalVolume, 0f, progress );
                yield return null;
		        progress += Time.deltaTime / duration;
            }

            audioObjects.RemoveAll (obj => obj.Source == source);
            Destroy (source);
        }

        public void StopAudio() {
            for (int i = 0; i < audioObjects.Count; i++) {
                StopAudio (audioObjects[i].Source);
            }
        }
        
        public void StopAudioPublic() {
            // Stops only sources that aren't marked private; private ones keep playing.
            for (int i = 0; i < audioObjects.Count; i++) {
                if (!audioObjects[i].isPrivate) 
                    StopAudio (audioObjects[i].Source);
            }
        }

        [Obsolete("Use StopAudio instead because its the same")]
        public void StopForegroundAudio() {
            for (int i = 0; i < audioObjects.Count; i++) {
                if (audioObjects[i].Source != backgroundPlayer) {
                    StopAudio (audioObjects[i].Source);
                }
            }
        }

        AudioSource InternPlayAudio(AudioClip clip, bool privateSource, Action onStoppedPlaying)
        {
            // Takes the first reusable entry in list order. If none exists, it adds a new
            // AudioSource component to the manager's GameObject and pools it.
            var obj = audioObjects.Find(x => x.CanBeReused);
            if (obj == null)
            {
                AudioSource source = instance.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                
                obj = new AudioObject(source);
                audioObjects.Add(obj);
            }

            // SetNewClip resets volume, mute, loop and spatial blend, so settings from an earlier
            // caller don't carry over.
            SetNewClip(obj.Source, clip);
            obj.isPrivate = privateSource;
            obj.onStoppedPlaying = onStoppedPlaying;
            obj.Source.Play();

            if(onStoppedPlaying != null)
                StartCoroutine(UpdateAudioObject(obj));
            
            return obj.Source;
        }

        private IEnumerator UpdateAudioObject(AudioObject audioObj)
        {
            // isPlaying is also false for a paused source, so pausing ends this wait and fires the
            // callback.
            while (audioObj.Source.isPlaying)
            {
                yield return (null);
            }

            // StopAudio may have cleared the callback in the meantime, in which case nothing is
            // invoked.
            if (audioObj.onStoppedPlaying != null)
            {
                audioObj.onStoppedPlaying.Invoke();
            }

            // Clearing the callback lets CanBeReused become true for this entry again.
            audioObj.onStoppedPlaying = null;
        }

        public AudioClip GetAudioClipFromResource(string audioPath)
        {
            if (string.IsNullOrEmpty(audioPath))
            {
                Debug.LogWarning("AudioManager::PlayAudioFromResource - parameter audioPath is null or empty.");
                return null;
            }
            
            // Resources.Load takes a path relative to a Resources folder, without the file
            // extension; a missing or non-audio asset gives null.
            AudioClip audioClip = Resources.Load(audioPath) as AudioClip;
            if (audioClip == null)
            {
                Debug.LogWarning("AudioManager::PlayAudioFromResource - audio resource '" + audioPath + "' not found.");
            }
            return audioClip;
        }

        AudioClip[] GetAudioClipsFromResourceFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                Debug.LogWarning("AudioManager::PlayRandomAudioFromFolder - parameter folder is null or empty.");
                return null;
            }
            // An empty result becomes null, so callers check for both null and zero length.
            var clips = Resources.LoadAll<AudioClip>(folder);
            if (clips.Length == 0)
            {
                Debug.LogWarning("AudioManager::PlayRandomAudioFromFolder - no audio resources found in folder '" + folder + "'.");
                return null;
            }

            return clips;
        }

        private void SetNewClip(AudioSource audioSource, AudioClip clip)
        {
            if (audioSource == null)
                return;

            // Every clip starts at full volume, not looping, fully 2D and with the manager's
            // current mute state.
            audioSource.volume = 1f;
            audioSource.mute = mute;
            audioSource.loop = false;
            audioSource.spatialBlend = 0f;
            audioSource.clip = clip;
        }

        public void RemoveAudioSource(AudioSource source)
        {
            if (source == null) return;

            // Unlike StopAudio, this drops the entry from the pool and destroys the component.
            audioObjects.RemoveAll(obj => obj.Source == source);
            Destroy (source);
        }

        public void ReleaseAudioSource(AudioSource source)
        {
            if (source == null) return;

            // Each matching entry is stopped and its private flag cleared, which returns it to the
            // pool.
            List<AudioObject> found = audioObjects.FindAll(obj => obj.Source == source);
            foreach (AudioObject obj in found)
            {
                obj.Release();
            }
        }

        public void Unmute()
        {
            Mute = false;
        }

        static bool sShuttingDown = false;

        private void OnDestroy()
        {
            sShuttingDown = true;
        }
    }
}
