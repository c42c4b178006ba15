/*
 * Shows a menu item as a text touch button that stretches horizontally and uses the shared
 * nine-patch images. Releasing the button asks the owning menu to select this item.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class MenuTextButton: GameMenuButton
	{
		public MenuTextButton(GameMenu menu, GameMenuItem item)
			: base(menu, item)
		{
			Child = new TextTouchButton("Blah", item.Name)
			{
				ReleaseAction = OnClick,
				VerticalAlignment = EVerticalAlignment.Center,
				HorizontalAlignment = EHorizontalAlignment.Stretch,
				VerticalPadding = 0,
				HorizontalPadding = PixGame.PixelScale * 2,
				PressedNinePatch = GameMenuButton.PressedNinePatch,
				UnpressedNinePatch = GameMenuButton.UnpressedNinePatch
			};
		}

		/// <summary>
		/// Relies on Child still being the TextTouchButton built in the constructor.
		/// </summary>
		public override void SetTextColor(PixColor color)
		{
			(Child as TextTouchButton).TextColor = color;
		}

		void OnClick()
		{
			Menu.DoSelect(MenuItem);
		}
	}
}
