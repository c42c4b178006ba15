/*
 * Describes one sprite sheet of an image manifest: its name, width, height, a readable-images flag
 * and its sprites. All of these are plain settable properties with no checks between them.
 */
namespace PixelEngine
{
	public class ImageManifestSpriteSheet
	{
		private string _SpriteSheetName;
		public string SpriteSheetName
		{
			get { return _SpriteSheetName; }
			set { _SpriteSheetName = value; }
		}
		
		private int _SpriteSheetWidth;
		public int SpriteSheetWidth
		{
			get { return _SpriteSheetWidth; }
			set { _SpriteSheetWidth = value; }
		}
		
		private int _SpriteSheetHeight;
		public int SpriteSheetHeight
		{
			get { return _SpriteSheetHeight; }
			set { _SpriteSheetHeight = value; }
		}
		
		private bool _RequireReadableImages;
		public bool RequireReadableImages
		{
			get { return this._RequireReadableImages; }
			set { _RequireReadableImages = value; }
		}
		
		/// <summary>
		/// Stays null until it is assigned, since nothing here creates the array.
		/// </summary>
		private ImageManifestSprite[] _Sprites;
		public ImageManifestSprite[] Sprites
		{
			get { return _Sprites; }
			set { _Sprites = value; }
		}
	}
}
