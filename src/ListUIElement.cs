using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	/// <summary>
	/// Holds a list of children; subclasses lay them out. Drawing and input go to the visible
	/// children, touches, gestures and drops to the visible child under the position.
	/// </summary>
	public class ListUIElement: UIElement
	{
		protected List<UIElement> children = new List<UIElement>();
		public List<UIElement> Children { get { return children; } }
		public float ChildSpacing { get; set; }

		/// <summary>
		/// Every child is asked to draw, so hidden ones still take their draw ID; only the visible
		/// ones draw.
		/// </summary>
		protected override void DrawContents()
		{
			for (int i = 0; i < children.Count; i++)
			{
				children[i].Draw();
			}
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			for (int i = 0; i < children.Count; i++)
			{
				if (children[i].Visible)
					children[i].HandleInput(inputManager);
			}
		}

		/// <summary>
		/// The first visible child whose layout holds the position and takes the touch wins; if
		/// none does, the element handles it itself.
		/// </summary>
		public override bool HandleTouch(PixTouch touch)
		{
			for (int i = 0; i < children.Count; i++)
			{
				UIElement child = children[i];
				if (child.Visible && child.Layout.ContainsPoint(touch.Position) && child.HandleTouch(touch))
					return true;
			}
			return base.HandleTouch(touch);
		}

		public override bool HandleGesture(PixGesture gesture)
		{
			for (int i = 0; i < children.Count; i++)
			{
				UIElement child = children[i];
				if (child.Visible && child.Layout.ContainsPoint(gesture.Position) && child.HandleGesture(gesture))
					return true;
			}
			return base.HandleGesture(gesture);
		}

		/// <summary>
		/// Drops are never accepted by the list itself, only by the visible child under the
		/// position.
		/// </summary>
		public override UIElement AcceptsDrop(object dropObject, Vector2 dropPosition)
		{
			UIElement child = FindChildContainingPoint(dropPosition);
			if (child != null)
				return child.AcceptsDrop(dropObject, dropPosition);
			return null;
		}

		/// <summary>
		/// Returns the first visible child whose layout holds the point, or null.
		/// </summary>
		public UIElement FindChildContainingPoint(Vector2 point)
		{
			foreach (UIElement child in children)
			{
				if (child.Visible && child.Layout.ContainsPoint(point))
					return child;
			}
			return null;
		}

		/// <summary>
		/// Returns the child whose content centre is nearest the point, hidden children included,
		/// or null when there are none.
		/// </summary>
		public UIElement FindClosestChild(Vector2 point)
		{
			UIElement closest = null;
			float closestDistance = float.MaxValue;
			foreach (UIElement child in children)
			{
				float distance = Vector2.Distance(child.ContentLayout.Center, point);
				if (distance < closestDistance)
				{
					closest = child;
					closestDistance = distance;
				}
			}
			return closest;
		}
	}
}
