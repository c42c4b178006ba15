/*
 * Stacks every child over the same area. Each visible child is given the whole content layout, and
 * the reported content size is the largest width and the largest height among the children.
 */
namespace PixelEngine
{
    public class Dock : ListUIElement 
    {
        public Dock()
            : base()
        {
            HorizontalAlignment = PixelEngine.EHorizontalAlignment.Stretch;
            VerticalAlignment = PixelEngine.EVerticalAlignment.Stretch;
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;

            float elementWidth;
            float elementHeight;

            // Hidden children are measured as well. Example: children of 100x20 and 50x40 give a
            // content size of 100x40.
            foreach (UIElement element in children)
            {
                element.GetSize(out elementWidth, out elementHeight);
                if (elementHeight > height) height = elementHeight;
                if (elementWidth > width) width = elementWidth;
            }
        }

        public override void UpdateContentLayout()
        {
            foreach (UIElement element in children)
            {
                if (element.Visible)
                {
                    // Alpha is multiplied, so each child also fades with this dock's own alpha.
                    element.SetLayout(
                        new UILayout(ContentLayout.Offset, ContentLayout.Width, ContentLayout.Height, ContentLayout.Alpha * alpha)
                        );
                }
            }
        }
    }
}
