namespace PixelEngine
{
	/// <summary>
	/// PixImage gen.
	/// </summary>
	/// <example>
	/// Create a solid white outlined red rectangle
	/// <code>
	/// var image = PixImageGen.CreateRectangleImage (64, 32, PixColor.White, PixColor.Red);
	/// </code>
	/// Create a chessboard grid
	/// <code>
	/// var image = PixImageGen.CreateGridImage (8, 16, 16, PixColor.White, PixColor.Black);
	/// </code>
	/// </example>
	public class PixImageGen
	{
		/// <summary>
		/// Builds a 1x1 image of one colour.
		/// </summary>
		public static PixImage CreateSinglePixelImage(PixColor color) {
			PixColor[] colorData = new PixColor[1];	
			SetTexturePixel(colorData, 1, 0, 0, color);
			return PixImage.FromColorData(colorData, 1, 1);
		}

		/// <summary>
		/// Create a rectangular PixImage.
		/// </summary>
		/// <param name="width">Width in pixels</param>
		/// <param name="height">Height in pixels</param>
		/// <param name="outlineColor">Outline color</param>
		/// <param name="fillColor">Fill color</param>
		public static PixImage CreateRectangleImage (int width, int height, 
			                                        PixColor outlineColor, PixColor fillColor)
		{
			return CreateRectangleImage(width, height, outlineColor, 1, fillColor);
		} 

		public static PixImage CreateRectangleImage (int width, int height, 
			PixColor outlineColor, int outlineWidth, PixColor fillColor)
		{
			// Row-major buffer, index x + y * width; width or height of zero gives an empty image.
			PixColor[] colorData = new PixColor[width * height];
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					// A pixel is outline if it is within outlineWidth of any edge; with
					// outlineWidth at least half the smaller side the whole image is outline.
					if (x < outlineWidth || x >= width - outlineWidth || y < outlineWidth || y >= height - outlineWidth) {
						SetTexturePixel(colorData, width, x, y, outlineColor);
					}
					else {
						SetTexturePixel(colorData, width, x, y, fillColor);
					}
				}
			}
			return PixImage.FromColorData(colorData, width, height);
		} 

		/// <summary>
		/// Creates a grid of Color1 and Color2 squares.
		/// </summary>
		/// <param name="gridSize">Size of one grid element in pixels</param>
		/// <param name="gridWidth">Number of elements horizontally</param>
		/// <param name="gridHeight">Number of elements vertically</param>
		/// <param name="color1">Color of square (0, 0)</param>
		/// <param name="color2">Color of square (1, 0)</param>
		public static PixImage CreateGridImage (int gridSize, int gridWidth, int gridHeight, 
			                                   PixColor color1, PixColor color2)
		{
			// Image size is elements times element size: 8 by 16 elements of 16 pixels gives 128
			// by 256.
			int width = gridWidth * gridSize;
			int height = gridHeight * gridSize;
			PixColor[] colorData = new PixColor[width * height];
			for (int i = 0; i < gridWidth; i++) {
				for (int j = 0; j < gridHeight; j++) {
					// Squares whose indices sum to an even number use color1, so (0, 0) is color1
					// and (1, 0) is color2.
					bool alt = (i + j) % 2 == 0;
					for (int x = 0; x < gridSize; x++) {
						for (int y = 0; y < gridSize; y++) {
							if (alt) {
								SetTexturePixel(colorData, width, i * gridSize + x, j * gridSize + y, color1);
							}
							else {
								SetTexturePixel(colorData, width, i * gridSize + x, j * gridSize + y, color2);
							}
						}
					}
				}
			}
			return PixImage.FromColorData(colorData, width, height);
		} 

		/// <summary>
		/// Keeps the top-left pixel of each decimationFactor block; a 64x32 image with factor 4
		/// gives 16x8, and edge pixels that do not fill a whole block are dropped. A factor of zero
		/// throws on division.
		/// </summary>
		public static PixImage GetPixelatedImage (PixImage sourceImage, int decimationFactor)
		{
			PixColor[] sourceData = sourceImage.GetData ();
			int width = sourceImage.Width / decimationFactor;
			int height = sourceImage.Height / decimationFactor;
			PixColor[] colorData = new PixColor[width * height];
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					SetTexturePixel (colorData, width, i, j, 
						GetTexturePixel (sourceData, sourceImage.Width, i * decimationFactor, j * decimationFactor));

				}
			}

			return PixImage.FromColorData(colorData, width, height); 
		}
			
		public static void SetTexturePixel (UnityEngine.Color32[] data, int width, int x, int y, PixColor color)
		{
			// Both overloads use row-major order x + y * width with no bounds check beyond the
			// array's own.
			data [x + y * width] = color.ToNativeColor ();
		}

		public static void SetTexturePixel (PixColor[] data, int width, int x, int y, PixColor color)
		{
			data [x + y * width] = color;
		}


		public static PixColor GetTexturePixel (UnityEngine.Color32[] data, int width, int x, int y)
		{
			return PixColor.FromNativeColor ((UnityEngine.Color)data [x + y * width]);
		}

		public static PixColor GetTexturePixel (PixColor[] data, int width, int x, int y)
		{
			return data [x + y * width];
		}
	}
}
