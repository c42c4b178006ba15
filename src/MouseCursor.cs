/*
 * Draws a tinted, scaled texture in the UI scene, centred on the last screen point passed to
 * Update. The position is kept so it can be read back.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine {
	public class MouseCursor {
		PixDrawable crosshairTexture;
		PixColor color = PixColor.Yellow;

		private Vector2 screenPosition = Vector2.Zero;
		public Vector2 ScreenPosition {
			get { return screenPosition; }
		}

		float scale;
		public MouseCursor(string textureName, PixColor color, float scale) {
			this.color = color;
			this.scale = scale;
			crosshairTexture = new PixDrawable()
			{
				Image = PixGame.Instance.GetImage(textureName),
				Depth = 0,
				DrawAbsolute = true,
				Color = color,
				Scale = scale,
			};
			crosshairTexture.SetScene(PixGame.Instance.UIScene);
		}

		public void Update(float x, float y) {
			screenPosition = new Vector2((float)x, (float)y);

			// Subtracting half the size centres the texture on the point instead of placing its
			// corner there.
			crosshairTexture.X = screenPosition.X - (crosshairTexture.Width / 2f);
			crosshairTexture.Y = screenPosition.Y - (crosshairTexture.Height / 2f);
		}

		public void Draw() {
			crosshairTexture.Draw();
		}
	}
}
