/*
 * Describes a rectangle on screen with an alpha, passed down the element tree during layout. It
 * provides value equality and simple hit and overlap tests.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public struct UILayout
    {
        public Vector2 Offset;
        public float Width;
        public float Height;
        public float Alpha;

        public Vector2 Center
        {
            // The halves are floats, so a 5-wide layout at x 0 has a centre x of 2.5.
            get { return new Vector2(Offset.X + Width/2, Offset.Y + Height/2); }
        }

        public float Right
        {
            get { return Offset.X + Width;}
        }

        public float Bottom
        {
            get { return Offset.Y + Height; }
        }

        /// <summary>
        /// Alpha defaults to fully opaque, 1.0.
        /// </summary>
        public UILayout(Vector2 offset, float width, float height)
            : this(offset, width, height, 1.0f)
        {
        }

        public UILayout(Vector2 offset, float width, float height, float alpha)
        {
            this.Offset = offset;
            this.Width = width;
            this.Height = height;
            this.Alpha = alpha;
        }

        public static bool operator == (UILayout l1, UILayout l2)
        {
            // Floats are compared exactly, so layouts that differ only by rounding are unequal.
            return l1.Offset == l2.Offset && l1.Width == l2.Width && l1.Height == l2.Height && l1.Alpha == l2.Alpha;
        }

        public static bool operator != (UILayout l1, UILayout l2)
        {
            return !(l1 == l2);
        }

        public bool ContainsPoint(Vector2 point)
        {
            // Edges are inclusive: a 10x10 layout at (0,0) contains (10,10).
            return point.X >= Offset.X && point.X <= Offset.X + Width && point.Y >= Offset.Y && point.Y <= Offset.Y + Height;
        }

        public bool Intersects(UILayout layout)
        {
            // Each test is strict, so rectangles that only touch count as intersecting.
            if (Offset.X + Width < layout.Offset.X)
                return false;
            if (Offset.X > layout.Offset.X + layout.Width)
                return false;
            if (Offset.Y + Height < layout.Offset.Y)
                return false;
            if (Offset.Y > layout.Offset.Y + layout.Height)
                return false;
            return true;
        }

        public bool Contains(UILayout layout)
        {
            // Edges are inclusive here as well, so a layout contains an identical one.
            return Offset.X <= layout.Offset.X && layout.Offset.X + layout.Width <= Offset.X + Width && Offset.Y <= layout.Offset.Y && layout.Offset.Y + layout.Height <= Offset.Y + Height; 
        }
    }
}
