/*
 * Keeps one selected index into a vertical stack of children. Each input pass goes only to the
 * selected child, then the selection moves on MenuNext or MenuPrevious, wrapping at both ends.
 * SelectIndex reports each change through the virtual SelectionChanged before it stores the new
 * index, so overrides can read both the old and the new index.
 */
using System;

namespace PixelEngine
{
	public class UIMenu: VerticalStack
	{
		protected int selectedIndex = 0;
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				selectedIndex = value;
			}
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			if (children.Count > 0)
			{
				children[selectedIndex].HandleInput(inputManager);

				if (inputManager.WasClicked("MenuNext"))
				{
					// Keeps stepping until a visible child is reached, skipping hidden entries; with
					// none visible it steps once.
					do
					{
						SelectIndex(selectedIndex+1);
					}
					while (!Children[selectedIndex].Visible && Children.Exists(child => child.Visible));
				}

				if (inputManager.WasClicked("MenuPrevious"))
				{
					do
					{
						SelectIndex(selectedIndex-1);
					}
					while (!Children[selectedIndex].Visible && Children.Exists(child => child.Visible));
				}
			}
		}

		public void SelectIndex(int index)
		{
			SelectIndex(index, true);
		}

		public void SelectIndex(int index, bool userInitiated)
		{
			// With 3 children, an index of 3 becomes 0 and -1 becomes 2. Only exactly Count wraps,
			// and any negative index maps to the last child.
			if (index == children.Count)
				index = 0;
			if (index < 0)
				index = children.Count - 1;

			SelectionChanged(selectedIndex, index, userInitiated);
			selectedIndex = index;
		}

		public virtual void SelectionChanged(int oldIndex, int newIndex, bool userInitiated)
		{
		}
	}
}
