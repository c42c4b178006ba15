/*
 * Moves a 2D camera at a constant velocity and snaps every draw to whole pixels before passing it
 * to the game host or font. The sprite coordinate and the camera coordinate are each floored on
 * their own and then subtracted, so both land on integer pixels. A camera moving by fractions of a
 * pixel therefore shifts every sprite by the same whole step. The four camera fields back the
 * overridden properties, Update advances the position from the velocity, and every DrawImage and
 * DrawText override applies the same floored offset.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
	// A scene subclass that aligns all drawn sprites in the scene to integer pixel values 
	// This makes it much easier to create good pixel art. Use DrawImageAbsolute instead 
	// of the other methods to draw in absolute coordinates (avoiding the camera adjustment)
	public class PixPixelScene : PixScene2D
	{
		/// <summary>
		/// Position is in world units and velocity in units per second; apart from the property
		/// setters, only Update changes the position.
		/// </summary>
		float cameraX = 0.0f;
		float cameraDX = 0.0f;
		float cameraY = 0.0f;
		float cameraDY = 0.0f;

		public override float CameraX
		{
			get { return cameraX; }
			set { cameraX = value; }
		}

		public override float CameraDX
		{
			get { return cameraDX; }
			set { cameraDX = value; }
		}

		public override float CameraY
		{
			get { return cameraY; }
			set { cameraY = value; }
		}

		public override float CameraDY
		{
			get { return cameraDY; }
			set { cameraDY = value; }
		}

		/// <summary>
		/// The camera moves before base.Update is called, so whatever runs there reads this frame's
		/// new position. Example: cameraDX 30 with 0.5 seconds elapsed moves cameraX by 15.
		/// </summary>
		public override void Update(float secondsElapsed)
		{
			cameraX += cameraDX * secondsElapsed;
			cameraY += cameraDY * secondsElapsed;

			base.Update(secondsElapsed);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth)
		{
			// Example: x 10.7 and CameraX 3.4 give 10 - 3 = 7 rather than 7.3. Negative values
			// also floor downward, so x -0.5 becomes -1.
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, PixColor.White);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
		{
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, color);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
		{
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, color, scale);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, color, scale, spriteEffects);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
		{
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, ref srcRect, PixColor.White);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
		{
			gameHost.DrawImage(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, ref srcRect, color);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
		{
			// The coordinates handed to DrawImageAbsolute already have the floored camera removed.
			// The scaled source-rectangle overloads use this instead of calling the game host
			// directly.
			DrawImageAbsolute(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, ref srcRect, color, scale);
		}

		public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			DrawImageAbsolute(image, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, ref srcRect, color, scale, spriteEffects);
		}

		public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
		{
			// Forwards to the colored overload with white, so the camera shift for rectangles is
			// written once.
			DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White);
		}

		public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
		{
			// Rectangle is a struct, so this copy leaves the caller's destRect unchanged even
			// though it arrives by ref. Only X and Y move; width and height stay as given.
			Rectangle adjustedDestRect = destRect;
			adjustedDestRect.X -= (int) Math.Floor(CameraX);
			adjustedDestRect.Y -= (int) Math.Floor(CameraY);
			gameHost.DrawImage(image, depth, ref srcRect, ref adjustedDestRect, color);
		}

		public override void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
		{
			// Text goes straight to the font rather than through the game host, but with the same
			// floored offset as sprites.
			font.DrawString(text, (float) Math.Floor(x) - (float) Math.Floor(CameraX), (float) Math.Floor(y) - (float) Math.Floor(CameraY), depth, color, scale);
		}
	}
}
