namespace PixelEngine
{
	/// <summary>
	/// A game state that shows a UI: while it runs, Element is the root of the game's user
	/// interface and takes its input.
	/// </summary>
	public class UIGameState : PixGameState
	{
		public UIElement Element { get; set; }

		public override void Start()
		{
			base.Start();
			Resume();
		}

		/// <summary>
		/// Makes Element the root of the user interface and the element that takes its input.
		/// </summary>
		public override void Resume()
		{
			PixGame.Instance.UserInterface.RootUIElement = Element;
			PixGame.Instance.UserInterface.ActiveInputUIElement = Element;
		}

		/// <summary>
		/// Clears only what is still this state's Element, so a state stopped after its transition
		/// leaves the next state's UI in place.
		/// </summary>
		public override void Stop()
		{
			base.Stop();
			PixUI userInterface = PixGame.Instance.UserInterface;
			if (userInterface.RootUIElement == Element)
				userInterface.RootUIElement = null;
			if (userInterface.ActiveInputUIElement == Element)
				userInterface.ActiveInputUIElement = null;
		}
	}
}
