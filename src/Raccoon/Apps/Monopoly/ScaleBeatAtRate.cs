/*
 * Eases this object's local scale toward a target scale on each DoPulse call.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class ScaleBeatAtRate : MonoBehaviour
	{
		private Transform _transform;

		private void Awake()
		{
			_transform = transform;
		}


		public void DoPulse(Vector3 scale)
		{
			// Closes a deltaTime share of the gap: scale 1 toward 2 at 0.02s gives 1.02.
			_transform.localScale = Vector3.Lerp(_transform.localScale, scale, Time.deltaTime);
		}
	}
}
