/*
 * Builds a flat nine-slice mesh from the editor context menu: a width by height rectangle centred
 * on the origin, whose outer band of thickness border maps to a uvBorder margin of the texture.
 * The object needs a MeshFilter.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
	public class ninegrid : MonoBehaviour {

		public float width = 10;
		public float height = 10;
		public float border = 1;

		public float uvBorder = 0.1f;

		[ContextMenu("make mesh")]
		public void MakeMesh()
		{
			Mesh mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;

			// Vertices 0 to 3 are the outer corners and 4 to 7 the inner corners, both clockwise
			// from top-left. Vertices 8 to 15 are where the border lines meet the outer edge,
			// clockwise from the top.
			Vector3[] vertices = new Vector3[]{
				new Vector3(-width/2,height/2,0),
				new Vector3(width/2,height/2,0),
				new Vector3(width/2,-height/2,0),
				new Vector3(-width/2,-height/2,0),
				new Vector3(-(width/2 - border),height/2 - border,0),
				new Vector3(width/2 - border,height/2 - border,0),
				new Vector3(width/2 - border,-(height/2 - border),0),
				new Vector3(-(width/2 - border),-(height/2 - border),0),
				new Vector3(-(width/2 - border),height/2,0),
				new Vector3(width/2 - border,height/2,0),
				new Vector3(width/2,height/2 - border,0),
				new Vector3(width/2,-(height/2 - border),0),

				new Vector3(width/2 - border,-height/2,0),
				new Vector3(-(width/2 - border),-height/2,0),
				new Vector3(-(width/2),-(height/2 - border),0),
				new Vector3(-(width/2),height/2 - border,0),
			};

			mesh.vertices = vertices;

			// The UVs follow the same order. With width 10, border 1 and uvBorder 0.1, the 1-unit
			// band spans exactly 10% of the texture on each side.
			Vector2[] uvs = new Vector2[]{
				new Vector2(0,1),
				new Vector2(1,1),
				new Vector2(1,0),
				new Vector2(0,0),
				new Vector2(uvBorder,1-uvBorder),
				new Vector2(1-uvBorder,1-uvBorder),
				new Vector2(1-uvBorder,uvBorder),
				new Vector2(uvBorder,uvBorder),
				new Vector2(uvBorder,1),
				new Vector2(1-uvBorder,1),
				new Vector2(1,1-uvBorder),
				new Vector2(1,uvBorder),
				new Vector2(1-uvBorder,0),
				new Vector2(uvBorder,0),
				new Vector2(0,uvBorder),
				new Vector2(0,1-uvBorder),
			};

			mesh.uv = uvs;

			// Eighteen triangles, two per cell, cover the nine cells; the last two form the centre
			// from inner corners 4 to 7.
			int[] triangles = new int[]{
				0,8,15,
				15,8,4,
				8,9,4,
				4,9,5,
				9,1,5,
				5,1,10,
				5,10,6,
				6,10,11,
				6,11,12,
				12,11,2,
				7,6,13,
				13,6,12,
				14,7,3,
				3,7,13,
				15,4,14,
				14,4,7,
				4,5,7,
				7,5,6
			};
			mesh.triangles = triangles;
		}

	}
}
