/*
 * Describes one queued sprite: its image, depth, tint, flip effects, and the four UVs and vertices
 * of its quad, with a shared pool for reuse.
 */
using System;
using PixelEngine;
using UnityEngine;

class SpriteBatchItem : IInitializable
{
	public PixImage Image { get; set; }
	public float Depth { get; set; }
	public Color32 Color;
	public Microsoft.Xna.Framework.Graphics.SpriteEffects SpriteEffects;

	public Vector2[] UVs = new Vector2[4];
	public Vector3[] Vertices = new Vector3[4];

	public static ObjectPool<SpriteBatchItem> Pool = new ObjectPool<SpriteBatchItem>(100);

	public SpriteBatchItem()
	{
	}

	public void Initialize()
	{
	}

	/// <summary>
	/// Orders by depth first and, at equal depth, by the texture's hash code, so items sharing a
	/// texture end up next to each other.
	/// </summary>
	public int CompareDepthTexture(SpriteBatchItem other)
	{
		if (other.Depth != Depth)
		{
			return Depth.CompareTo(other.Depth);
		}

		return Image.Texture.GetHashCode().CompareTo(other.Image.Texture.GetHashCode());
	}
}
