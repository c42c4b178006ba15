/*
 * Builds a stretched touch button that shows an image followed by vertically centered text. While
 * pressed, it gets a half-transparent white background, but only when the app store reports that
 * URLs can be opened.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace PixelEngine
{
    public class LogoTouchButton : TouchButton
    {
        public LogoTouchButton(string name, string imageName, string text)
            : base(name)
        {
            HorizontalAlignment = EHorizontalAlignment.Stretch;
            VerticalPadding = 5;
            HorizontalStack stack = new HorizontalStack();
            stack.Children.Add(new ImageElement(imageName));
            stack.Children.Add(new TextBlock(text)
                {
                    VerticalAlignment = EVerticalAlignment.Center,
                    HorizontalPadding = PixGame.PixelScale*5
                });
            Child = stack;
        }

        protected override void PressedChanged()
        {
            base.PressedChanged();

            // Without URL support, the background is left unchanged on press and release.
            if (AppStore.CanOpenURLs)
            {
                if (Pressed)
                {
                    BackgroundColor = new PixColor(1.0f, 1.0f, 1.0f, 0.5f);
                }
                else
                {
                    BackgroundColor = PixColor.Transparent;
                }
            }
        }
    }
}
