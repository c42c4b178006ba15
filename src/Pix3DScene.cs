/*
 * Adds distance lookup, collision passes and quad drawing to the pixel scene. The collision
 * methods look groups up by name in collisionGroups, skip group members whose CollisionEnabled is
 * false, and call CollideXY on each remaining pair. The DrawQuad overloads hand the four coloured
 * corners to the QuadBatch chosen for the image.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class Pix3DScene:PixPixelScene 
    {
        /// <summary>
        /// maxDistance shrinks to each nearer match. The result is the nearest entity strictly
        /// closer than the starting limit, or the first one found on a tie, or null if none
        /// qualifies. CollisionEnabled is not consulted here.
        /// </summary>
        public PhysicsEntity FindClosest(PhysicsEntity entity, string collisionGroup, float maxDistance)
        {
            OrderedThreadSafeList<PixObject> group = GetCollisionGroup(collisionGroup);
            PhysicsEntity closestEntity = null;
            
            // The foreach casts each item to PhysicsEntity, so the group must hold only
            // PhysicsEntity objects.
            foreach (PhysicsEntity physEntity in group)
            {
                float distance = entity.GetDistance(physEntity);
                if (distance < maxDistance)
                {
                    maxDistance = distance;
                    closestEntity = physEntity;
                }
            }

            return closestEntity;
        }

        /// <summary>
        /// Returns without work for an unknown group name. The passed entity's own CollisionEnabled
        /// is not checked, only that of the group members.
        /// </summary>
        public void Collide(PhysicsEntity entity, string collisionGroup) {
            if (!collisionGroups.ContainsKey(collisionGroup))
                return;

            foreach (PhysicsEntity compareEntity in collisionGroups[collisionGroup])
            {
                if (compareEntity.CollisionEnabled)
                {
                    entity.CollideXY(compareEntity);
                }
            }
        }

        public void Collide(String collisionGroup1, String collisionGroup2)
        {
            if (!collisionGroups.ContainsKey(collisionGroup1) || !collisionGroups.ContainsKey(collisionGroup2))
                return;

            // Every enabled entity of the first group is tested against every enabled entity of
            // the second, so groups of 3 and 4 give up to 12 CollideXY calls.
            foreach (PhysicsEntity entity in collisionGroups[collisionGroup1])
            {
                if (entity.CollisionEnabled)
                {
                    foreach (PhysicsEntity compareEntity in collisionGroups[collisionGroup2])
                    {
                        if (compareEntity.CollisionEnabled)
                        {
                            entity.CollideXY(compareEntity);
                        }
                    }
                }
            }
        }

        public void InterCollide(String collisionGroup)
        {
            if (!collisionGroups.ContainsKey(collisionGroup))
                return;

            ThreadSafeList<PixObject> group = collisionGroups[collisionGroup];
            ThreadSafeListEnumerator<PixObject> entityEnumerator = group.GetEnumerator();
            while (entityEnumerator.MoveNext())
            {
                if (!entityEnumerator.Current.CollisionEnabled)
                    continue;

                // The inner scan starts from the outer enumerator's position, so it visits the
                // entries after the current entity rather than the whole list.
                ThreadSafeListEnumerator<PixObject> compareEnumerator = entityEnumerator;
                while (compareEnumerator.MoveNext())
                {
                    if (compareEnumerator.Current.CollisionEnabled)
                    {
                        (entityEnumerator.Current as PhysicsEntity).CollideXY((compareEnumerator.Current as PhysicsEntity));
                    }
                }
            }
        }

        public void DrawQuad(PixImage image, Vector3 bottomLeft, PixColor blColor, Vector3 topLeft, PixColor tlColor, Vector3 topRight, PixColor trColor, Vector3 bottomRight, PixColor brColor)
        {
            // Corners go in bottom-left, top-left, top-right, bottom-right order, each with its
            // own colour.
            QuadBatch.GetQuadBatch(image).DrawQuad(image, bottomLeft, blColor, topLeft, tlColor, topRight, trColor, bottomRight,brColor);
        }

        public void DrawQuad(PixImage image, Rectangle srcRectangle, Vector3 bottomLeft, PixColor blColor, Vector3 topLeft, PixColor tlColor, Vector3 topRight, PixColor trColor, Vector3 bottomRight, PixColor brColor)
        {
            QuadBatch.GetQuadBatch(image).DrawQuad(image, srcRectangle, bottomLeft, blColor, topLeft, tlColor, topRight, trColor, bottomRight, brColor);
        }
    }
}
