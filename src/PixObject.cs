using System;
using System.Xml.Serialization;

namespace PixelEngine
{
    /// <summary>
    /// Base of every game object. The scene starts as the game's current scene, so an object that
    /// is never added to one still has a scene to draw in; AddObject hands it the scene it joins.
    /// CompareTo orders by CollisionPriority, so a collision group keeps the highest first.
    /// </summary>
    public class PixObject : IInitializable, IComparable
    {
        protected PixScene scene;

        [XmlIgnoreAttribute]
        public bool CollisionEnabled { get; set; }
        [XmlIgnoreAttribute]
        public float CollisionPriority { get; set; }
        /// <summary>
        /// The name of the collision group that RegisterForCollisions puts the object in.
        /// </summary>
        [XmlIgnoreAttribute]
        public string CollisionGroup { get; set; }

        public PixObject()
        {
            CollisionEnabled = true;
            scene = PixGame.Instance.Scene;
        }

        public void SetScene(PixScene scene)
        {
            this.scene = scene;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(float secondsElapsed)
        {
        }

        public virtual void Draw()
        {
        }

        /// <summary>
        /// A plain object has no position, so it is never near another; PhysicsEntity measures.
        /// </summary>
        public virtual float GetDistance(PixObject otherObject)
        {
            return float.MaxValue;
        }

        public int CompareTo(object obj)
        {
            return CollisionPriority.CompareTo(((PixObject)obj).CollisionPriority);
        }
    }
}
