/*
 * Draws a solid frame of BorderColor around a wrapped child element. Setting BorderThickness also
 * sets the four wrap sizes the wrapper base keeps for each side. UpdateContentLayout lets the base
 * lay out the child and then builds one rectangle per edge from the content layout. DrawContents
 * stretches the engine's single white pixel image over those four rectangles before the child is
 * drawn.
 */
using PixelEngine;

namespace PixelEngine
{
    public class Border : UIElementWrapper
    {
        private PixColor borderColor;
        public PixColor BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        private float borderThickness;
        public float BorderThickness
        {
            get { return borderThickness; }
            set { 
                borderThickness = value;
                // All four wrap sizes take the one thickness value, so there is no separate
                // thickness per side.
                topWrapHeight = bottomWrapHeight = rightWrapWidth = leftWrapWdith = borderThickness;
            }
        }

        private Microsoft.Xna.Framework.Rectangle top;
        private Microsoft.Xna.Framework.Rectangle bottom;
        private Microsoft.Xna.Framework.Rectangle right;
        private Microsoft.Xna.Framework.Rectangle left;

        /// <summary>
        /// Only this constructor sets stretch alignment; the colour-and-thickness constructor calls
        /// base() directly and keeps the base alignment.
        /// </summary>
        public Border() : base() {
            HorizontalAlignment = PixelEngine.EHorizontalAlignment.Stretch;
            VerticalAlignment = PixelEngine.EVerticalAlignment.Stretch;
        }

        public Border(PixColor borderColor, float borderThickness) : base()
        {
            this.borderColor = borderColor;
            BorderThickness = borderThickness;
        }

        public override void UpdateContentLayout()
        {
            // Set inner UIElements (content)
            base.UpdateContentLayout();

            // Each edge is cast to int, which truncates fractions. Example: offset (10,20), size
            // 100x50 and thickness 2 give top (10,20,100,2), bottom (10,68,100,2), left
            // (10,20,2,50) and right (108,20,2,50), so each corner is covered twice.
            top = new Microsoft.Xna.Framework.Rectangle((int)contentLayout.Offset.X, (int)contentLayout.Offset.Y, (int)contentLayout.Width, (int)borderThickness);
            bottom = new Microsoft.Xna.Framework.Rectangle((int)contentLayout.Offset.X, (int)(contentLayout.Offset.Y + contentLayout.Height - borderThickness), (int)contentLayout.Width, (int)borderThickness);
            left = new Microsoft.Xna.Framework.Rectangle((int)contentLayout.Offset.X, (int)contentLayout.Offset.Y, (int)borderThickness, (int)contentLayout.Height);
            right = new Microsoft.Xna.Framework.Rectangle((int)(contentLayout.Offset.X + contentLayout.Width - borderThickness), (int)contentLayout.Offset.Y, (int)borderThickness, (int)contentLayout.Height);
        }

        protected override void DrawContents()
        {
            // The tint is faded by both the layout alpha passed down from the parent and this
            // element's own alpha.
            PixColor layoutedColor = borderColor * contentLayout.Alpha * alpha;
            float id = this.ID;
           
            PixGame.Instance.UIScene.DrawImageAbsolute(PixGame.Instance.SingleWhitePixelImage, id, ref top, layoutedColor);
            PixGame.Instance.UIScene.DrawImageAbsolute(PixGame.Instance.SingleWhitePixelImage, id, ref bottom, layoutedColor);
            PixGame.Instance.UIScene.DrawImageAbsolute(PixGame.Instance.SingleWhitePixelImage, id, ref left, layoutedColor);
            PixGame.Instance.UIScene.DrawImageAbsolute(PixGame.Instance.SingleWhitePixelImage, id, ref right, layoutedColor);

            // The child is drawn after the frame.
            base.DrawContents();
        }
    }
}
