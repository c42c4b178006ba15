namespace PixelEngine
{
	/// <summary>
	/// An item of a MultiRowMenu: it shows whether it is highlighted and can be chosen.
	/// </summary>
	public interface IUISelectable
	{
		bool IsHighLighted { set; }
		void Select();
	}
}
