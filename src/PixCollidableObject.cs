/*
 * Adds a size to a 2D point, treating X and Y as the box's corner, and derives a middle point, a
 * whole-number bounding box and center-to-center distances from it.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace PixelEngine
{
    public class PixCollidableObject : Pix2DLocatableObject
    {
        protected float width;
        protected float height;

        protected PixMask mask;

        [XmlIgnoreAttribute]
        public float Width { get { return width; } set { width = value; } }
        [XmlIgnoreAttribute]
        public float Height { get { return height; } set { height = value; } }

        [XmlIgnoreAttribute]
        public virtual Rectangle BoundingBox
        {
            // The float box is cut to whole numbers by the int casts, which drop fractions toward
            // zero.
            get { return new Rectangle((int)X, (int)Y, (int)width, (int)height); }
        }

        [XmlIgnoreAttribute]
        public PixMask Mask { get { return mask; } set { mask = value; } }

        [XmlIgnoreAttribute]
        public float MidX
        {
            get { return X + Width / 2.0f; }
            // Setting the middle moves the corner; with Width 10, MidX 50 puts X at 45.
            set { X = value - Width / 2.0f; }
        }

        [XmlIgnoreAttribute]
        public float MidY
        {
            get { return Y + Height / 2.0f; }
            set { Y = value - Height / 2.0f; }
        }

        [XmlIgnoreAttribute]
        public Vector2 MidPoint
        {
            get { return new Vector2(MidX, MidY); }
            set { MidX = value.X; MidY = value.Y; }
        }

        public override float GetDistance(PixCollidableObject otherObject)
        {
            // Both overloads measure from the middle, so a collidable object's distance differs
            // from the corner-based base version.
            return (float)Math.Sqrt((MidX - otherObject.MidX) * (MidX - otherObject.MidX) + (MidY - otherObject.MidY) * (MidY - otherObject.MidY));
        }

        public override float GetDistance(float otherX, float otherY)
        {
            return (float)Math.Sqrt((MidX - otherX) * (MidX - otherX) + (MidY - otherY) * (MidY - otherY));
        }
    }
}
