namespace PixelEngine
{
	/// <summary>
	/// A MultiRowMenu with one row for each item, showing it as a MenuTextButton. Choosing an item
	/// runs its action.
	/// </summary>
	public class GameMenu: MultiRowMenu
	{
		private int selectFrame = -1;

		/// <summary>
		/// The first item starts highlighted, as it is the one selected.
		/// </summary>
		public GameMenu(params GameMenuItem[] items)
		{
			foreach (GameMenuItem item in items)
			{
				StartRow();
				AddMenuItem(new MenuTextButton(this, item));
			}
			if (SelectedItem != null)
			{
				(SelectedItem as IUISelectable).IsHighLighted = true;
			}
		}

		/// <summary>
		/// A tap reaches the item twice in one frame, through its text button's release and through
		/// the menu's tap gesture, so only the first selection of a frame runs the action.
		/// </summary>
		public void DoSelect(GameMenuItem item)
		{
			if (selectFrame == UnityEngine.Time.frameCount)
				return;
			selectFrame = UnityEngine.Time.frameCount;

			if (item.Action != null) item.Action();
		}
	}
}
