namespace PixelEngine
{
	/// <summary>
	/// The button of one GameMenuItem in a GameMenu. Subclasses give it its content and colour its
	/// text; choosing it selects its item through the menu.
	/// </summary>
	public class GameMenuButton: UIElementWrapper, IUISelectable
	{
		public static PixImage PressedNinePatch = PixUI.DefaultPressedNinePatch;
		public static PixImage UnpressedNinePatch = PixUI.DefaultUnpressedNinePatch;

		public GameMenu Menu { get; private set; }
		public GameMenuItem MenuItem { get; private set; }

		/// <summary>
		/// A highlighted button shows its text yellow, as DialogButton does.
		/// </summary>
		public bool IsHighLighted
		{
			set { SetTextColor(value ? PixColor.Yellow : TextTouchButton.DefaultTextColor); }
		}

		public GameMenuButton(GameMenu menu, GameMenuItem item)
		{
			Menu = menu;
			MenuItem = item;
		}

		public void Select()
		{
			Menu.DoSelect(MenuItem);
		}

		public virtual void SetTextColor(PixColor color)
		{
		}
	}
}
