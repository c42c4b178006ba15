using Microsoft.Xna.Framework;

namespace PixelEngine
{
	/// <summary>
	/// Draws Image cut into thirds over its content area, then its child inside the border: the
	/// corners keep their size, the edges stretch along their side and the centre both ways.
	/// </summary>
	public class NinePatch: UIElementWrapper
	{
		private PixImage image;
		private PixImage[] patches = new PixImage[9];

		/// <summary>
		/// A new image shows from the next draw on.
		/// </summary>
		public PixImage Image
		{
			get { return image; }
			set
			{
				image = value;
				UpdateImage();
			}
		}

		public NinePatch(PixImage image)
		{
			Image = image;
		}

		/// <summary>
		/// Cuts the current image into its nine patches again. Each patch is a sub-image of it, and
		/// the margins around the child are the corner size.
		/// </summary>
		public void UpdateImage()
		{
			int[] xs = { 0, image.Width / 3, image.Width - image.Width / 3, image.Width };
			int[] ys = { 0, image.Height / 3, image.Height - image.Height / 3, image.Height };
			for (int row = 0; row < 3; row++)
			{
				for (int column = 0; column < 3; column++)
				{
					patches[row * 3 + column] = new PixImage(image)
					{
						XOffset = image.XOffset + xs[column],
						YOffset = image.YOffset + ys[row],
						Width = xs[column + 1] - xs[column],
						Height = ys[row + 1] - ys[row]
					};
				}
			}
			leftWrapWdith = rightWrapWidth = xs[1];
			topWrapHeight = bottomWrapHeight = ys[1];
		}

		protected override void DrawContents()
		{
			int left = (int)ContentLayout.Offset.X;
			int top = (int)ContentLayout.Offset.Y;
			int right = (int)ContentLayout.Right;
			int bottom = (int)ContentLayout.Bottom;
			int[] xs = { left, left + patches[0].Width, right - patches[2].Width, right };
			int[] ys = { top, top + patches[0].Height, bottom - patches[6].Height, bottom };
			PixColor color = PixColor.White * (ContentLayout.Alpha * alpha);

			for (int row = 0; row < 3; row++)
			{
				for (int column = 0; column < 3; column++)
				{
					Rectangle destination = new Rectangle(xs[column], ys[row], xs[column + 1] - xs[column], ys[row + 1] - ys[row]);
					PixGame.Instance.UIScene.DrawImageAbsolute(patches[row * 3 + column], ID, ref destination, color);
				}
			}

			base.DrawContents();
		}
	}
}
