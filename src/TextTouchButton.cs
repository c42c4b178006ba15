/*
 * Makes a touch button whose face is text. A centred, padded TextBlock is handed to the bordered
 * button base, which holds it inside a NinePatch child. The constructor keeps that TextBlock so
 * the properties here can forward to it.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class TextTouchButton : BorderedTouchButton
    {
        TextBlock textBlock;

        public String Text
        {
            get { return textBlock.Text; }
            set { textBlock.Text = value;
            }
        }

        public String SizeToText {
            get { return textBlock.SizeToText; }
            set { textBlock.SizeToText = value; }
        }

        public PixFont Font
        {
          get { return textBlock.Font; }
          set { textBlock.Font = value; }
        }

        public PixColor TextColor
        {
            get { return textBlock.TextColor; }
            set { textBlock.TextColor = value; }
        }

        public float TextHorizontalPadding
        {
            get { return textBlock.HorizontalPadding; }
            set { textBlock.HorizontalPadding = value; }
        }
        /// <summary>
        /// The defaults are read when a button is built, so changes affect only later buttons.
        /// </summary>
        public static float DefaultTextHorizontalPadding = 20.0f;

        public float TextVerticalPadding
        {
            get { return textBlock.VerticalPadding; }
            set { textBlock.VerticalPadding = value; }
        }
        public static float DefaultTextVerticalPadding = 20.0f;
        public static PixColor DefaultTextColor = PixColor.White;

        /// <summary>
        /// The name also serves as the label.
        /// </summary>
        public TextTouchButton(String name)
            : this(name, name)
        {
        }

        /// <summary>
        /// Text is set first in the initializer, so it is measured with the TextBlock's initial
        /// font and scale.
        /// </summary>
        public TextTouchButton(String name, String text) 
            : base(name, new TextBlock
                                        {
                                            Text = text,
                                            HorizontalPadding = DefaultTextHorizontalPadding,
                                            HorizontalAlignment = PixelEngine.EHorizontalAlignment.Center,
                                            VerticalPadding = DefaultTextVerticalPadding,
                                            VerticalAlignment = PixelEngine.EVerticalAlignment.Center
                                        })
        {
            textBlock = ((this.Child as NinePatch).Child as TextBlock);
            // Replaces the PixUI default colour the TextBlock starts with by this class's own
            // default.
            TextColor = DefaultTextColor;
        }
    }
}
