// Stands in for the Unity engine: loading assets by name from Assets/Resources. A .png file
// becomes a Texture2D (decoded by StbImageSharp), a .mat file a Material and any other file a
// TextAsset.
using System;
using System.IO;
using System.Linq;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>
    /// A loaded file that is neither image nor material.
    /// </summary>
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        /// <summary>
        /// The bytes read as UTF-8.
        /// </summary>
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    /// <summary>
    /// Loads assets from the Resources folder.
    /// </summary>
    public static class Resources
    {
        private static string rootPath;

        /// <summary>
        /// (stand-in) The Resources folder: by default the first "Assets/Resources" found
        /// walking up from the current directory, then from the program's folder.
        /// </summary>
        public static string RootPath
        {
            get { return rootPath ??= FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory); }
            set { rootPath = value; }
        }

        /// <summary>
        /// Loads the asset at path (forward slashes, no extension) whatever its file's
        /// extension; null when there is no such file.
        /// </summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(RootPath, Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string file = Directory.GetFiles(folder)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            byte[] bytes = File.ReadAllBytes(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                    return LoadTexture(bytes);
                case ".mat":
                    return new Material();
                default:
                    return new TextAsset(bytes);
            }
        }

        private static Texture2D LoadTexture(byte[] bytes)
        {
            ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
            var pixels = new Color32[image.Width * image.Height];
            // The file lists rows top first; the texture keeps them bottom first.
            for (int y = 0; y < image.Height; y++)
            {
                int row = (image.Height - 1 - y) * image.Width * 4;
                for (int x = 0; x < image.Width; x++)
                {
                    int i = row + x * 4;
                    pixels[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            var texture = new Texture2D(image.Width, image.Height, TextureFormat.ARGB32, false);
            texture.SetPixels32(pixels);
            return texture;
        }

        private static string FindRoot(string start)
        {
            for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
            {
                string candidate = Path.Combine(folder.FullName, "Assets", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
