/*
 * Collects sprite draw calls as quads and turns runs of quads that share a texture into pooled
 * Unity meshes, which are then submitted for rendering. A caller calls Begin, then any of the Draw
 * overloads, then End. Each Draw takes a pooled SpriteBatchItem and fills it with four vertices,
 * four UVs, a color and the image. End can sort the items, splits them wherever the texture
 * changes, and fills one mesh per run through DrawMesh. Each of those meshes is added to the
 * static UsedMeshes list, which every instance shares, so DrawAll submits them and Reset hands
 * them back to the pool.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using UnityEngine;
using Color = UnityEngine.Color;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;

public class SpriteBatch
{
    /// <summary>
    /// Returns every mesh in use to the pool and drops its texture reference, so the pooled
    /// material does not keep the old texture. The list is cleared after the loop because it cannot
    /// be changed while it is being enumerated.
    /// </summary>
    public static void Reset()
    {
        foreach (SpriteBatchMesh spriteBatchMesh in SpriteBatchMesh.UsedMeshes)
        {
            SpriteBatchMesh.MeshPool.ReleaseObject(spriteBatchMesh);
            spriteBatchMesh.Material.mainTexture = null;
        }
        SpriteBatchMesh.UsedMeshes.Clear();
    }

    /// <summary>
    /// Render queues start at 3000 plus the mesh count and rise in list order. With 3 meshes they
    /// get 3003, 3004 and 3005, so meshes added later are drawn later. Each mesh is drawn with an
    /// identity matrix on the layer it stored.
    /// </summary>
    public static void DrawAll()
    {
        int index = SpriteBatchMesh.UsedMeshes.Count;
        Matrix4x4 identity;
        foreach (var mesh in SpriteBatchMesh.UsedMeshes)
        {
            identity = Matrix4x4.identity;
            mesh.Material.renderQueue = 3000 + index;
            UnityEngine.Graphics.DrawMesh(mesh.Mesh, identity, mesh.Material, mesh.Layer);
            index++;
        }
    }

    public SpriteBatch()
    {
    }

    /// <summary>
    /// Stores the settings that Draw uses to map depth and that End uses to sort and to tag meshes
    /// with a layer.
    /// </summary>
    public void Begin(bool sortByDepth, int layer)
    {
        this.sortByDepth = sortByDepth;
        this.layer = layer;
    }

    public void End()
    {
        // An empty batch takes no mesh and draws nothing.
        if (this.items.Count == 0)
            return;
        if (this.sortByDepth)
            this.items.Sort((SpriteBatchItem x, SpriteBatchItem y) => y.CompareDepthTexture(x));

        SpriteBatchMesh mesh = null;
        var startPos = 0;
        SpriteBatchItem spriteBatchItem = null;
        var index = 0;
        for (; index < this.items.Count; index++)
        {
            spriteBatchItem = this.items[index];
            // When the texture changes, items startPos to index-1 are written into the current
            // mesh and a new run starts at index. With textures A, A, B, the run [0,2) goes to
            // mesh A here, and [2,3) goes to a new mesh after the loop.
            if(mesh != null && spriteBatchItem.Image.Texture != mesh.Texture)
            {
                this.DrawMesh(mesh, startPos, index);
                mesh = null;
                startPos = index;
            }
            if(mesh == null)
            {
                // Each run gets a fresh pooled mesh and registers it in UsedMeshes so that DrawAll
                // and Reset can reach it.
                mesh = SpriteBatchMesh.MeshPool.ObtainObject();
                SpriteBatchMesh.UsedMeshes.Add(mesh);

                mesh.Texture = spriteBatchItem.Image.Texture;
                mesh.Material.mainTexture = mesh.Texture;
                mesh.Layer = this.layer;
            }
        }
        // When the loop ends, index equals items.Count, and the last run was never written inside
        // the loop, so it is written here.
        if (index > startPos)
        {
            DrawMesh(mesh, startPos, index);
        }
        // Items return to their pool only after every run is written, because DrawMesh reads them
        // from items.
        foreach (SpriteBatchItem spriteBatchItem1 in this.items)
        {
            spriteBatchItem = spriteBatchItem1;
            SpriteBatchItem.Pool.ReleaseObject(spriteBatchItem);
        }
        this.items.Clear();
    }

    private void DrawMesh(SpriteBatchMesh mesh, int startPos, int endPos)
    {
        // Holds the number of sprites in the run. Four vertices, UVs and colors are written per
        // sprite, starting at vertIndex.
        int vertCount = endPos - startPos;

        MeshBuffer meshBuffer = MeshBuffer.GetBuffer(vertCount);

        var vertIndex = 0;
        for (var i = startPos; i < endPos; i++)
        {
            SpriteBatchItem item = this.items[i];

            // Draw lays out the corners as 0 right-bottom, 1 right-top, 2 left-bottom and 3
            // left-top. A horizontal flip swaps the right and left UVs (0 with 2, 1 with 3), and
            // it changes the item's own UV array.
            if ((item.SpriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
            {
                var temp = item.UVs[2];
                item.UVs[2] = item.UVs[0];
                item.UVs[0] = temp;

                temp = item.UVs[3];
                item.UVs[3] = item.UVs[1];
                item.UVs[1] = temp;
            }

            // A vertical flip swaps the bottom and top UVs (0 with 1, 2 with 3). When both flags
            // are set, both swaps happen.
            if ((item.SpriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
            {
                var temp = item.UVs[1];
                item.UVs[1] = item.UVs[0];
                item.UVs[0] = temp;

                temp = item.UVs[3];
                item.UVs[3] = item.UVs[2];
                item.UVs[2] = temp;
            }
            // Vertices and UVs are copied to slot vertIndex, and the four color writes that follow
            // move vertIndex on by 4 for the next sprite.
            Array.Copy(item.Vertices, 0, meshBuffer.Vertices, vertIndex, 4);
            Array.Copy(item.UVs, 0, meshBuffer.UVs, vertIndex, 4);
            meshBuffer.Colors[vertIndex++] = item.Color;
            meshBuffer.Colors[vertIndex++] = item.Color;
            meshBuffer.Colors[vertIndex++] = item.Color;
            meshBuffer.Colors[vertIndex++] = item.Color;
        }

        mesh.Mesh.vertices = meshBuffer.Vertices;
        mesh.Mesh.colors32 = meshBuffer.Colors;
        mesh.Mesh.uv = meshBuffer.UVs;
        // The triangle indices come from the buffer unchanged; only vertices, colors and UVs are
        // rebuilt per run.
        mesh.Mesh.triangles = meshBuffer.Triangles;
    }

    public void Draw(PixelEngine.PixImage image, float x, float y, float depth, PixelEngine.PixColor color, float scale, SpriteEffects spriteEffects)
    {
        // The source rectangle covers the whole image, from (0,0) to its Width by Height.
        var srcRectangle = new Rectangle(0, 0, image.Width, image.Height);

        this.Draw(image, x, y, ref srcRectangle, depth, color, scale, spriteEffects);
    }

    public void Draw(PixelEngine.PixImage image, float x, float y, ref Rectangle srcRectangle, float depth, PixelEngine.PixColor color, float scale, SpriteEffects spriteEffects)
    {
        if (!sortByDepth)
        {
            depth = 0;
        }
        else
        {
            // Without sorting, depth is forced to 0. With sorting, depth is mapped into the
            // camera's clip range and scaled by 0.99 so that depth 1 stays just short of the far
            // plane. For example, near 0.3, far 1000 and depth 0.5 give 0.3 + 999.7 * 0.5 * 0.99 ≈
            // 495.15.
            depth = Camera.main.nearClipPlane + (Camera.main.farClipPlane - Camera.main.nearClipPlane) * depth * 0.99f;
        }

        SpriteBatchItem spriteBatchItem = SpriteBatchItem.Pool.ObtainObject();

        // U is (XOffset + edge) / ActualWidth. V is flipped because source rows count from the top
        // while V counts from the bottom. For example, ActualHeight 256, YOffset 0 and Bottom 32
        // give V = 224 / 256 = 0.875.
        spriteBatchItem.UVs[0] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[1] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[2] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[3] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );


        // Screen y is flipped: ScreenHeight - y is the top edge and the scaled height is
        // subtracted to get the bottom. For example, ScreenHeight 480, y 10, height 32 and scale 2
        // give top 470 and bottom 406.
        spriteBatchItem.Vertices[0] =
            new Vector3(x + srcRectangle.Width * scale,
                        PixelEngine.PixGame.Instance.ScreenHeight - y - srcRectangle.Height * scale,
                depth);


        spriteBatchItem.Vertices[1] = new Vector3(x + srcRectangle.Width * scale, PixelEngine.PixGame.Instance.ScreenHeight - y, depth);



        spriteBatchItem.Vertices[2] = new Vector3(x, PixelEngine.PixGame.Instance.ScreenHeight - y - srcRectangle.Height * scale, depth);


        spriteBatchItem.Vertices[3] = new Vector3(x, PixelEngine.PixGame.Instance.ScreenHeight - y, depth);
        // Converts each 0–255 channel to the 0–1 range that Unity's Color uses.
        spriteBatchItem.Color = new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

        spriteBatchItem.SpriteEffects = spriteEffects;
        spriteBatchItem.Image = image;
        spriteBatchItem.Depth = depth;

        items.Add(spriteBatchItem);
    }

    /// <summary>
    /// Works like the overload above, except that the position and size come from destRectangle
    /// (its Width and Height times scale). srcRectangle only picks the UVs.
    /// </summary>
    public void Draw(PixelEngine.PixImage image, ref Rectangle destRectangle, ref Rectangle srcRectangle, float depth, PixelEngine.PixColor color, float scale, SpriteEffects spriteEffects)
    {
        if (!sortByDepth)
        {
            depth = 0;
        }
        else
        {
            depth = Camera.main.nearClipPlane + (Camera.main.farClipPlane - Camera.main.nearClipPlane) * depth * 0.99f;
        }

        SpriteBatchItem spriteBatchItem = SpriteBatchItem.Pool.ObtainObject();

        spriteBatchItem.UVs[0] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[1] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[2] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[3] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );

        spriteBatchItem.Vertices[0] =
            new Vector3(destRectangle.X + destRectangle.Width * scale,
                        PixelEngine.PixGame.Instance.ScreenHeight - destRectangle.Y - destRectangle.Height * scale,
                depth);


        spriteBatchItem.Vertices[1] = new Vector3(destRectangle.X + destRectangle.Width * scale, PixelEngine.PixGame.Instance.ScreenHeight - destRectangle.Y, depth);



        spriteBatchItem.Vertices[2] = new Vector3(destRectangle.X, PixelEngine.PixGame.Instance.ScreenHeight - destRectangle.Y - destRectangle.Height * scale, depth);


        spriteBatchItem.Vertices[3] = new Vector3(destRectangle.X, PixelEngine.PixGame.Instance.ScreenHeight - destRectangle.Y, depth);

        spriteBatchItem.Color = new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

        spriteBatchItem.SpriteEffects = spriteEffects;
        spriteBatchItem.Image = image;
        spriteBatchItem.Depth = depth;

        this.items.Add(spriteBatchItem);
    }

    public void Draw(PixelEngine.PixImage image, float x, float y, float depth, PixelEngine.PixColor color, float rotation, Microsoft.Xna.Framework.Vector2 origin, SpriteEffects spriteEffects)
    {
        // Draws the whole image rotated, using a source rectangle of its full size.
        Rectangle srcRectangle = new Rectangle(0, 0, image.Width, image.Height);
        this.Draw(image, x, y, ref srcRectangle, depth, color, rotation, origin, spriteEffects);
    }

    /// <summary>
    /// The rotated path applies no scale. Each corner is rotated around the origin and then placed
    /// relative to (x, ScreenHeight - y).
    /// </summary>
    public void Draw(PixelEngine.PixImage image, float x, float y, ref Rectangle srcRectangle, float depth, PixelEngine.PixColor color, float rotation, Microsoft.Xna.Framework.Vector2 origin, SpriteEffects spriteEffects)
    {

        if (!sortByDepth)
        {
            depth = 0;
        }
        else
        {
            depth = Camera.main.nearClipPlane + (Camera.main.farClipPlane - Camera.main.nearClipPlane) * depth * 0.99f;
        }

        SpriteBatchItem spriteBatchItem = SpriteBatchItem.Pool.ObtainObject();

        spriteBatchItem.UVs[0] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[1] = new Vector2(
            (float)(image.XOffset + srcRectangle.Right) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[2] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Bottom)) / (float)image.ActualHeight
            );

        spriteBatchItem.UVs[3] = new Vector2(
            (float)(image.XOffset + srcRectangle.Left) / (float)image.ActualWidth,
            (float)(image.ActualHeight - (image.YOffset + srcRectangle.Top)) / (float)image.ActualHeight
            );

        // The sine and cosine go into fields because RotatePoint reads them, so they must be set
        // before the four corner calls below.
        s = Mathf.Sin(rotation);
        c = Mathf.Cos(rotation);

        // Corners are passed as offsets from the unrotated top-left: 0 or Width across, and 0 or
        // -Height down, which is negative because y is flipped.
        spriteBatchItem.Vertices[0] = RotatePoint(x, srcRectangle.Width, PixelEngine.PixGame.Instance.ScreenHeight - y, -srcRectangle.Height, depth, origin);


        spriteBatchItem.Vertices[1] = RotatePoint(x, srcRectangle.Width, PixelEngine.PixGame.Instance.ScreenHeight - y, 0, depth, origin);



        spriteBatchItem.Vertices[2] = RotatePoint(x, 0, PixelEngine.PixGame.Instance.ScreenHeight - y, -srcRectangle.Height, depth, origin);


        spriteBatchItem.Vertices[3] = RotatePoint(x, 0, PixelEngine.PixGame.Instance.ScreenHeight - y, 0, depth, origin);

        spriteBatchItem.Color = new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

        spriteBatchItem.SpriteEffects = spriteEffects;
        spriteBatchItem.Image = image;
        spriteBatchItem.Depth = depth;

        items.Add(spriteBatchItem);

    }

    /// <summary>
    /// Shifts the corner by the origin, adding origin.Y because screen y is flipped, rotates it
    /// using c and s, then adds the anchor. With rotation 0 and origin (16,16), corner (0,0)
    /// becomes (-16,16) from the anchor, so the sprite's origin pixel lands on the anchor.
    /// </summary>
    private Vector3 RotatePoint(float xOffset, float x, float yOffset, float y, float depth, Microsoft.Xna.Framework.Vector2 origin)
    {
        x -= origin.X;
        y += origin.Y;

        float dx = x * c - y * s;
        float dy = x * s + y * c;

        return new Vector3(dx + xOffset, dy + yOffset, depth);
    }

    /// <summary>
    /// Quads added by Draw wait here until End writes them into meshes and returns them to the
    /// pool.
    /// </summary>
    private List<SpriteBatchItem> items = new List<SpriteBatchItem>();
    private int layer;
    private bool sortByDepth;
    /// <summary>
    /// Sine and cosine of the current rotation, set by the rotated Draw and read by RotatePoint.
    /// </summary>
    private float s;
    private float c;
}
