/*
 * Lays out visible children left to right, with ChildSpacing between consecutive visible ones.
 * Hidden children take no space. GetContentSize reports the natural size: the sum of widths plus
 * gaps, and the tallest height. UpdateContentLayout splits any leftover content width equally
 * among greedy or stretched children. It then places every child at the full content height.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine {
	public class HorizontalStack: ListUIElement {
		protected override void GetContentSize(out float width, out float height) {
			width = 0;
			height = 0;

			for(int i = 0; i < children.Count; i++) {
				UIElement element = children[i];
				if (!element.Visible) continue;
				float eWidth, eHeight;
				element.GetSize(out eWidth, out eHeight);

				if (eHeight > height)
					height = eHeight;

				// Widths 10, 20 and 30 with spacing 5 give 10 + 5 + 20 + 5 + 30 = 70.
				width += eWidth;

				// Spacing goes only between visible children, so none follows the last one shown.
				if (children.FindIndex(i + 1, child => child.Visible) >= 0) {
					width += ChildSpacing;
				}
			}
		}

		public override void UpdateContentLayout() {
			//get full size, number of greedy/stretched children
			float fullWidth = 0;
			int stretchedCount = 0;

			for (int i = 0; i < children.Count; i++) {
				UIElement element = children[i];
				if (!element.Visible) continue;
				float eWidth, eHeight;
				element.GetSize(out eWidth, out eHeight);
				fullWidth += eWidth;

				if (children.FindIndex(i + 1, child => child.Visible) >= 0) {
					fullWidth += ChildSpacing;
				}

				// Counts children that are greedy or have stretch alignment; only these share the
				// leftover width.
				if (element.Greedy || element.HorizontalAlignment == EHorizontalAlignment.Stretch)
					stretchedCount++;
			}

			//calculate how much extra space each stretch element gets.
			float stretchWidth =  (ContentLayout.Width - fullWidth) / stretchedCount;

			//place each element sequentially
			float offsetAccumulate = 0;
			for (int i = 0; i < children.Count; i++) {
				UIElement element = children[i];
				if (!element.Visible) continue;
				float eWidth, eHeight;
				element.GetSize(out eWidth, out eHeight);
				if(element.Greedy || element.HorizontalAlignment == EHorizontalAlignment.Stretch) {
					// Alpha is the container's layout alpha multiplied by its own alpha field.
					element.SetLayout(new UILayout(new Vector2(ContentLayout.Offset.X + offsetAccumulate, ContentLayout.Offset.Y), eWidth + stretchWidth, ContentLayout.Height, ContentLayout.Alpha * alpha));

					offsetAccumulate += eWidth + stretchWidth;
				} else {
					element.SetLayout(new UILayout(new Vector2(ContentLayout.Offset.X + offsetAccumulate, ContentLayout.Offset.Y), eWidth, ContentLayout.Height, ContentLayout.Alpha * alpha));

					offsetAccumulate += eWidth;
				}

				if (children.FindIndex(i + 1, child => child.Visible) >= 0) {
					offsetAccumulate += ChildSpacing;
				}
			}
		}
	}
}
