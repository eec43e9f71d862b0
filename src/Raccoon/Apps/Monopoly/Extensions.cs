/*
 * Two scene helpers: one destroys every child of a GameObject, and the other returns the
 * GameObject of each collider hit by a ray cast from the main camera through a screen point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public static class Extensions
	{
		public static void RemoveAllChildren( GameObject obj )
		{
			List<GameObject> list = new List<GameObject>();

			foreach (Transform child in obj.transform)
				list.Add( child.gameObject );

			list.ForEach( child => Object.Destroy( child ) );
		}

		public static GameObject[] getPickObject(Vector3 screenpos){
			Ray ray	= Camera.main.ScreenPointToRay(screenpos);
			RaycastHit[] hits = Physics.RaycastAll(ray);
			GameObject[] list = new GameObject[hits.Length];
			for (int i = 0; i < hits.Length; i++) {
				list [i] = hits [i].collider.gameObject;
			} 
			return list;
		}
	}
}
