/*
 * A 2D scene whose view is driven by a Camera2D. The camera supplies the transform returned by
 * GetCameraTransform and is updated before the base scene each frame. The DrawImage overloads pass
 * the image, position, depth, colour, scale and source or destination rectangles to gameHost
 * unchanged, using white where no colour is given. DrawText hands the string straight to the font.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PixelEngine;

namespace PixelEngine
{
    public class PixZoomableScene:PixScene2D
    {
        Camera2D camera;
        public Camera2D Camera
        {
          get { return camera; }
          private set { camera = value; }
        }

        public PixZoomableScene() : base() {
            // The camera is created once here, and the setter is private, so this instance is kept
            // for the scene's life.
            Camera = new Camera2D();
        }

        public override Matrix GetCameraTransform()
        {
            return Camera.Transform;
        }

        public override void Update(float secondsElapsed)
        {
            // The camera moves before the base scene update in the same frame.
            Camera.Update(secondsElapsed);

            base.Update(secondsElapsed);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth)
        {
            gameHost.DrawImage(image, x, y, depth, PixColor.White);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
        {
            gameHost.DrawImage(image, x, y, depth, color);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
        {
            gameHost.DrawImage(image, x, y, depth, color, scale);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            gameHost.DrawImage(image, x, y, depth, color, scale, spriteEffects);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
        {
            gameHost.DrawImage(image, x, y, depth, ref srcRect, PixColor.White);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
        {
            gameHost.DrawImage(image, x, y, depth, ref srcRect, color);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
        {
            // The source-rectangle overloads that take a scale go through DrawImageAbsolute rather
            // than calling gameHost directly.
            DrawImageAbsolute(image, x, y, depth, ref srcRect, color, scale);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            DrawImageAbsolute(image, x, y, depth, ref srcRect, color, scale, spriteEffects);
        }

        public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
        {
            // Without a colour, the destination-rectangle overload draws in white through the
            // overload below.
            DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White);
        }

        public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
        {
            gameHost.DrawImage(image, depth, ref srcRect, ref destRect, color);
        }

        public override void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
        {
            // Text bypasses gameHost and is drawn by the font itself at the given position, depth,
            // colour and scale.
            font.DrawString(text, x, y, depth, color, scale);
        }
    }
}
