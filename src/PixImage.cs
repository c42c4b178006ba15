using UnityEngine;

namespace PixelEngine
{
	/// <summary>
	/// Image class stores a Texture2D pointer and other metadata. 
	/// Use <see cref="PixelEngine.PixRenderer">PixRenderer</see> to draw an image. 
	/// This class also provides access to the stored data 
	/// and allows the creation of an image directly from a
	/// color array. 
	/// </summary>
	public class PixImage {

		/// <summary>
		/// Create a 16x16 image filled with solid magenta
		/// <para></para>
		/// <code>
		/// var textureData = new Color32[16 * 16];
		/// for (int i = 0; i &lt; 16 * 16; i++) {
		/// 	textureData [i] = new Color32 (255, 0, 255, 255);
		/// }
		/// var image = PixImage.FromColorData (textureData, 16, 16);
		/// </code>
		/// </summary>
		/// <returns>A PixImage based on the input data.</returns>
		/// <param name="data">An array of color32 containing 
		/// color data for the image.</param>
		/// <param name="width">Width of the image in pixels.</param>
		/// <param name="height">Height of the image in pixels.</param>
		public static PixImage FromColorData (UnityEngine.Color32[] data, int width, int height)
		{
			// Point filtering keeps hard pixel edges and clamp stops edge pixels from bleeding
			// when drawn; Apply uploads the pixels to the GPU.
			var texture = new Texture2D (width, height, TextureFormat.ARGB32, false);
			// The data is passed in as is; Unity stores rows bottom-up, so rows here must already
			// be in that order, unlike the PixColor overload.
			texture.SetPixels32 (data);
			texture.filterMode = FilterMode.Point;
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply (); 
			return new PixImage (texture);
		}

		/// <summary>
		/// Create a 16x16 image filled with solid magenta
		/// <para></para>
		/// <code>
		/// var textureData = new PixColor[16 * 16];
		/// for (int i = 0; i &lt; 16 * 16; i++) {
		/// 	textureData [i] = PixColor.Magenta;
		/// }
		/// var image = PixImage.FromColorData (textureData, 16, 16);
		/// </code>
		/// </summary>
		/// <returns>A PixImage based on the input data.</returns>
		/// <param name="data">An array of PixColor containing 
		/// color data for the image.</param>
		/// <param name="width">Width of the image in pixels.</param>
		/// <param name="height">Height of the image in pixels.</param>
		public static PixImage FromColorData (PixColor[] data, int width, int height)
		{
			// PixColor data is stored top row first while Unity textures start from the bottom
			// row, so row j of the texture takes source row height - j - 1; for height 16, texture
			// row 0 takes source row 15.
			var colorData = new UnityEngine.Color32[width * height];
			for (int j = 0; j < height; j++) {
				for (int i = 0; i < width; i++) {
					int pos = i + (height - j - 1) * width;
					colorData [i + j * width] = new Color (data [pos].R / 255.0f, data [pos].G / 255.0f, data [pos].B / 255.0f, data [pos].A / 255.0f);
				}
			}
			var texture = new Texture2D (width, height, TextureFormat.ARGB32, false);
			texture.SetPixels32 (colorData);
			texture.filterMode = FilterMode.Point;
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply (); 
			return new PixImage (texture);
		}

