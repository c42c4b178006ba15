/*
 * Shows a single PixText in the UI scene as a layout element. Its reported size is the measured
 * size of the current text or, when SizeToText is set, the measured size of that sample string, so
 * a fixed size can be kept while the text changes. Wrapped text is either broken at once to a
 * given width or stored and broken at the next draw to the laid-out content width. Layout updates
 * copy the layout position and alpha into the PixText.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace PixelEngine
{
    public class TextBlock : UIElement
    {
        protected PixText text;
        protected String sizeToText;
        public String Text
        {
            get { return text.Text; }
            set {
                text.Text = value;
                // With a sample string set, the size stays fixed and is not remeasured.
                if (sizeToText == null)
                    CalculateTextSize();
            }
        }

        public PixText PixText
        {
          get { return text; }
        }

        public String SizeToText
        {
            get { return sizeToText; }
            // Setting null returns to measuring the text itself.
            set { sizeToText = value; CalculateTextSize(); }
        }

        protected PixColor baseColor;
        public PixColor TextColor
        {
            get { return baseColor; }
            set { baseColor = value; UpdateTextColor(); }
        }

        public PixFont Font
        {
            get { return text.Font; }
            set { 
                text.Font = value; 
                CalculateTextSize(); 
            }
        }

        public float FontScale
        {
            get { return text.Scale; }
            set {
                text.Scale = value;
                CalculateTextSize(); 
            }
        }

        protected float textWidth;
        protected float textHeight;

        string textToWrap = null;

        public TextBlock()
        {
            baseColor = PixUI.DefaultTextColor;
            text = new PixText();
            text.DrawAbsolute = true;
            text.SetScene(PixGame.Instance.UIScene);
        }

        public TextBlock(String text) : this() {
            this.text.Text = text;
            CalculateTextSize();
        }

        public void SetWrappedText(string text)
        {
            // Wrapping waits for DrawContents, where the content width from layout is known.
            textToWrap = text;
        }

        public void SetWrappedText(string text, float wrapWidth)
        {
            textToWrap = text;
            WrapText(wrapWidth);
            textToWrap = null;
        }

        private void WrapText()
        {
            WrapText(contentLayout.Width);
        }

        /// <summary>
        /// Breaks at the last space once the measured line grows wider than wrapWidth. The text
        /// before the space ends the line, the space is dropped and the rest carries over. Example:
        /// with room for nine characters, 'hello world' overflows at 'hello worl' with lastSpace 5,
        /// giving 'hello', a newline, then 'world'.
        /// </summary>
        private void WrapText(float wrapWidth)
        {
            if (String.IsNullOrEmpty(textToWrap)) {
                // Null or empty input clears the text.
                Text = null;
            } else {

            float lineWidth;
            float lineHeight;
            StringBuilder contentsSoFar = new StringBuilder();
            StringBuilder wrappedText = new StringBuilder();
            int c = 0;
            int lastSpace = 0;
            do
            {
                char cur = textToWrap[c];
                if (cur == '\n') {
                    wrappedText.Append(contentsSoFar.ToString());
                    wrappedText.Append('\n');
                    contentsSoFar.Clear();
                    lastSpace = 0;
                } else {
                    if (cur == ' ')
                        lastSpace = contentsSoFar.Length;

                    contentsSoFar.Append(textToWrap[c]);
                    Font.MeasureString(contentsSoFar, out lineWidth, out lineHeight);
                    if (lineWidth > wrapWidth)
                    {
                        // A line with no space to break at, or whose only space is its first
                        // character, cannot be wrapped and throws.
                        if (lastSpace == 0)
                        {
                            throw new Exception("Line is too long to wrap");
                        }
                        else
                        {
                            String lineSoFar = contentsSoFar.ToString();
                            wrappedText.Append(lineSoFar.Substring(0, lastSpace));
                            wrappedText.Append('\n');
                            contentsSoFar.Clear();
                            if (lineSoFar.Length > lastSpace + 1)
                            {
                                contentsSoFar.Append(lineSoFar.Substring(lastSpace + 1, lineSoFar.Length - (lastSpace + 1)));
                            }
                            // lastSpace resets after a break, so spaces in the carried text are
                            // not used for the next break.
                            lastSpace = 0;
                        }
                    }
                }
                c++;
            } while (c < textToWrap.Length);
            wrappedText.Append(contentsSoFar.ToString());
            Text = wrappedText.ToString();
            }
        }

        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();
            UpdateTextColor();
        }

        private void UpdateTextColor()
        {
            // Alpha is the base alpha scaled by the layout alpha and truncated: 255 at 0.5 gives
            // 127.
            text.Color = new PixColor(baseColor.R, baseColor.G, baseColor.B, (int)(baseColor.A * contentLayout.Alpha));
            text.X = contentLayout.Offset.X;
            text.Y = contentLayout.Offset.Y;
        }

        protected override void DrawContents()
        {
            if (textToWrap != null)
            {
                WrapText();
                // Cleared so the wrap runs once per SetWrappedText call.
                textToWrap = null;
            }
            // The element ID is used as the draw depth.
            text.Depth = ID;
            text.Draw();
        }

        protected override void GetContentSize(out float width, out float height)
        {
            // Returns the cached size from the last CalculateTextSize call.
            width = textWidth;
            height = textHeight;
        }

        public void CalculateTextSize()
        {
            if (SizeToText != null)
            {
              Font.MeasureString(new StringBuilder(SizeToText), out textWidth, out textHeight);
              return;
            }

            textWidth = text.Width;
            textHeight = text.Height;
        }
    }
}
