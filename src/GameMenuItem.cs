using System;

namespace PixelEngine
{
	/// <summary>
	/// An entry of a GameMenu: the name its button shows and the action run when it is chosen.
	/// </summary>
	public class GameMenuItem
	{
		public string Name { get; private set; }
		public Action Action { get; private set; }

		public GameMenuItem(string name, Action action)
		{
			Name = name;
			Action = action;
		}
	}
}
