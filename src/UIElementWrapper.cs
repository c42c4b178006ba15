/*
 * Wraps one child inside fixed margins on each side. Its size is the child's size plus the
 * margins, and the child is laid out in the inner rectangle that remains. Drawing, touch, gesture,
 * input and drop handling go to the child. Touch and gestures fall back to the base element when
 * the child does not handle them. Subclasses set the four protected margins.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class UIElementWrapper: UIElement
	{
		UIElement child = null;
		public virtual UIElement Child
		{
			get
			{
				return child;
			}
			set
			{
				child = value;
			}
		}

		/// <summary>
		/// The margins start at zero, so by default the wrapper takes exactly the child's size.
		/// </summary>
		protected float leftWrapWdith = 0;
		protected float rightWrapWidth = 0;
		protected float topWrapHeight = 0;
		protected float bottomWrapHeight = 0;

		protected override void GetContentSize(out float width, out float height)
		{
			width = 0;
			height = 0;
			if (child != null)
			{
				child.GetSize(out width, out height);
			}

			// Margins are added even without a child. A 100x20 child with left and right margins
			// of 4 gives a width of 108.
			width += leftWrapWdith + rightWrapWidth;
			height += topWrapHeight + bottomWrapHeight;
		}

		public override void UpdateContentLayout()
		{
			if (child != null && child.Visible)
			{
				// The inner rectangle subtracts the margins again: a content width of 108 minus 4
				// + 4 gives the child 100. Alpha is multiplied down through the nesting.
				child.SetLayout(new UILayout(
					new Vector2(ContentLayout.Offset.X + leftWrapWdith, ContentLayout.Offset.Y + topWrapHeight),
					ContentLayout.Width - (leftWrapWdith + rightWrapWidth),
					ContentLayout.Height - (topWrapHeight + bottomWrapHeight),
					ContentLayout.Alpha * alpha));
			}
		}

		protected override void DrawContents()
		{
			// Only the wrapper's own visibility is checked here; the child is drawn whether or not
			// it is visible.
			if (!Visible)
				return;

			if (child != null)
				child.Draw();
		}

		public override bool HandleTouch(PixTouch touch)
		{
			if (child != null && child.Visible)
			{
				if (child.HandleTouch(touch))
				{
					return true;
				}
			}
			return base.HandleTouch(touch);
		}

		public override bool HandleGesture(PixGesture gesture)
		{
			if (child != null && child.Visible)
			{
				if (child.HandleGesture(gesture))
				{
					return true;
				}
			}
			return base.HandleGesture(gesture);
		}

		/// <summary>
		/// Input goes only to a visible child and is not passed on to the base element.
		/// </summary>
		public override void HandleInput(PixInputManager inputManager)
		{
			if (child != null && child.Visible)
				child.HandleInput(inputManager);
		}

		public override UIElement AcceptsDrop(object dropObject, Vector2 dropPosition)
		{
			if (child != null && child.Visible)
			{
				return child.AcceptsDrop(dropObject, dropPosition);
			}
			else return null;
		}
	}
}
