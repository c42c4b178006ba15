// Stands in for the Unity engine: textures that hold real pixels, materials and meshes.
// Nothing goes to a GPU; a mesh keeps copies of what is assigned, as the engine does.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Pixel format of a texture.
    /// </summary>
    public enum TextureFormat
    {
        ARGB32
    }

    /// <summary>
    /// How a texture is sampled between pixels.
    /// </summary>
    public enum FilterMode
    {
        Point
    }

    /// <summary>
    /// What a texture shows outside its edges.
    /// </summary>
    public enum TextureWrapMode
    {
        Clamp
    }

    /// <summary>
    /// Base of textures.
    /// </summary>
    public class Texture : Object
    {
        private protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>
    /// A 2D texture. Its pixels are stored row by row from the bottom row up.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : base(width, height)
        {
            pixels = new Color32[width * height];
        }

        /// <summary>
        /// Replaces every pixel; the array must hold width * height pixels, bottom row first.
        /// </summary>
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("Array size must be width * height.", nameof(colors));
            }
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Replaces every pixel, stored as 8 bits a channel.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            SetPixels32(Array.ConvertAll(colors, c => (Color32)c));
        }

        /// <summary>
        /// A copy of the pixels, bottom row first.
        /// </summary>
        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        /// <summary>
        /// Uploads the pixels to the GPU; the stand-in has none, so the pixels stay here.
        /// </summary>
        public void Apply()
        {
        }
    }

    /// <summary>
    /// How a mesh is drawn: its texture and its place in the render order.
    /// </summary>
    public class Material : Object
    {
        internal Material()
        {
        }

        /// <summary>
        /// A copy of source.
        /// </summary>
        public Material(Material source)
        {
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
        }

        public Texture mainTexture { get; set; }

        /// <summary>
        /// Meshes with a lower queue are drawn first.
        /// </summary>
        public int renderQueue { get; set; }
    }

    /// <summary>
    /// Triangles with per-vertex positions, texture coordinates and colours. Each array is
    /// copied when assigned.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector2[] meshUV = new Vector2[0];
        private Color[] meshColors = new Color[0];
        private Color32[] meshColors32 = new Color32[0];
        private int[] meshTriangles = new int[0];

        public Vector3[] vertices
        {
            get { return meshVertices; }
            set { meshVertices = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return meshUV; }
            set { meshUV = (Vector2[])value.Clone(); }
        }

        /// <summary>
        /// Vertex colours; assigning them also sets colors32.
        /// </summary>
        public Color[] colors
        {
            get { return meshColors; }
            set
            {
                meshColors = (Color[])value.Clone();
                meshColors32 = Array.ConvertAll(value, c => (Color32)c);
            }
        }

        /// <summary>
        /// Vertex colours as bytes; assigning them also sets colors.
        /// </summary>
        public Color32[] colors32
        {
            get { return meshColors32; }
            set
            {
                meshColors32 = (Color32[])value.Clone();
                meshColors = Array.ConvertAll(value, c => (Color)c);
            }
        }

        /// <summary>
        /// Vertex indices, three a triangle.
        /// </summary>
        public int[] triangles
        {
            get { return meshTriangles; }
            set { meshTriangles = (int[])value.Clone(); }
        }

        /// <summary>
        /// Empties every array.
        /// </summary>
        public void Clear()
        {
            meshVertices = new Vector3[0];
            meshUV = new Vector2[0];
            meshColors = new Color[0];
            meshColors32 = new Color32[0];
            meshTriangles = new int[0];
        }

        /// <summary>
        /// Hints that the mesh is rewritten often; the stand-in keeps every mesh the same way.
        /// </summary>
        public void MarkDynamic()
        {
        }

        /// <summary>
        /// Fits the bounds to the vertices for culling; the stand-in culls nothing.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }
}
