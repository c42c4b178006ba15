namespace PixelEngine
{
	/// <summary>
	/// One image packed in a sprite sheet: its name, where it sits in the sheet, its size, and the
	/// size of its animation cells.
	/// </summary>
	public class ImageManifestSprite
	{
		private string _ImageName;
		public string ImageName
		{
			get { return _ImageName; }
			set { _ImageName = value; }
		}

		private int _XOffset;
		public int XOffset
		{
			get { return _XOffset; }
			set { _XOffset = value; }
		}

		private int _YOffset;
		public int YOffset
		{
			get { return _YOffset; }
			set { _YOffset = value; }
		}

		private int _Width;
		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}

		private int _Height;
		public int Height
		{
			get { return _Height; }
			set { _Height = value; }
		}

		private int _SpriteWidth;
		public int SpriteWidth
		{
			get { return _SpriteWidth; }
			set { _SpriteWidth = value; }
		}

		private int _SpriteHeight;
		public int SpriteHeight
		{
			get { return _SpriteHeight; }
			set { _SpriteHeight = value; }
		}
	}
}
