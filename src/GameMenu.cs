namespace PixelEngine
{
	/// <summary>
	/// A MultiRowMenu whose items are MenuTextButtons, each showing a GameMenuItem. Choosing an
	/// item runs its action.
	/// </summary>
	public class GameMenu: MultiRowMenu
	{
		private int selectFrame = -1;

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
