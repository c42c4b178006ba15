using System.Text;

namespace PixelEngine
{
    /// <summary>
    /// Text drawn in a PixFont at the drawable's position, colour, depth and scale. Width and
    /// Height hold the measured size of the text, and are measured again whenever the text, font
    /// or scale changes.
    /// </summary>
    public class PixText : PixDrawable
    {
        string text;
        StringBuilder textBuilder = new StringBuilder();
        PixFont font;

        /// <summary>
        /// Null draws nothing and measures 0 by 0.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                textBuilder.Clear();
                textBuilder.Append(value);
                MeasureText();
            }
        }

        /// <summary>
        /// The game's DefaultFont unless a font is set.
        /// </summary>
        public PixFont Font
        {
            get { return font ?? PixGame.Instance.DefaultFont; }
            set { font = value; MeasureText(); }
        }

        public new float Scale
        {
            get { return base.Scale; }
            set { base.Scale = value; MeasureText(); }
        }

        void MeasureText()
        {
            if (text == null)
                width = height = 0;
            else
                Font.MeasureString(textBuilder, Scale, out width, out height);
        }

        public override void Draw()
        {
            if (!Visible || text == null)
                return;

            if (DrawAbsolute)
                scene.DrawTextAbsolute(textBuilder, Font, X, Y, Depth, Color, Scale);
            else
                scene.DrawText(textBuilder, Font, X, Y, Depth, Color, Scale);
        }
    }
}
