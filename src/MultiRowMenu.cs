/*
 * Arranges selectable items in a grid of rows, each row a horizontal stack inside this vertical
 * stack. The selection is held as a row index plus an index within that row. Build the menu by
 * calling StartRow before AddMenuItem, because items go into the most recently started row. A tap
 * selects the touched item directly. Left and right walk the items in reading order across rows,
 * while up and down move to the item in the adjacent row that is nearest horizontally. Each
 * selection change moves the highlight from the old item to the new one.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class MultiRowMenu: VerticalStack
	{
		/// <summary>
		/// The row that receives AddMenuItem calls; it is null until StartRow runs, so StartRow
		/// must come first.
		/// </summary>
		HorizontalStack currentRow = null;

		private int selectedRow;
		private int selectedRowIndex;

		public UIElement SelectedItem
		{
			get
			{
				// Returns null when there are no rows or when the selected row is empty, which
				// lets the left and right loops step past empty rows.
				if (Children.Count > 0)
				{
					if ((Children[selectedRow] as HorizontalStack).Children.Count > 0)
					{
						return (Children[selectedRow] as HorizontalStack).Children[selectedRowIndex];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Indexes Children directly, so at least one row must exist.
		/// </summary>
		protected HorizontalStack SelectedRow
		{
			get
			{
				return (Children[selectedRow] as HorizontalStack);
			}
		}

		public MultiRowMenu()
		{
			selectedRow = 0;
			selectedRowIndex = 0;
		}

		public void StartRow()
		{
			currentRow = (new HorizontalStack() {
				HorizontalAlignment = EHorizontalAlignment.Stretch
			});
			Children.Add(currentRow as UIElement);
		}

		public void AddMenuItem(IUISelectable item)
		{
			currentRow.Children.Add(item as UIElement);
		}

		/// <summary>
		/// Re-applies the highlight to the current selection whenever visibility changes.
		/// </summary>
		public override void VisibilityChanged ()
		{
			base.VisibilityChanged ();

			(SelectedItem as IUISelectable).IsHighLighted = true;
		}

		public override bool HandleGesture(PixGesture gesture)
		{
			if (gesture.GestureType == EPixGestureType.Tap)
			{
				// Hit-testing works in two steps: first the row under the point, then the item
				// within that row.
				var row = FindChildContainingPoint(gesture.Position) as HorizontalStack;
				if (row != null)
				{
					var item = row.FindChildContainingPoint(gesture.Position);
					if (item != null)
					{
						if (SelectedItem != null)
						{
							(SelectedItem as IUISelectable).IsHighLighted = false;
						}
						selectedRow = Children.IndexOf(row);
						selectedRowIndex = row.Children.IndexOf(item);

						(SelectedItem as IUISelectable).IsHighLighted = true;
						(SelectedItem as IUISelectable).Select();

						PixGame.InputManager.ClearPressed();
						
						return true;
					}
				}
			}

			return base.HandleGesture(gesture);
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			// Selection is checked before any movement, so it acts on the item that was
			// highlighted when the frame began.
			if (SelectedItem != null && inputManager.WasClicked("MenuSelect"))
			{
				(SelectedItem as IUISelectable).Select();
				inputManager.ClearPressed();
			}

			// The previous item is kept so that its highlight can be cleared, and so that the left
			// and right loops stop after a full lap.
			UIElement oldElement = SelectedItem;
			bool moveMade = false;

			if (inputManager.WasPressed("MenuRight"))
			{
				// Moving right runs off the end of a row into the next row's first item, wrapping
				// to the first row, and skips empty rows and hidden items, back to the old item
				// at most.
				do
				{
					selectedRowIndex++;
					if (selectedRowIndex >= SelectedRow.Children.Count)
					{
						selectedRow++;
						if (selectedRow >= Children.Count)
						{
							selectedRow = 0;
						}
						selectedRowIndex = 0;
					}
				} while((SelectedItem == null || !SelectedItem.Visible) && SelectedItem != oldElement);
				moveMade = true;
			}
			
			else if (inputManager.WasPressed("MenuLeft"))
			{
				// Mirrors moving right. Stepping before the start of a row goes to the last item
				// of the previous row, wrapping to the last row.
				do
				{
					selectedRowIndex--;
					if (selectedRowIndex < 0)
					{
						selectedRow--;
						if (selectedRow < 0)
						{
							selectedRow = Children.Count - 1;
						}
						selectedRowIndex = SelectedRow.Children.Count - 1;
					}
				} while((SelectedItem == null || !SelectedItem.Visible) && SelectedItem != oldElement);
				moveMade = true;
			}

			else if (inputManager.WasPressed("MenuDown"))
			{
				// Keeps the current item's horizontal centre and picks the child of the next row
				// that is closest to that X at the row's centre height. With three rows, moving
				// down from row 2 wraps to row 0.
				Vector2 original = SelectedItem.ContentLayout.Center;

				selectedRow++;
				if (selectedRow >= Children.Count)
				{
					selectedRow = 0;
				}
				
				Vector2 centerOne = SelectedRow.ContentLayout.Center;
				UIElement closest = SelectedRow.FindClosestChild(new Vector2(original.X, centerOne.Y));
				selectedRowIndex = SelectedRow.Children.IndexOf(closest);
				moveMade = true;
			}

			else if (inputManager.WasPressed("MenuUp"))
			{
				// Same as moving down, but moving up from row 0 wraps to the last row.
				Vector2 original = SelectedItem.ContentLayout.Center;

				selectedRow--;
				if (selectedRow < 0)
				{
					selectedRow = Children.Count - 1;
				}
				
				Vector2 centerOne = SelectedRow.ContentLayout.Center;
				UIElement closest = SelectedRow.FindClosestChild(new Vector2(original.X, centerOne.Y));
				selectedRowIndex = SelectedRow.Children.IndexOf(closest);
				moveMade = true;
			}

			// Only a move plays the sound and transfers the highlight; a select alone does
			// neither.
			if (moveMade)
			{
				PixGame.Instance.PlaySound("MenuMove");
				if (oldElement != null)
				{
					(oldElement as IUISelectable).IsHighLighted = false;
				}
				(SelectedItem as IUISelectable).IsHighLighted = true;
			}
			base.HandleInput(inputManager);
		}
	}
}
