#region Using Statements
using System.Linq;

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
    /// Represents a badge that appears from offscreen and tells the user some information that warrants their attention.
    /// </summary>
    public class Popup : InputDialog
    {
        /// <summary>
        /// Creates a new popup instance.
        /// </summary>
        /// <param name="bodyText">The body text the popup should present.</param>
        /// <param name="inputs">A list of inputs that appear below the badge.</param>
        public Popup(string bodyText, params DialogInput[] inputs)
            : base(PixGame.Instance.GetImage("PopupOutlineNinePatch"), new TextBlock(bodyText))
        {
            // Inputs are added in the order given. With none, the popup shows only the body text.
            foreach (DialogInput input in inputs)
            {
                this.AddInput(input);
            }
        }
    }
}
