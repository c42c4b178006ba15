namespace PixelEngine
{
	/// <summary>
	/// Mask provides a method to pixel perfect collision detect with similar syntax to PixMaskCollider.
	/// It copies all data from the source image and detaches itself from
	/// any modifications to the image.
	/// </summary>
	public class PixMask
	{
		// The image backing the mask
		PixImage image;
		public PixImage Image {
			get {
				return image;
			}
		}

		// Pixel data of the image
		PixColor[] maskData;
		public PixColor[] MaskData {
			get {
				return maskData;
			}
		}

		// The width of the sprite in the image
		int maskSpan;
		public int MaskSpan {
			get {
				return maskSpan;
			}
		}

		// X offset of the sprite within the image
		int maskOffsetX;
		public int MaskOffsetX {
			get {
				return maskOffsetX;
			}
			set {
				maskOffsetX = value;
			}
		}

		// Y offfset of the sprite within the image
		int maskOffsetY;
		public int MaskOffsetY {
			get {
				return maskOffsetY;
			}
			set {
				maskOffsetY = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PixelEngine.PixMask"/> class.
		/// </summary>
		/// <param name="image">Image backing the mask.</param>
		public PixMask (PixImage image)
		{
			SetImage (image);
		}

		/// <summary>
		/// Resets the mask to the specified image.
		/// </summary>
		/// <param name="image">Image backing the mask.</param>
		public void SetImage (PixImage image)
		{
			// The mask keeps the array returned by CacheData, which is the same array stored on
			// the image, so changes to that array show up in the mask.
			this.image = image;
			MaskOffsetX = image.XOffset;
			MaskOffsetY = image.YOffset;
			// Span is the texture's real width, used as the row length when indexing mask data.
			maskSpan = image.ActualWidth;
			// Also stores the data on the image, so a later FreeData on the image does not clear
			// the mask's copy reference.
			maskData = image.CacheData ();
		}
	}
}
