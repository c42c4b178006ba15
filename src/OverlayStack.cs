/*
 * Keeps a stack of overlay elements and shows only the top one as the wrapper's child. Pushing
 * shows the new element, and popping restores the one beneath or leaves no child.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class OverlayStack:UIElementWrapper
    {
        Stack<UIElement> elementStack = new Stack<UIElement>();

        public int Count
        {
            get { return elementStack.Count; }
        }

        public void PushElement(UIElement element)
        {
            elementStack.Push(element);
            this.Child = element;
        }

        public UIElement PopElement()
        {
            // Popping an empty stack throws InvalidOperationException.
            UIElement element = elementStack.Pop();
            if (elementStack.Count > 0)
            {
                Child = elementStack.Peek();
            }
            else
            {
                Child = null;
            }
            return element;
        }

        public void Clear()
        {
            elementStack.Clear();
            Child = null;
        }

    }
}
