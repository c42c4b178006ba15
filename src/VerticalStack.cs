/*
 * Stacks the visible children from top to bottom, with ChildSpacing between consecutive visible
 * ones. Its natural size is the width of the widest visible child and the sum of the heights plus
 * the gaps. Layout gives every visible child the full content width at its natural height. Any
 * leftover height is then shared equally among the children that are greedy or stretch vertically.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class VerticalStack: ListUIElement
	{
		protected override void GetContentSize(out float width, out float height)
		{
			width = 0;
			height = 0;
			for (int i = 0; i < children.Count; i++)
			{
				UIElement element = children[i];
				if (!element.Visible)
					continue;

				float cwidth, cheight;
				element.GetSize(out cwidth, out cheight);
				if (cwidth > width)
					width = cwidth;
				height += cheight;
				// Spacing goes only between visible children, so none follows the last one shown.
				if (children.FindIndex(i + 1, child => child.Visible) >= 0)
				{
					height += ChildSpacing;
				}
			}
		}
		
		public override void UpdateContentLayout()
		{
			// The first pass repeats the spacing rule of GetContentSize, so the height total
			// matches the natural size.
			float allChildHeight = 0f;
			int expandingChildren = 0;
			// first get the total height of all children, and the number of expanding ones
			for (int i = 0; i < children.Count; i++)
			{
				UIElement element = children[i];
				if (!element.Visible)
					continue;

				float cwidth, cheight;
				element.GetSize(out cwidth, out cheight);
				allChildHeight += cheight;
				if (children.FindIndex(i + 1, child => child.Visible) >= 0)
				{
					allChildHeight += ChildSpacing;
				}

				if (element.Greedy || element.VerticalAlignment == EVerticalAlignment.Stretch)
					expandingChildren++;
			}

			// With a content height of 100, children of 20 and 30 and a spacing of 10, the total
			// is 60, so a single expanding child gets an extra 40. When the content area is too
			// short, the share is negative and expanding children shrink.
			float amountToDistribute = (ContentLayout.Height - allChildHeight) / expandingChildren;

			float nextY = 0;
			for (int i = 0; i < children.Count; i++)
			{
				UIElement element = children[i];
				if (!element.Visible)
					continue;

				float cwidth, cheight;
				element.GetSize(out cwidth, out cheight);
				// In that example, an expanding child of natural height 30 is laid out 70 high,
				// and the next child starts below it.
				if (element.Greedy || element.VerticalAlignment == EVerticalAlignment.Stretch)
				{
					element.SetLayout(new UILayout(new Vector2(
						ContentLayout.Offset.X,
						ContentLayout.Offset.Y + nextY),
						ContentLayout.Width,
						cheight + amountToDistribute,
						ContentLayout.Alpha * alpha));
					nextY += cheight + amountToDistribute;
				}

				else
				{
					element.SetLayout(new UILayout(new Vector2(
						ContentLayout.Offset.X, 
						ContentLayout.Offset.Y + nextY),
						ContentLayout.Width,
						cheight,
						ContentLayout.Alpha * alpha));
					nextY += cheight;
				}
				
				// Skipping the gap after the last visible child keeps the positions consistent
				// with the measured height.
				if (children.FindIndex(i + 1, child => child.Visible) >= 0)
				{
					nextY += ChildSpacing;
				}
			}

		}
	}
}
