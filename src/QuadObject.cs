/*
 * Draws a single textured, vertex-coloured quad on its GameObject by adding a MeshRenderer and
 * MeshFilter and writing four-entry arrays into the filter's mesh. Initialize has to be called
 * before any setter, since it creates the components, loads the transparent material and allocates
 * the arrays the setters fill.
 */
using UnityEngine;

namespace PixelEngine
{
	public class QuadObject : MonoBehaviour
	{
		/// <summary>
		/// This index order expects the vertices as top-left, top-right, bottom-left, bottom-right,
		/// matching the slots the setters write.
		/// </summary>
		private static int[] triangles = new int[] { 2, 1, 0, 3, 1, 2 };
		private bool setTriangles = false;

		private MeshRenderer meshRenderer;
		private MeshFilter meshFilter;
		private Mesh mesh;

		private Vector3[] vertices;
		private Color[] colors;
		private Vector2[] uvs;

		public QuadObject()
		{
		}

		public void Initialize()
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshFilter = gameObject.AddComponent<MeshFilter>();
			mesh = meshFilter.mesh;
			meshRenderer.material = Resources.Load("TextureMaterialTransparent") as Material;
			vertices = new Vector3[4];
			colors = new Color[4];
			uvs = new Vector2[4];
		}

		public void SetTexture(Texture texture)
		{
			meshRenderer.material.mainTexture = texture;
		}

		public void SetVertices(Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft, Vector3 bottomRight)
		{
			vertices[0] = topLeft;
			vertices[1] = topRight;
			vertices[2] = bottomLeft;
			vertices[3] = bottomRight;
			mesh.vertices = vertices;
			// The triangles are assigned once, after the first vertices exist, because Unity
			// rejects indices that point past the mesh's vertex count.
			if (!setTriangles)
			{
				mesh.triangles = triangles;
				setTriangles = true;
			}
			mesh.RecalculateBounds();
		}

		public void SetUVs(Vector2 topLeft, Vector2 topRight, Vector2 bottomLeft, Vector2 bottomRight)
		{
			uvs[0] = topLeft;
			uvs[1] = topRight;
			uvs[2] = bottomLeft;
			uvs[3] = bottomRight;
			mesh.uv = uvs;
		}

		public void SetColors(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
		{
			colors[0] = topLeft;
			colors[1] = topRight;
			colors[2] = bottomLeft;
			colors[3] = bottomRight;
			mesh.colors = colors;
		}
	}
}
