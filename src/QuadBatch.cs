using System.Collections.Generic;
using UnityEngine;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace PixelEngine
{
	/// <summary>
	/// Gathers the quads drawn with one texture into one Unity mesh on the 3D layer. As with
	/// SpriteBatch, the host calls Reset at the start of a frame, which empties every batch, and
	/// DrawAll at its end, which hands each batch that got quads to Unity. The mesh stays as drawn
	/// until the next Reset, because Unity renders it after DrawMesh returns.
	/// </summary>
	public class QuadBatch
	{
		static Dictionary<Texture2D, QuadBatch> batches = new Dictionary<Texture2D, QuadBatch>();

		Mesh mesh;
		Material material;
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color32> colors = new List<Color32>();
		List<int> triangles = new List<int>();

		QuadBatch(Texture2D texture)
		{
			mesh = new Mesh();
			mesh.MarkDynamic();
			material = new Material(Resources.Load("TextureMaterial") as Material);
			material.mainTexture = texture;
		}

		/// <summary>
		/// One batch per texture, so images cut from one sheet share a batch.
		/// </summary>
		public static QuadBatch GetQuadBatch(PixImage image)
		{
			QuadBatch batch;
			if (!batches.TryGetValue(image.Texture, out batch))
				batches[image.Texture] = batch = new QuadBatch(image.Texture);
			return batch;
		}

		public static void Reset()
		{
			foreach (QuadBatch batch in batches.Values)
			{
				batch.vertices.Clear();
				batch.uvs.Clear();
				batch.colors.Clear();
				batch.triangles.Clear();
			}
		}

		public static void DrawAll()
		{
			foreach (QuadBatch batch in batches.Values)
			{
				if (batch.vertices.Count == 0)
					continue;
				batch.mesh.Clear();
				batch.mesh.vertices = batch.vertices.ToArray();
				batch.mesh.uv = batch.uvs.ToArray();
				batch.mesh.colors32 = batch.colors.ToArray();
				batch.mesh.triangles = batch.triangles.ToArray();
				UnityEngine.Graphics.DrawMesh(batch.mesh, Matrix4x4.identity, batch.material, PixGame3DLayers.Layer3D);
			}
		}

		/// <summary>
		/// Draws the whole image on the quad.
		/// </summary>
		public void DrawQuad(PixImage image, Microsoft.Xna.Framework.Vector3 bottomLeft, PixColor blColor, Microsoft.Xna.Framework.Vector3 topLeft, PixColor tlColor, Microsoft.Xna.Framework.Vector3 topRight, PixColor trColor, Microsoft.Xna.Framework.Vector3 bottomRight, PixColor brColor)
		{
			DrawQuad(image, new Rectangle(0, 0, image.Width, image.Height), bottomLeft, blColor, topLeft, tlColor, topRight, trColor, bottomRight, brColor);
		}

		public void DrawQuad(PixImage image, Rectangle srcRectangle, Microsoft.Xna.Framework.Vector3 bottomLeft, PixColor blColor, Microsoft.Xna.Framework.Vector3 topLeft, PixColor tlColor, Microsoft.Xna.Framework.Vector3 topRight, PixColor trColor, Microsoft.Xna.Framework.Vector3 bottomRight, PixColor brColor)
		{
			// Corners 0-3 are bottom-left, top-left, top-right, bottom-right; the two triangles
			// wind as QuadObject's and MeshBuffer's do.
			int first = vertices.Count;
			triangles.AddRange(new int[] { first, first + 2, first + 1, first + 3, first + 2, first });
			AddCorner(image, bottomLeft, blColor, srcRectangle.Left, srcRectangle.Bottom);
			AddCorner(image, topLeft, tlColor, srcRectangle.Left, srcRectangle.Top);
			AddCorner(image, topRight, trColor, srcRectangle.Right, srcRectangle.Top);
			AddCorner(image, bottomRight, brColor, srcRectangle.Right, srcRectangle.Bottom);
		}

		/// <summary>
		/// The UV is taken as SpriteBatch takes it: offset into the texture, with v from its bottom.
		/// </summary>
		void AddCorner(PixImage image, Microsoft.Xna.Framework.Vector3 position, PixColor color, int x, int y)
		{
			vertices.Add(new Vector3(position.X, position.Y, position.Z));
			uvs.Add(new Vector2((float)(image.XOffset + x) / image.ActualWidth, (float)(image.ActualHeight - (image.YOffset + y)) / image.ActualHeight));
			colors.Add(new Color32(color.R, color.G, color.B, color.A));
		}
	}
}
