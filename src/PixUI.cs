/*
 * Runs one screen of user interface: it lays out a root element over a fixed rectangle, routes
 * input and draws the tree. A touch goes first to an active drag, then to an element that has
 * captured that touch ID, and otherwise to the active input element. Gestures go to capturing
 * elements first. The active input element can be swapped temporarily with a push/pop stack. A
 * drag started by BeginDrag ends in HandleDrop and HandleDragCompleted, or in HandleDragCancelled.
 * Layout is deferred: changing the root sets a flag that Draw acts on before drawing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace PixelEngine
{
    public class PixUI
    {
        /// <summary>
        /// Depth values decrease from background (0.6) to front (0).
        /// </summary>
        public const float BackgroundDepth = 0.6f;
        public const float MidgroundDepth = .5f;
        public const float ForegroundDepth = .4f;
        public const float FrontDepth = 0f;

        public static PixImage DefaultUnpressedNinePatch = PixImageGen.CreateRectangleImage(6, 6, PixColor.White, 2, PixColor.Black);
        public static PixImage DefaultPressedNinePatch = PixImageGen.CreateRectangleImage(6, 6, PixColor.White, 2, new PixColor(128, 128, 128));

        public static PixColor DefaultTextColor = PixColor.White;

        public float OffsetX
        {
            get { return offsetX; }
            set { offsetX = value; }
        }
        private float offsetX;

        public float OffsetY
        {
            get { return offsetY; }
            set { offsetY = value; }
        }
        private float offsetY;

        public float Width
        {
            get { return width; }
            set { width = value; }
        }
        private float width;

        public float Height
        {
            get { return height; }
            set { height = value; }
        }
        private float height;

        public UIElement RootUIElement
        {
            get { return rootUIElement; }
            set {
                rootUIElement = value;
                // Layout is not run here; Draw does it on the next frame.
                needLayoutUpdate = true;
            }
        }
        private UIElement rootUIElement;

        public UIElement ActiveInputUIElement
        {
          get { return activeInputUIElement; }
          set { activeInputUIElement = value; }
        }
        private UIElement activeInputUIElement;

        public bool NeedLayoutUpdate
        {
            get { return needLayoutUpdate; }
            set { needLayoutUpdate = value; }
        }

        /// <summary>
        /// Maps a touch ID to the element that captured it, with at most one element per ID.
        /// </summary>
        Dictionary<int, UIElement> touchCapture = new Dictionary<int,UIElement>();

        private object dragObject = null;
        private UIElement dragInitiator = null;
        private PixImage dragImage = null;
        /// <summary>
        /// While dragging, these hold the point the drag image is centred on, updated to the touch
        /// position on each move.
        /// </summary>
        private float dragImageXOffset = 0;
        private float dragImageYOffset = 0;

        private bool needLayoutUpdate = false;

        private Stack<UIElement> stackedActiveInputElements = new Stack<UIElement>();

        public PixUI(float offsetX, float offsetY, float width, float height)
        {
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.width = width;
            this.height = height;
        }

        public void UpdateLayout()
        {
            if (rootUIElement != null)
                rootUIElement.SetLayout(new UILayout(new Vector2(offsetX, offsetY), width, height));
            needLayoutUpdate = false;
        }

        public void Update(float secondsElapsed)
        {
            if (activeInputUIElement != null)
            {
                UIElement element = activeInputUIElement;
                element.HandleInput(PixGame.InputManager);
            }
        }

        internal void CaptureTouch(int touchID, UIElement captureElement)
        {
          // A later capture of the same ID replaces the earlier one.
          touchCapture[touchID] = captureElement;
        }

        internal void ReleaseTouch(int touchID, UIElement captureElement)
        {
          // Only the element that holds the capture can release it.
          if (touchCapture.ContainsKey(touchID) && touchCapture[touchID] == captureElement)
          {
            touchCapture.Remove(touchID);
          }
        }

        int dragTouchID;
        public bool HandleTouch(PixTouch touch)
        {
            if (activeInputUIElement == null)
                return false;
            // The drag touch is consumed whatever its state, including states the switch does not
            // list.
            if (dragObject != null && dragTouchID == touch.TouchID)
            {
                switch (touch.TouchState)
                {
                    case EPixTouchState.Moved:
                        dragImageXOffset = touch.Position.X;
                        dragImageYOffset = touch.Position.Y;
                        break;
                    case EPixTouchState.Released:
                            // The drop target is searched for from the active input element at the
                            // release point. The initiator is told the drag completed only if a
                            // target exists and its HandleDrop returns true.
                            UIElement dropElement = activeInputUIElement.AcceptsDrop(dragObject, touch.Position);
                            if (dropElement != null && dropElement.HandleDrop(dragObject)) {
                                dragInitiator.HandleDragCompleted(dragObject);
                            } else {
                                dragInitiator.HandleDragCancelled(dragObject);
                            }

                            dragObject = null;
                            dragImage = null;
                        break;
                    case EPixTouchState.Invalid:
                        dragInitiator.HandleDragCancelled(dragObject);
                        dragObject = null;
                        dragImage = null;
                        break;
                }
                return true;
            }
            else if (touchCapture.ContainsKey(touch.TouchID))
            {
                bool TouchOwned = touchCapture[touch.TouchID].HandleTouch(touch);

                // The capture ends only after the captured element has seen the release or invalid
                // touch.
                if (touch.TouchState == EPixTouchState.Invalid || touch.TouchState == EPixTouchState.Released)
                {
                    touchCapture.Remove(touch.TouchID);
                }

                return TouchOwned;
            }
            else
                return activeInputUIElement.HandleTouch(touch);
        }

        public bool HandleGesture(PixGesture gesture)
        {
            if (activeInputUIElement == null)
                return false;

            // Capturing elements are offered every gesture, whatever touch made it. The first to
            // return true stops the search, in dictionary enumeration order.
            foreach (UIElement element in touchCapture.Values)
            {
                if (element.HandleGesture(gesture))
                {
                    return true;
                }
            }

            return activeInputUIElement.HandleGesture(gesture);
        }

        public void BeginDrag(UIElement initiator, int touchID, object obj, PixImage image, float offsetX, float offsetY)
        {
            dragInitiator = initiator;
            dragTouchID = touchID;
            dragObject = obj;
            dragImage = image;
            dragImageXOffset = offsetX;
            dragImageYOffset = offsetY;
        }

        public void Draw()
        {
            UIElement.CurrentID = 2;

            if (needLayoutUpdate) {
                UpdateLayout();
            }
            if (rootUIElement != null)
              rootUIElement.Draw();

            if (dragImage != null) 
            {
                // The drag image is drawn last, centred on the touch: a 32x32 image at (100,80) is
                // drawn from (84,64).
                PixGame.Instance.UIScene.DrawImageAbsolute(dragImage, dragImageXOffset - dragImage.Width / 2, dragImageYOffset - dragImage.Height / 2, 0, PixColor.White);
            }
        }

        public void PushActiveInputElement(UIElement element) {
          // The previous element is saved even when it is null, so a matching Pop restores it. Pop
          // on an empty stack throws InvalidOperationException.
          stackedActiveInputElements.Push(activeInputUIElement);
          activeInputUIElement = element;
        }
 
        public UIElement PopActiveInputElement() {
          activeInputUIElement = stackedActiveInputElements.Pop();
          return activeInputUIElement;
        }
    }
}
