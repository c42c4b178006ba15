/*
 * Pairs a dynamic Mesh with its own copy of the TextureMaterial resource, with instances drawn
 * from MeshPool. Initialize clears the mesh so a pooled instance starts empty before reuse.
 */
using System.Collections.Generic;
using PixelEngine;
using UnityEngine;

class SpriteBatchMesh : IInitializable
{
	public Texture2D Texture{ get;set;}
	public Material Material{ get; set; }
	public Mesh Mesh{ get;set;}

	public int Layer{ get;set;}

	public static ObjectPool<SpriteBatchMesh> MeshPool = new ObjectPool<SpriteBatchMesh>();
	public static List<SpriteBatchMesh> UsedMeshes = new List<SpriteBatchMesh>();

	public SpriteBatchMesh()
	{
		Mesh = new Mesh();
		Mesh.MarkDynamic();
		Material = new Material(Resources.Load("TextureMaterial") as Material);
	}

	public void Initialize()
	{
		Mesh.Clear();
	}
}
