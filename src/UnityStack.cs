using System.Collections.Generic;

namespace PixelEngine
{
	/// <summary>
	/// A plain last-in, first-out stack.
	/// </summary>
	public class UnityStack<T> : Stack<T>
	{
	}
}