		/// <summary>
		/// When set, this image shares the base image's texture and data instead of its own.
		/// </summary>
		PixImage baseImage = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="PixelEngine.PixImage"/> class.
		/// </summary>
		public PixImage ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PixelEngine.PixImage"/> class.
		/// </summary>
		/// <param name="texture"></param>
		public PixImage (Texture2D texture)
		{
			// Setting the texture also resets Width and Height to the texture's size.
			Texture = texture;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PixelEngine.PixImage"/> class.
		/// </summary>
		/// <param name="baseImage"></param>
		public PixImage (PixImage baseImage)
		{
			// Width and Height are not set from the base image here, so they stay 0 until
			// assigned.
			this.baseImage = baseImage;
		}

		// color data when active
		PixColor[] data;
		/// <summary>
		/// When stored, gets the uncompressed color data backing the image. 
		/// </summary>
		/// <returns>The color data.</returns>
		public PixColor[] CacheData ()
		{
			if (baseImage != null) {
				data = baseImage.CacheData();
			}
			else {
				data = GetData ();
			}
			return data; 
		}

		/// <summary>
		/// Gets the uncompressed color data backing the image. 
		/// </summary>
		/// <returns>The color data.</returns>
		public PixColor[] GetData ()
		{
			return GetData (false);
		}

		/// <summary>
		/// Gets the uncompressed color data backing the image. 
		/// </summary>
		/// <returns>The color data.</returns>
		/// <param name="forceCopy">Forces the image data to be retrieved from the GPU instead of the stored file.</param>
		public PixColor[] GetData (bool forceCopy)
		{
			// A derived image always defers to its base, so its own stored data is never used.
			if (baseImage != null)
				return baseImage.GetData(forceCopy);
            else if (!forceCopy && data != null)
                return data;
            else
            {
				// Reads back from the texture and flips rows from Unity's bottom-up order to
				// top-row-first PixColor order, the inverse of FromColorData.
				var colorData = texture.GetPixels32 ();
				// Uses the texture's real size, not Width and Height, which may have been changed
				// for layout.
				var result = new PixColor[ActualWidth * ActualHeight];
				for (int j = 0; j < ActualHeight; j++) {
					for (int i = 0; i < ActualWidth; i++) {
						int pos = i + (ActualHeight - j - 1) * ActualWidth;
						result [i + j * ActualWidth] = new PixColor (colorData [pos].r, colorData [pos].g, colorData [pos].b, colorData [pos].a);
					}
				}
				return result;
			}
		}

		public void SetUnityColorData(Color[] data) {
			// These setters write the array to the texture unchanged, so rows must be in Unity's
			// bottom-up order; stored data from CacheData is not updated.
			Texture.SetPixels(data);
			Texture.Apply ();
		}

		public void SetData (Color32[] data)
		{
			Texture.SetPixels32 (data);
			Texture.Apply (); 
		}

		public void SetData (PixColor[] data)
		{
			// Uses Width and Height, not the texture's size, so these must still match the texture
			// for SetPixels32 to accept the buffer.
			var colorData = new UnityEngine.Color32[Width * Height];
			for (int j = 0; j < Height; j++) {
				for (int i = 0; i < Width; i++) {
					int pos = i + (Height - j - 1) * Width;
					colorData [i + j * Width] = new Color (data [pos].R / 255.0f, data [pos].G / 255.0f, data [pos].B / 255.0f, data [pos].A / 255.0f);
				}
			}
			Texture.SetPixels32 (colorData);
			Texture.Apply (); 
		}

		/// <summary>
		/// Forces the image data to be destroyed.
		/// Images derived from this image will have no data to use. 
		/// Use sparingly. 
		/// </summary>
		public void FreeData ()
		{
			// Only drops the stored array; later GetData calls read from the texture again.
			data = null;
		}

		/// <summary>
		/// Gets or sets the width taken from the image data in game logical units.
		/// This value is the one used for drawing and layout purposes. 
		/// </summary>
		/// <value>The width.</value>
		public int Width { get; set; }

		/// <summary>
		/// Gets or sets the height taken from the image data in game logical units.
		/// This value is the one used for drawing and layout purposes. 		
		/// </summary>
		/// <value>The height.</value>
		public int Height { get; set; }

		/// <summary>
		/// Gets or sets the width of one sprite within the image. 
		/// Used with <see cref="PixelEngine.PixSprite">PixSprite</see>
		/// </summary>
		/// <value>The width of the sprite.</value>
		public int SpriteWidth { get; set; }

		/// <summary>
		/// Gets or sets the height of one sprite within the image. 
		/// Used with <see cref="PixelEngine.PixSprite">PixSprite</see>
		/// </summary>
		/// <value>The height of the sprite.</value>
		public int SpriteHeight { get; set; }

		/// <summary>
		/// Gets or sets whether the image should tile infinitely. 
		/// </summary>
		/// <value><c>true</c> if this instance can tile; otherwise, <c>false</c>.</value>
		public bool CanTile { get; set; }

		/// <summary>
		/// Gets or sets whether the batch genrated for this image should be the only one if used with SpriteBatch.
		/// </summary>
		/// <value><c>true</c> if one batch only; otherwise, <c>false</c>.</value>
		public bool OneBatchOnly { get; set; }

		Texture2D texture;
		/// <summary>
		/// Gets or sets the texture backing the image. 
		/// </summary>
		/// <value>The texture.</value>
		public Texture2D Texture {
			get {
				// A derived image always reports the base texture, even if one was set on it
				// directly.
				return baseImage != null ? baseImage.Texture : texture;
			}
			set {
				texture = value;
				if (texture != null) {
					Width = ActualWidth;
					Height = ActualHeight;
				}
			}
		}

		/// <summary>
		/// Size of the backing texture; throws if there is no texture.
		/// </summary>
		public virtual int ActualWidth {
			get {
				return Texture.width;
			}
		}

		public virtual int ActualHeight {
			get {
				return Texture.height;
			}
		}


		/// <summary>
		/// Gets or sets the X offset of the sprite within the image when drawn.
		/// </summary>
		/// <value>The X offset.</value>
		public int XOffset { get; set; }

		/// <summary>
		/// Gets or sets the Y offset of the sprite within the image when drawn.
		/// </summary>
		/// <value>The Y offset.</value>
		public int YOffset { get; set; }
	}
}
