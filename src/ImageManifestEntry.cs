namespace PixelEngine
{
	/// <summary>
	/// One standalone image of an ImageManifest: its name and the part of it that is used.
	/// </summary>
	public class ImageManifestEntry
	{
		private string _ImageName;
		public string ImageName
		{
			get { return _ImageName; }
			set { _ImageName = value; }
		}

		private int _UsedWidth;
		public int UsedWidth
		{
			get { return _UsedWidth; }
			set { _UsedWidth = value; }
		}

		private int _UsedHeight;
		public int UsedHeight
		{
			get { return _UsedHeight; }
			set { _UsedHeight = value; }
		}
	}
}
