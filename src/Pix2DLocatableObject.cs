/*
 * Gives an object a 2D point stored in two fields, with Position as a copy of both and
 * straight-line distances from that point.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace PixelEngine
{
    public class Pix2DLocatableObject : PixObject
    {
        [XmlIgnoreAttribute]
        public float X;
        [XmlIgnoreAttribute]
        public float Y;

        [XmlIgnoreAttribute]
        public Vector2 Position
        {
            get { return new Vector2(X, Y); }
            set { X = value.X; Y = value.Y; }
        }

        public virtual float GetDistance(PixCollidableObject otherObject)
        {
            // Measures from X and Y of both objects, which for a collidable object is its corner,
            // not its middle.
            return (float)Math.Sqrt((X - otherObject.X) * (X - otherObject.X) + (Y - otherObject.Y) * (Y - otherObject.Y));
        }

        public virtual float GetDistance(float otherX, float otherY)
        {
            return (float)Math.Sqrt((X - otherX) * (X - otherX) + (Y - otherY) * (Y - otherY));
        }
    }
}
