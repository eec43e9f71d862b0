/*
 * Runs the winner celebration: StartFireWorks starts five endless spawn loops and a soundtrack
 * sequence, and StopFireworks ends them all. Each loop waits 1 to 3 seconds, then spawns a tinted
 * particle burst at a random point between two marker transforms; the burst is parented here and
 * destroyed after its duration. The static Instance points to the copy that woke most recently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalvanor.Thylacine.Commons.Managers;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class FireWorks : MonoBehaviour
    {
        public static FireWorks Instance;

        [SerializeField] private ParticleSystem _fireWorkParticle = null;
        [SerializeField] private Transform _leftTop = null;
        [SerializeField] private Transform _rightBottom = null;
        [SerializeField] private Color[] _possibleColors = null;

        /// <summary>
        /// The crackle audio source is null until AudioRoutine starts it, and StopFireworks treats
        /// it as the sign that the show began.
        /// </summary>
        private AudioSource _fireworks;

        private void Awake()
        {
            Instance = this;
        }

        public void StartFireWorks()
        {
            StartCoroutine(FireworksRoutine());
            StartCoroutine(FireworksRoutine());
            StartCoroutine(FireworksRoutine());
            StartCoroutine(FireworksRoutine());
            StartCoroutine(FireworksRoutine());
            StartCoroutine(AudioRoutine());
        }

        private IEnumerator AudioRoutine()
        {
            AudioManager.Instance.StopAudio();
            AudioManager.Instance.StopBackgroundAudio();
            AudioManager.Instance.PlayAudioFromResource("Sounds/winner");
            _fireworks = AudioManager.Instance.PlayAudioFromResource("Sounds/winner_fireworks");
            // After 10 s the crackle fades out over 3 s while the ambient track is restarted at
            // 0.4 volume.
            yield return new WaitForSeconds(10f);
            AudioManager.Instance.FadeOutAudio(_fireworks, 3f);
            StartBackgroundPlayer();
        }

        private void StartBackgroundPlayer()
        {
            AudioManager.Instance.FadeInAudio(AudioManager.Instance.PlayBackgroundAudioFromResource("Sounds/ambient_soundtrack_GOL"), 3f);
            AudioManager.Instance.BackgroundPlayer.volume = 0.4f;
        }

        public IEnumerator FireworksRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(1f, 3f));

                var loc = _leftTop.localPosition;
                // x and y are drawn between the two markers' local coordinates and z stays 0, so
                // bursts lie in this object's plane.
                Vector3 newLocation = new Vector3(Random.Range(loc.x, _rightBottom.localPosition.x), Random.Range(_leftTop.localPosition.y, _rightBottom.localPosition.y), 0);
                SpawnParticleSystem(newLocation, _possibleColors[Random.Range(0, _possibleColors.Length)]);
            }
        }

        private void SpawnParticleSystem(Vector3 location, Color col)
        {
            //spawn particle system
            var fireWorkClone = Instantiate(_fireWorkParticle, transform.position + location, Quaternion.identity);
            // The tint goes on the root system and every child system, so the whole burst shares
            // one color.
            fireWorkClone.startColor = col;
            var systems = fireWorkClone.GetComponentsInChildren<ParticleSystem>();
            foreach (var s in systems)
            {
                s.startColor = col;
            }
            fireWorkClone.transform.SetParent(transform);
            fireWorkClone.transform.localPosition = location;
            fireWorkClone.transform.localEulerAngles = Vector3.zero;
            fireWorkClone.Play();

            Destroy(fireWorkClone.gameObject, fireWorkClone.duration);
        }

        /// <summary>
        /// Returns early if the audio sequence never ran. Otherwise it stops every coroutine on
        /// this component, including the spawn loops and any pending audio wait, and stops the
        /// crackle.
        /// </summary>
        public void StopFireworks()
        {
            if (_fireworks == null)
                return;
            
            StopAllCoroutines();
            AudioManager.Instance.StopAudio(_fireworks);
        }
    }
}
