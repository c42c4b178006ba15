/*
 * Moves a 3D body by simple Euler steps: forces gathered between updates act as accelerations,
 * drag pulls velocity toward zero, and gravity is the force each step starts from.
 */
using System;
using Microsoft.Xna.Framework;

using PixelEngine;

namespace PixelEngine
{
    public class PhysicsEntity : PixObject
    {
        public Vector3 Position;
        public Vector2 Position2D
        {
            get
            {
                return new Vector2(
                    Position.X,
                    Position.Y
                    );
            }
        }
        public Vector3 Rotation;
        public Vector3 Gravity = Vector3.Zero;
        public float Drag = 5.0f;

        public bool CreatesCollisionResponse = true;

        Vector3 force = new Vector3();
        public Vector3 Velocity;

        public void ApplyForce(Vector3 newForce)
        {
            force += newForce;
        }

        public void ApplyImpulse(Vector3 impulse)
        {
            // An impulse with any NaN component is ignored whole, so one bad value can't reach the
            // velocity.
            if (!float.IsNaN(impulse.X) && !float.IsNaN(impulse.Y) && !float.IsNaN(impulse.Z))
            {
                Velocity += impulse;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            Velocity = Vector3.Zero;
            Rotation = Vector3.Zero;
        }

        public override float GetDistance(PixObject otherObject)
        {
            if (otherObject is PhysicsEntity)
            {
                return Vector3.Distance(
                    Position,
                    (otherObject as PhysicsEntity).Position
                    );
            }
            else
            {
                throw new Exception("Can't calculate distance unless the other entity is a PhysicsEntity");
            }
        }

        public virtual bool CollideXY(PhysicsEntity otherBody)
        {
            return false;
        }

        public virtual void Collide(PhysicsEntity otherEntity, Vector3 position, Vector3 normal)
        {
        }

        public override void Update(float secondsElapsed)
        {
            if (Drag > 0.0f)
            {
                // Drag is a force against velocity; with Drag 5 and a velocity of 10, it adds -50,
                // which over 0.1 seconds takes 5 off the velocity.
                ApplyForce(-Velocity * Drag);
            }

            // Position uses the velocity from before this step's force, so a force first moves the
            // body one update later.
            Position += Velocity * secondsElapsed;
            Velocity += force * secondsElapsed;
            // Resetting to Gravity rather than zero makes gravity act every step while other
            // forces last one step.
            force = Gravity;
            
            base.Update(
                secondsElapsed
                );
        }
    }
}
