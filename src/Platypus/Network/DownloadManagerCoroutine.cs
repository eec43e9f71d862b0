/*
 * An empty MonoBehaviour with no members of its own, usable as a coroutine host.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
	public class DownloadManagerCoroutine : MonoBehaviour
	{}
}
