/*
 * Keeps a scene's objects in one list and steps and draws them in the order they were added. It
 * also files collidable objects into named groups that FindClosest searches. A group is created
 * the first time its name is looked up, whether by registering, unregistering or searching, and
 * then stays in the dictionary. Every draw call goes straight to the host captured at
 * construction, so PixGame.Instance must already have its GameHost when a scene is built.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
	/// <summary>
	/// The scene base: the objects updated and drawn each frame, the named collision groups, and
	/// drawing through the game's host without any camera. Subclasses add a camera by overriding
	/// the DrawImage overloads and DrawText; the Absolute ones always draw in screen coordinates.
	/// </summary>
	public class PixScene
	{
		/// <summary>
		/// Read once in the constructor, so a scene keeps drawing through the host it was built
		/// with.
		/// </summary>
		protected UnityHost gameHost;
		/// <summary>
		/// Maps a group name to its members; RegisterForCollisions inserts with AddSorted, so
		/// members keep whatever order that list maintains rather than the order of registration.
		/// </summary>
		protected Dictionary<string, OrderedThreadSafeList<PixObject>> collisionGroups = new Dictionary<string, OrderedThreadSafeList<PixObject>>();
		ThreadSafeList<PixObject> objects = new ThreadSafeList<PixObject>();

		public PixScene()
		{
			gameHost = PixGame.Instance.GameHost;
		}

		public void AddObject(PixObject obj)
		{
			objects.AddLast(obj);
			obj.SetScene(this);
		}

		public void RemoveObject(PixObject obj)
		{
			objects.Remove(obj);
		}

		public void RemoveAllObjects()
		{
			objects.Clear();
		}

		public void RemoveAllObjectsExcept(PixObject keepObject)
		{
			// Checked before clearing, so an object that was never in the scene is not added by
			// this call; passing a stranger leaves the scene empty.
			bool keep = objects.Contains(keepObject);
			objects.Clear();
			if (keep)
				objects.AddLast(keepObject);
		}

		public virtual void Update(float secondsElapsed)
		{
			foreach (PixObject obj in objects)
				obj.Update(secondsElapsed);
		}

		public virtual void Draw()
		{
			foreach (PixObject obj in objects)
				obj.Draw();
		}

		/// <summary>
		/// An unknown name gets a new, empty group, so callers can always walk the result.
		/// </summary>
		public OrderedThreadSafeList<PixObject> GetCollisionGroup(string name)
		{
			OrderedThreadSafeList<PixObject> group;
			if (!collisionGroups.TryGetValue(name, out group))
				collisionGroups[name] = group = new OrderedThreadSafeList<PixObject>();
			return group;
		}

		public void RegisterForCollisions(PixCollidableObject entity)
		{
			// The group comes from the entity's CollisionGroup at the moment of the call.
			GetCollisionGroup(entity.CollisionGroup).AddSorted(entity);
		}

		public void UnregisterForCollisions(PixCollidableObject entity)
		{
			// Looks the entity up under its current CollisionGroup, so it must still carry the
			// group it was registered under for the removal to find it.
			GetCollisionGroup(entity.CollisionGroup).Remove(entity);
		}

		/// <summary>
		/// The member of the group nearest to the entity and strictly closer than maxDistance, or
		/// null; maxDistance narrows with each closer match, as in Pix3DScene.FindClosest.
		/// </summary>
		public PixCollidableObject FindClosest(PixCollidableObject entity, string collisionGroup, float maxDistance)
		{
			PixCollidableObject closest = null;
			foreach (PixCollidableObject obj in GetCollisionGroup(collisionGroup))
			{
				float distance = entity.GetDistance(obj);
				// Strictly less, so a tie keeps the earlier member. With maxDistance 10 and
				// distances 6, 4, 4, the result is the second member: 4 beats 6, and the third
				// member's 4 is not below the narrowed 4.
				if (distance < maxDistance)
				{
					maxDistance = distance;
					closest = obj;
				}
			}
			return closest;
		}

		public PixCollidableObject FindClosest(float x, float y, string collisionGroup, float maxDistance)
		{
			PixCollidableObject closest = null;
			foreach (PixCollidableObject obj in GetCollisionGroup(collisionGroup))
			{
				// Matches the entity overload, but measures each member's distance to the point
				// (x, y), using the same strict test and tie rule.
				float distance = obj.GetDistance(x, y);
				if (distance < maxDistance)
				{
					maxDistance = distance;
					closest = obj;
				}
			}
			return closest;
		}

		public virtual Matrix GetCameraTransform()
		{
			// Identity leaves coordinates untouched; a subclass with a camera returns its own
			// transform.
			return Matrix.Identity;
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth)
		{
			gameHost.DrawImage(image, x, y, depth, PixColor.White);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
		{
			gameHost.DrawImage(image, x, y, depth, color);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
		{
			gameHost.DrawImage(image, x, y, depth, color, scale);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			gameHost.DrawImage(image, x, y, depth, color, scale, spriteEffects);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
		{
			gameHost.DrawImage(image, x, y, depth, ref srcRect, PixColor.White);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
		{
			gameHost.DrawImage(image, x, y, depth, ref srcRect, color);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
		{
			// Passes SpriteEffects.None explicitly because the host has no srcRect overload that
			// takes a scale without effects.
			gameHost.DrawImage(image, x, y, depth, ref srcRect, color, scale, SpriteEffects.None);
		}

		public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			gameHost.DrawImage(image, x, y, depth, ref srcRect, color, scale, spriteEffects);
		}

		public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
		{
			gameHost.DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White);
		}

		public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
		{
			gameHost.DrawImage(image, depth, ref srcRect, ref destRect, color);
		}

		public virtual void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
		{
			font.DrawString(text, x, y, depth, color, scale);
		}

		/// <summary>
		/// Draws the whole image stretched over destRect.
		/// </summary>
		public void DrawImageAbsolute(PixImage image, float depth, ref Rectangle destRect, PixColor color)
		{
			// Covers the whole image, so a 32 by 16 image gives the source rectangle (0, 0, 32,
			// 16) and all of it is stretched over destRect.
			Rectangle srcRect = new Rectangle(0, 0, image.Width, image.Height);
			gameHost.DrawImage(image, depth, ref srcRect, ref destRect, color);
		}

		public void DrawImageAbsolute(PixImage image, float x, float y, float depth, PixColor color)
		{
			gameHost.DrawImage(image, x, y, depth, color);
		}

		public void DrawImageAbsolute(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			gameHost.DrawImage(image, x, y, depth, color, scale, spriteEffects);
		}

		public void DrawImageAbsolute(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
		{
			gameHost.DrawImage(image, x, y, depth, ref srcRect, color, scale, SpriteEffects.None);
		}

		public void DrawImageAbsolute(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			gameHost.DrawImage(image, x, y, depth, ref srcRect, color, scale, spriteEffects);
		}

		public void DrawTextAbsolute(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
		{
			// Not virtual, so a subclass's DrawText override never reaches this call.
			font.DrawString(text, x, y, depth, color, scale);
		}
	}
}
