/*
 * Provides a 2D scene with a fixed camera and collision queries over named groups of collidable
 * objects. The camera properties are plain virtual auto-properties that subclasses can override,
 * and CameraRectangle turns them into a screen-sized view. Each query tests the entity against
 * every other member of a named group. It returns either the first hit or the closest one, or sums
 * intersection data across every hit into the caller's ref values and optionally tells each hit
 * object it was struck.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class PixScene2D : PixScene
	{
		// default camera implementation (fixed position)
        public virtual float CameraX { get; set; }
		public virtual float CameraY { get; set; }
		public virtual float CameraDX { get; set; }
		public virtual float CameraDY { get; set; }

		public virtual Rectangle CameraRectangle
		{
			get
            {
                // The cast truncates toward zero, so a camera at -0.5 gives X 0; the size always
                // equals the screen's.
                return new Rectangle((int)CameraX, (int)CameraY, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
            }
		}

		public PixCollidableObject CheckCollision(PixCollidableObject entity, string collisionGroup)
		{
			// Returns the first hit in group order, skipping the entity itself, or null when
			// nothing collides.
			foreach (PixCollidableObject obj in GetCollisionGroup(collisionGroup))
				if (obj != entity)
					if (PixelCollision.CheckCollision(entity, obj))
						return obj;

			return null;
		}

		public PixCollidableObject CheckCollision(PixCollidableObject entity, PixMask mask, string collisionGroup)
		{
			foreach (PixCollidableObject obj in GetCollisionGroup(collisionGroup))
				if (obj != entity)
					if (PixelCollision.CheckCollision(entity, mask, obj, obj.Mask))
						return obj;
	
			return null;
		}

		public PixCollidableObject CheckClosestCollision(PixCollidableObject entity, string collisionGroup)
		{
			return CheckClosestCollision(entity, entity.Mask, collisionGroup, null);
		}

		public PixCollidableObject CheckClosestCollision(PixCollidableObject entity, PixMask mask, string collisionGroup)
		{
			return CheckClosestCollision(entity, mask, collisionGroup, null);
		}

		/// <summary>
		/// Once a hit is accepted, objects with a lower CollisionPriority are skipped, yet a
		/// higher-priority hit replaces the result only when it is closer, so the outcome depends
		/// on group order. Example: A with priority 1 at distance 5, then B with priority 0 at
		/// distance 2, returns A. In the reverse order B is kept, because A is not closer.
		/// </summary>
		public PixCollidableObject CheckClosestCollision(PixCollidableObject entity, PixMask mask, string collisionGroup, Func<PixCollidableObject, bool> filterCheck)
		{
			float minDistance = float.MaxValue;
			float highestCollisionPriority = 0.0f;
			PixCollidableObject result = null;
			float distance;

			foreach (PixCollidableObject obj in GetCollisionGroup(collisionGroup))
			{
				if (obj == entity) continue;
				if (obj.CollisionPriority < highestCollisionPriority) continue;

				// With its own mask, which may be none, the entity is tested as it stands; another
				// mask is tested against each object's.
				if (mask == entity.Mask ? PixelCollision.CheckCollision(entity, obj) : PixelCollision.CheckCollision(entity, mask, obj, obj.Mask))
				{
					// Distance compares only horizontal midpoints; vertical offset plays no part.
					distance = Math.Abs(entity.MidX - obj.MidX);
					if (distance < minDistance)
					{
						// The filter is consulted only for hits closer than the current best. A
						// rejected object never changes the distance or priority bar.
						if ((filterCheck == null) || filterCheck(obj))
						{
							minDistance = distance;
							result = obj;
							highestCollisionPriority = obj.CollisionPriority;
						}
					}
				}
			}

			return result;
		}

		public void AccumulateIntersectionCenter(PixCollidableObject entity, PixMask mask, string collisionGroup, ref float centerX, ref float centerY, ref int numPixels)
		{
			AccumulateIntersectionCenter(entity, mask, collisionGroup, ref centerX, ref centerY, ref numPixels, false);
		}

		public void AccumulateIntersectionCenter(PixCollidableObject entity, PixMask mask, string collisionGroup, ref float centerX, ref float centerY, ref int numPixels, bool notifyCollisions)
		{
			// An unknown group returns without touching the ref sums. centerX, centerY and
			// numPixels keep accumulating across every object, so the caller must set their
			// starting values.
			if (!collisionGroups.ContainsKey(collisionGroup)) return;

			foreach (PixCollidableObject obj in collisionGroups[collisionGroup])
			{
				if (obj == entity) continue;

				bool entityHit = false;
				// Objects without a mask go through the overload that takes only their bounding
				// box.
				if (obj.Mask == null)
				{
					entityHit = PixelCollision.AccumulateIntersectionCenter(entity.BoundingBox, mask, obj.BoundingBox, ref centerX, ref centerY, ref numPixels);
				}
				else
				{
					entityHit = PixelCollision.AccumulateIntersectionCenter(entity.BoundingBox, mask, obj.BoundingBox, obj.Mask, ref centerX, ref centerY, ref numPixels);
				}

				if (entityHit && notifyCollisions)
				{
					// Only objects implementing ICollisionReceiver are told, and they receive the
					// entity being tested.
					if (obj is ICollisionReceiver)
					{
						(obj as ICollisionReceiver).Collide(entity);
					}
				}
			}
		}
	}
}
