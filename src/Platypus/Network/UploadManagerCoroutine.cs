/*
 * An empty MonoBehaviour whose only purpose is to host coroutines on a GameObject.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class UploadManagerCoroutine : MonoBehaviour
    {
        public UploadManagerCoroutine()
        {

        }
    }
}
