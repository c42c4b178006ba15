/*
 * Base for user interface elements that size and place themselves inside a region given by their
 * parent, draw an optional background and then their contents, and answer touches and gestures.
 * SetLayout stores the outer region and, for a visible element, derives contentLayout from fixed
 * size, padding and alignment. It then calls UpdateContentLayout. Draw uses that contentLayout for
 * the background rectangle. Subclasses supply their size and contents through GetContentSize and
 * DrawContents, and touch capture and dragging are handed to PixGame.Instance.UserInterface.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class UIElement
	{
		/// <summary>
		/// Shared counter that starts at 2 and gives each element a new ID on every Draw; the ID is
		/// passed with the background draw call.
		/// </summary>
		public static int CurrentID = 2;

		/// <summary>
		/// Reassigned on every Draw, so it follows draw order rather than staying fixed per
		/// element.
		/// </summary>
		public int ID;
		public EHorizontalAlignment HorizontalAlignment { get { return horizontalAlignment; } set { horizontalAlignment = value; } }
		public EVerticalAlignment VerticalAlignment { get { return verticalAlignment; } set { verticalAlignment = value; } }
		/// <summary>
		/// When set, HandleGesture and HandleTouch report input as handled even without a
		/// ClickAction.
		/// </summary>
		public bool AbsorbAllInput { get; set; }
		public Action<UIElement> ClickAction { get; set; }

		protected EHorizontalAlignment horizontalAlignment = EHorizontalAlignment.Left;
		protected EVerticalAlignment verticalAlignment = EVerticalAlignment.Top;
		protected bool greedy = false;
		/// <summary>
		/// Zero means no fixed size; DoLayout and GetSize then fall back to the content size or the
		/// outer layout size.
		/// </summary>
		protected float width = 0;
		protected float height = 0;
		protected float horizontalPadding = 0;
		protected float verticalPadding = 0;
		protected float alpha = 1.0f;
		protected PixColor backgroundColor = PixColor.Transparent;
		protected UILayout contentLayout = new UILayout(Vector2.Zero, 0, 0, 1.0f);
		protected bool visible = true;
		protected object tag = null;
		private int capturedTouchID = 0;

		/// <summary>
		/// VisibilityChanged runs only on a real change; assigning the current value does nothing.
		/// </summary>
		public bool Visible { get { return visible; } set { if(visible == value) return; visible = value; VisibilityChanged(); } }
		public float Width { get { return width; } set { width = value; } }
		public float Height { get { return height; } set { height = value; } }
		public float HorizontalPadding { get { return horizontalPadding; } set { horizontalPadding = value; } }
		public float VerticalPadding { get { return verticalPadding; } set { verticalPadding = value; } }
		public bool Greedy { get { return greedy; } set { greedy = value; } }
		public virtual float Alpha { get { return alpha; } set { alpha = value; } }
		public PixColor BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }
		public UILayout Layout { get { return layout; } }
		public UILayout ContentLayout { get { return contentLayout; } }
		public object Tag { get { return tag; } set { tag = value; } }

		/// <summary>
		/// Outer region given through SetLayout; contentLayout is computed from it.
		/// </summary>
		private UILayout layout = new UILayout(Vector2.Zero, 0, 0, 1.0f);

		public UIElement()
		{
		}
		
		public virtual void VisibilityChanged()
		{
		}

		public virtual void SetLayout(UILayout layout)
		{
			this.layout = layout;
			// DoLayout skips hidden elements, so an element made visible later keeps its old
			// contentLayout until SetLayout runs again.
			DoLayout();
		}
		
		private void DoLayout()
		{
			if(!visible)
				return;
				
			//
			// Prepare the layout for drawing
			//

			// 1. Calculate initial sizes : content layout width/height
			contentLayout.Alpha = layout.Alpha;
			// Width falls back in steps: content size, then fixed width minus padding on both
			// sides, then outer width minus padding. For example, width 100 with horizontal
			// padding 5 gives 90, whatever the content size.
			GetContentSize(out contentLayout.Width, out contentLayout.Height);
			if(width != 0)
				contentLayout.Width = width - horizontalPadding * 2;
			if(height != 0)
				contentLayout.Height = height - verticalPadding * 2;
			if(contentLayout.Width == 0)
			{
				contentLayout.Width = layout.Width - horizontalPadding * 2;
			}
			if(contentLayout.Height == 0)
			{
				contentLayout.Height = layout.Height - verticalPadding * 2;
			}

			// 2. Position this object in the layout region
			switch(horizontalAlignment)
			{
				case EHorizontalAlignment.Left:
					contentLayout.Offset.X = layout.Offset.X + horizontalPadding;
					break;
				case EHorizontalAlignment.Right:
					// The right edge sits padding inside the outer right edge: outer X 0, width
					// 200, padding 5 and content width 50 give X 145.
					contentLayout.Offset.X = layout.Offset.X + layout.Width - horizontalPadding - contentLayout.Width;
					break;
				case EHorizontalAlignment.Center:
					// The padding terms cancel, so content is centred in the outer region: outer X
					// 0, width 200 and content width 50 give X 75.
					contentLayout.Offset.X = layout.Offset.X + horizontalPadding + layout.Width / 2 - contentLayout.Width / 2 - horizontalPadding;
					break;
				case EHorizontalAlignment.Stretch:
					contentLayout.Offset.X = layout.Offset.X + horizontalPadding;
					contentLayout.Width = layout.Width - horizontalPadding * 2;
					break;
				case EHorizontalAlignment.Absolute:
					contentLayout.Offset.X = layout.Offset.X + horizontalPadding;
					// Absolute subtracts padding only once, so the width keeps the space on the
					// right side.
					contentLayout.Width = layout.Width - horizontalPadding;
					break;
			}

			switch(verticalAlignment)
			{
				case EVerticalAlignment.Top:
					contentLayout.Offset.Y = layout.Offset.Y + verticalPadding;
					break;
				case EVerticalAlignment.Bottom:
					contentLayout.Offset.Y = layout.Offset.Y + layout.Height - verticalPadding - contentLayout.Height;
					break;
				case EVerticalAlignment.Center:
					contentLayout.Offset.Y = layout.Offset.Y + verticalPadding + layout.Height / 2 - contentLayout.Height / 2 - verticalPadding;
					break;
				case EVerticalAlignment.Stretch:
					contentLayout.Offset.Y = layout.Offset.Y + verticalPadding;
					contentLayout.Height = layout.Height - verticalPadding * 2;
					break;
				case EVerticalAlignment.Absolute:
					contentLayout.Offset.Y = layout.Offset.Y + verticalPadding;
					contentLayout.Height = layout.Height - verticalPadding;
					break;
			}

			// 3. Update the layout of the contents
			UpdateContentLayout();
		}

		public void Draw()
		{
			// Assigned before the visibility check, so hidden elements also use up an ID.
			ID = CurrentID++;

			if(!visible)
				return;

			//
			// Draw this object
			//

			//  - Draw the background
			if(backgroundColor.A > 0)
			{
				// The background covers the padding too: it starts one padding left of and above
				// the content and is two paddings wider and taller.
				Vector2 pos = contentLayout.Offset - new Vector2(horizontalPadding, verticalPadding);
				Microsoft.Xna.Framework.Rectangle source =
					new Microsoft.Xna.Framework.Rectangle(
						0,
						0,
						(int)(contentLayout.Width + horizontalPadding * 2),
						(int)(contentLayout.Height + verticalPadding * 2));			
				// Background alpha is scaled by both the layout alpha and the element's own Alpha,
				// e.g. A 200 with 0.5 and 0.5 gives 50.
				PixGame.Instance.UIScene.DrawImageAbsolute(
					PixGame.Instance.SingleWhitePixelImage,
					pos.X, pos.Y,
					ID,
					ref source,
					new PixColor((int)backgroundColor.R, (int)backgroundColor.G, (int)backgroundColor.B, (int)(backgroundColor.A * ContentLayout.Alpha * Alpha)),
					1);
			}
			
			// - Draw the contents
			DrawContents();
		}

		public void GetSize(out float width, out float height)
		{
			GetContentSize(out width, out height);
			// Absolute alignment reports the bare content size. Otherwise a fixed size is returned
			// as is, and only the content size gets padding added on both sides.
			if(HorizontalAlignment != EHorizontalAlignment.Absolute)
			{
				if(this.width != 0)
					width = this.width;
				else
					width = width + horizontalPadding * 2;
			}
			if(VerticalAlignment != EVerticalAlignment.Absolute)
			{
				if(this.height != 0)
					height = this.height;
				else
					height = height + verticalPadding * 2;
			}
		}

		public virtual void UpdateContentLayout()
		{
		}
		
		protected virtual void GetContentSize(out float width, out float height)
		{
			width = 0;
			height = 0;
		}
		
		protected virtual void DrawContents()
		{
		}

		public virtual void HandleInput(PixInputManager inputManager)
		{
		}

		/// <summary>
		/// A tap runs ClickAction and counts as handled. Other gestures, or a tap with no
		/// ClickAction, count as handled only when AbsorbAllInput is set.
		/// </summary>
		public virtual bool HandleGesture(PixGesture gesture)
		{
			switch(gesture.GestureType)
			{
				case EPixGestureType.Tap:
					if(ClickAction != null)
					{
						ClickAction(this);
						return true;
					}
					break;
			}

			return AbsorbAllInput;
		}

		public virtual bool HandleTouch(PixTouch touch)
		{
			// Any touch is reported as handled while a ClickAction exists, but the action itself
			// runs only from HandleGesture on a tap.
			if(ClickAction != null)
			{
				return true;
			}
			else
				return AbsorbAllInput;
		}

		protected void CaptureTouch(int touchID)
		{
			capturedTouchID = touchID;
			PixGame.Instance.UserInterface.CaptureTouch(touchID, this);
		}

		protected void ReleaseTouch(int touchID)
		{
			PixGame.Instance.UserInterface.ReleaseTouch(touchID, this);
		}

		protected void BeginDrag(int touchID, object obj, PixImage image, float imageXOffset, float imageYOffset)
		{
			PixGame.Instance.UserInterface.BeginDrag(this, touchID, obj, image, imageXOffset, imageYOffset);
		}

		//
		// Drop methods
		//
		public virtual UIElement AcceptsDrop(object dropObject, Vector2 dropPosition)
		{
			return null;
		}

		public virtual bool HandleDrop(object dropObject)
		{
			return false;
		}

		public virtual void HandleDragCompleted(object dropObject)
		{
		}

		public virtual void HandleDragCancelled(object dropObject)
		{
		}
	}
}
