/*
 * Builds a dialog button whose bordered content is a centered horizontal row: an input image for
 * the button's name, when the input manager has one, followed by a text label. SetHighlighted
 * later recolors only that label, leaving the frame and image as they are.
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
    /// <summary>
    /// Represents a button used in dialog boxes.
    /// </summary>
    public class DialogButton : BorderedTouchButton
    {
        private TextBlock displayTextBlock;

        /// <summary>
        /// Creates a new DialogButton with the specified button name and displayed text.
        /// </summary>
        public DialogButton(string buttonName, string displayText)
            : base(buttonName)
        {
            HorizontalStack content = new HorizontalStack
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Center
            };

            // This lookup only decides whether to add an image element; the element then looks the
            // image up again by the same name.
            PixImage image = PixGame.InputManager.GetInputImage(buttonName);

            if (image != null)
            {
                content.Children.Add(new ImageElement
                {
                    Image = PixGame.InputManager.GetInputImage(buttonName),
                    VerticalAlignment = EVerticalAlignment.Top
                });
            }

            displayTextBlock = new TextBlock
            {
                Text = displayText,
                TextColor = TextTouchButton.DefaultTextColor,
                HorizontalPadding = 5,
                VerticalAlignment = EVerticalAlignment.Top
            };

            content.Children.Add(displayTextBlock);
            content.HorizontalPadding = TextTouchButton.DefaultTextHorizontalPadding;
            content.VerticalPadding = TextTouchButton.DefaultTextVerticalPadding;
            // Assigning Child goes through BorderedTouchButton's override, which wraps this row in
            // a stretched nine patch that starts with the unpressed image.
            Child = content;
        }

        public void SetHighlighted(bool highlighted)
        {
            // Clearing the highlight restores the default button text color, not any color set
            // earlier.
            displayTextBlock.TextColor = highlighted ? PixColor.Yellow : TextTouchButton.DefaultTextColor;
        }
    }
}
