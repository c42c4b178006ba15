/*
 * Shows an options value as a right-aligned, vertically centred label. It uses a tappable
 * TextTouchButton on touch platforms when isTouchable is set, and a plain TextBlock otherwise.
 * Text reads and writes whichever of the two is the child.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine {
	//This class is used internally by some OptionsMenuItem to display the value they will apply.
	public class OptionsMenuValueText : UIElementWrapper {
		private bool isTouchable;

		public string Text {
			// The child type is fixed in the constructor, so any child that is not a
			// TextTouchButton is treated as a TextBlock.
			get { if (Child is TextTouchButton) {
				return (Child as TextTouchButton).Text;
				} else {
					return (Child as TextBlock).Text;
				}
			}
			set {
				if (Child is TextTouchButton) {
					(Child as TextTouchButton).Text = value;
				} else {
					(Child as TextBlock).Text = value;
				}
			}
		}

		public OptionsMenuValueText(bool isTouchable) {
			this.isTouchable = isTouchable;

			this.HorizontalAlignment = EHorizontalAlignment.Stretch;
			// Both conditions are needed for a button, so touch devices still get a plain label
			// when isTouchable is false.
			if (PixGame.SupportsTouch && isTouchable) {
				TextTouchButton button = new TextTouchButton("MenuSelect", "Blah");
				button.VerticalAlignment = EVerticalAlignment.Center;
				button.HorizontalAlignment = EHorizontalAlignment.Right;
				// Both variants share OptionsMenuItem's font and text colour.
				button.Font = OptionsMenuItem.Font;
				button.TextColor = OptionsMenuItem.TextColor;
				Child = button;
			} else {
				TextBlock text = new TextBlock("Blah");
				text.VerticalAlignment = EVerticalAlignment.Center;
				text.HorizontalAlignment = EHorizontalAlignment.Right;
				text.Font = OptionsMenuItem.Font;
				text.TextColor = OptionsMenuItem.TextColor;
				Child = text;
			}
		}
	}
}
