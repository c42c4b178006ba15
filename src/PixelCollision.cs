using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A static class that defines how collision between two entities should be performed. If entities have no pixel mask, they
    /// will collider based on their Collision Rectangle. Otherwise, their masks will be used.
    /// </summary>
    public static class PixelCollision
    {
        /// <summary>
        /// Checks collision between two entities. First, the rectangular bounding boxes are checked. If the bounding boxes don't intersect,
        /// then there can't be any collision, especially in the event that one or both entities don't have pixel masks.
        /// </summary>
        /// <remarks>
        /// Collision is actually performed using the object's bounding box, which, by default, is set to its collision box.
        /// If neither entity has a mask, then the entities are considered to be colliding. If only one entity has a mask,
        /// that mask is checked against the other entity's bounding box.
        /// If both entities have a mask, then a pixel-by-pixel check of overlapping mask data is performed to determine
        /// whether the two entities are actually colliding.
        /// </remarks>
        /// <param name="entity1">The first entity to check.</param>
        /// <param name="entity2">The second entity to check.</param>
        /// <returns>True if the two entities are colliding, false otherwise.</returns>
        public static bool CheckCollision(PixCollidableObject entity1, PixCollidableObject entity2)
        {
            // Disabled collision on either side wins over any overlap.
            if (!entity1.CollisionEnabled || !entity2.CollisionEnabled)
                return false;

            if (entity1.BoundingBox.Intersects(entity2.BoundingBox))
            {
                // With one mask, the masked entity is always passed first, so the result does not
                // depend on argument order. With no masks, overlapping boxes alone count as a hit.
                if (entity1.Mask != null)
                {
                    if (entity2.Mask != null)
                    {
                        return IntersectPixels(entity1.BoundingBox, entity1.Mask, entity2.BoundingBox, entity2.Mask);
                    }
                    else
                    {
                        return IntersectPixels(entity1.BoundingBox, entity1.Mask, entity2.BoundingBox);
                    }

                }
                else
                {
                    if (entity2.Mask != null)
                    {
                        return IntersectPixels(entity2.BoundingBox, entity2.Mask, entity1.BoundingBox);
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks collision between two entities. First, the rectangular bounding boxes are checked. If the bounding boxes don't intersect,
        /// then there can't be any collision.
        /// </summary>
        /// <remarks>
        /// This check will only check the given mask data for pixel-level collision checks. This can be useful if an entity has multiple masks.
        /// A pixel-by-pixel check of overlapping mask data is performed to determine
        /// whether the two entities are actually colliding.
        /// </remarks>
        /// <param name="entity1">The first entity to check.</param>
        /// <param name="mask1">The mask to evaluate for entity1.</param>
        /// <param name="entity2">The second entity to check.</param>
        /// <param name="mask2">The mask to evaluate for entity2.</param>
        /// <returns>True if the two entities are colliding, false otherwise.</returns>
        public static bool CheckCollision(PixCollidableObject entity1, PixMask mask1, PixCollidableObject entity2, PixMask mask2)
        {
            if (!entity1.CollisionEnabled || !entity2.CollisionEnabled)
                return false;

            if (entity1.BoundingBox.Intersects(entity2.BoundingBox))
            {
                // mask1 and mask2 need not be the entities' own masks, but they are placed at the
                // entities' bounding boxes and must be non-null.
                return IntersectPixels(entity1.BoundingBox, mask1, entity2.BoundingBox, mask2);
            }

            return false;
        }

        /// <summary>
        /// Checks collision between two pixel-perfect masks, defined by a position and a size (a rectangle). If both masks have a non-empty point at the same
        /// screen position, then the masks are colliding and true is returned. Otherwise, false is returned.
        /// </summary>
        /// <param name="rectangleA">The bounding box of the first mask.</param>
        /// <param name="maskA">The mask of the first entity.</param>
        /// <param name="rectangleB">The bounding box of the second mask.</param>
        /// <param name="maskB">The mask of the second entity.</param>
        /// <returns>True if the two masks are colliding; false otherwise.</returns>
        public static bool IntersectPixels(Rectangle rectangleA, PixMask maskA, Rectangle rectangleB, PixMask maskB) 
        {
            // Only loop the overlapping region of the two masks.
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            // Bottom and Right are exclusive, so an empty or negative overlap makes the loops run
            // zero times and the result is false.
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);
            
            // Loop the pixels in the intersection rectangle.
            for (int y = top; y < bottom; y++)
            {
                // A world pixel maps to column x - Left + MaskOffsetX and row y - Top +
                // MaskOffsetY of the mask data, with MaskSpan as the row stride. Example: Left 10,
                // Top 20, offsets (32, 0) and span 128 make pixel (12, 21) read index 34 + 1 * 128
                // = 162. The mask data must cover the whole box plus its offset. Only alpha 255
                // counts as solid.
                for (int x = left; x < right; x++)
                {
                    // Get the pixel position for each mask, taking into account the mask's offset.
                    PixColor ACol = maskA.MaskData[(x - rectangleA.Left + maskA.MaskOffsetX) + (y - rectangleA.Top + maskA.MaskOffsetY) * maskA.MaskSpan];
                    PixColor BCol = maskB.MaskData[(x - rectangleB.Left + maskB.MaskOffsetX) + (y - rectangleB.Top + maskB.MaskOffsetY) * maskB.MaskSpan];

                    // Check to see that both pixels are fully opaque. If they are, then collision is registered
                    // and the function can return early.
                    if (ACol.A == 255 && BCol.A == 255)
                    {
                        //The color at [x, y] in each texture is not empty, so there is a collision.
                        return true;
                    }
                }
            }

            // Finished looping through pixel masks without a collision.
            return false;
        }

        /// <summary>
        /// Checks collision between a pixel-perfect mask and a bounding box, which is not necessarily the bounding box of the mask.
        /// </summary>
        /// <param name="rectangleA">The bounding box of the mask to check.</param>
        /// <param name="maskA">A maskto intersect on.</param>
        /// <param name="rectangleB">The bounding box of the other object to check.</param>
        /// <returns>True if the mask has an opaque pixel inside rectangleB; false otherwise.</returns>
        public static bool IntersectPixels(Rectangle rectangleA, PixMask maskA, Rectangle rectangleB)
        {
            // rectangleB is only a box here: all of it is treated as solid, and only maskA is
            // sampled.
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            // Loop the pixels in the intersection rectangle.
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Get the offset into the mask data based on the position of the object on the texture (x and y) and the offset
                    // of the mask relative to its object.
                    PixColor ACol = maskA.MaskData[(x - rectangleA.Left + maskA.MaskOffsetX) + (y - rectangleA.Top + maskA.MaskOffsetY) * maskA.MaskSpan];

                    // Check to see that the pixel is fully opaque. If it is, then collision is registered
                    // and the function can return early.
                    if (ACol.A == 255)
                    {
                        //The color at [x, y] in the mask is not empty, so there is a collision.
                        return true;
                    }
                }
            }

            // Finished looping through pixel masks without a collision.
            return false;
        }

        /// <summary>
        /// Determines if a circle intersects a rectangle, which represents the mask.
        /// </summary>
        /// <param name="circleX">X center of the circle</param>
        /// <param name="circleY">Y center of the circle</param>
        /// <param name="radius">Radius of the circle</param>
        /// <param name="rectangle">Rectangle mask and boundaries</param>
        /// <param name="mask">Actual data mask</param>
        /// <returns>True if the circle intersects the mask, false otherwise.</returns>
        public static bool CircleIntersectsPixels(float circleX, float circleY, float radius, Rectangle rectangle, PixMask mask)
        {
            // The scan square is the circle's bounds, widened to whole pixels, clipped to the
            // rectangle; Bottom and Right stay exclusive.
            int top = Math.Max((int)Math.Floor(circleY - radius), rectangle.Top);
            int bottom = Math.Min((int)Math.Ceiling(circleY + radius), rectangle.Bottom);
            int left = Math.Max((int)Math.Floor(circleX - radius), rectangle.Left);
            int right = Math.Min((int)Math.Ceiling(circleX + radius), rectangle.Right);

            // Loop the pixels in the intersection rectangle.
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    PixColor color = mask.MaskData[(x - rectangle.Left + mask.MaskOffsetX) + (y - rectangle.Top + mask.MaskOffsetY) * mask.MaskSpan];

                    if (color.A == 255)
                    {
                        // Pixels are tested at their centres with a strict less-than. Example: a
                        // circle at (10, 10) with radius 2 counts pixel (11, 10), whose centre is
                        // 1.5 away, but not a pixel whose centre is exactly 2 away.
                        float distance = (float)Math.Sqrt((((x + 0.5f) - circleX) * ((x + 0.5f) - circleX)) + (((y + 0.5f) - circleY) * ((y + 0.5f) - circleY)));
                        if (distance < radius)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the center of the intersection between two entities (center in terms of UV coordinates.)
        /// </summary>
        /// <remarks>
        /// This function is used for some collision checks, such as pixel-perfect weapon collision. You can use this function to derive
        /// how to apply effects on an entity that are over more than one pixel (e.g. move an entity to avoid collision.).
        /// </remarks>
        /// <param name="entity1">The first entity in the intersection.</param>
        /// <param name="entity2">The second entity in the intersection.</param>
        /// <param name="centerX">This function will output the X location of the center of the intersection in terms of UV coordinates</param>
        /// <param name="centerY">This function will output the Y location of the center of the intersection in terms of UV coordinates</param>
        public static void GetIntersectionCenter(PixEntity entity1, PixEntity entity2, out float centerX, out float centerY)
        {
            // Both entities must have masks; neither Mask is checked for null here.
            GetIntersectionCenter(entity1.BoundingBox, entity1.Mask, entity2.BoundingBox, entity2.Mask, out centerX, out centerY);
        }

        /// <summary>
        /// Finds the center of the intersection between two entities (center in terms of UV coordinates.)
        /// </summary>
        /// <remarks>
        /// This function is used for some collision checks, such as pixel-perfect weapon collision. You can use this function to derive
        /// how to apply effects on an entity that are over more than one pixel (e.g. move an entity to avoid collision.).
        /// </remarks>
        /// <param name="rectangleA">The first entity's rectangle bounding box mask.</param>
        /// <param name="maskA">The first entity's pixel mask.</param>
        /// <param name="rectangleB">The second entity's rectangle bounding box mask.</param>
        /// <param name="maskB">The second entity's pixel mask.</param>
        /// <param name="centerX">This function will output the X location of the center of the intersection in terms of UV coordinates</param>
        /// <param name="centerY">This function will output the Y location of the center of the intersection in terms of UV coordinates</param>
        public static void GetIntersectionCenter(Rectangle rectangleA, PixMask maskA, Rectangle rectangleB, PixMask maskB, out float centerX, out float centerY)
        {
            centerX = 0;
            centerY = 0;

            int numPixels = 0;
            // The output is the average of the overlapping pixel centres, in the same coordinate
            // space as the rectangles. If no opaque pixels overlap, numPixels stays 0 and both
            // outputs become NaN (0f / 0), so call this only after a pixel collision has been
            // found.
            AccumulateIntersectionCenter(rectangleA, maskA, rectangleB, maskB, ref centerX, ref centerY, ref numPixels);

            //Turn the accumulated total into an average
            centerX /= numPixels;
            centerY /= numPixels;
        }

        /// <summary>
        /// Determines the sum of the center of the intersection masks. numPixels is also incremented between masks, roughly indirectly determining
        /// the total size of the mask.
        /// </summary>
        /// <remarks>
        /// This function is used for some collision checks. You can use this function to derive
        /// how to apply effects on an entity that are over more than one pixel (e.g. move an entity to avoid collision.).
        /// Additionally, this function can be used to accumulate the intersection area over multiple masks. For example, if an attack hits
        /// an ennemy, before applying the attack, you can call this function with masks for every collidable object to rectifu the center
        /// of the attack.
        /// </remarks>
        /// <param name="rectangleA">The first rectangle mask.</param>
        /// <param name="maskA">The first pixel mask.</param>
        /// <param name="rectangleB">The second rectangle mask.</param>
        /// <param name="maskB">The second pixel mask.</param>
        /// <param name="centerX">The sum (or initial value, if you're accumulating) of the center of the intersection.</param>
        /// <param name="centerY">The sum of the center of the intersection.</param>
        /// <param name="numPixels">The number of intersesections between the two masks.</param>
        /// <returns>
        /// True if a collision occurred between the two pixels, failse otherwise.
        /// </returns>
        public static bool AccumulateIntersectionCenter(Rectangle rectangleA, PixMask maskA, Rectangle rectangleB, PixMask maskB, ref float centerX, ref float centerY, ref int numPixels)
        {
            // Compute the region of overlap.
            int top1 = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom1 = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left1 = Math.Max(rectangleA.Left, rectangleB.Left);
            int right1 = Math.Min(rectangleA.Right, rectangleB.Right);

            // The caller owns the running totals. centerX, centerY and numPixels are only added
            // to, never reset, so several mask pairs can be summed before one division. Example:
            // hits at (4, 7) and (5, 7) add 10 to centerX, 15 to centerY and 2 to numPixels,
            // giving a centre of (5, 7.5).
            bool intersect = false;

            // For each pixel on the overlap region of the two masks, see if the mask is present.
            for (int y1 = top1; y1 < bottom1; y1++)
            {
                for (int x1 = left1; x1 < right1; x1++)
                {
                    PixColor ACol = maskA.MaskData[(x1 - rectangleA.Left + maskA.MaskOffsetX) + (y1 - rectangleA.Top + maskA.MaskOffsetY) * maskA.MaskSpan];
                    PixColor BCol = maskB.MaskData[(x1 - rectangleB.Left + maskB.MaskOffsetX) + (y1 - rectangleB.Top + maskB.MaskOffsetY) * maskB.MaskSpan];

                    if (ACol.A == 255 && BCol.A == 255)
                    {
                        // If the mask is present at this position, add the pixel's location to the cumulative total
                        // and increment the number of pixels (for averaging later)
                        centerX += x1 + 0.5f; //Account for middle of pixel
                        centerY += y1 + 0.5f;
                        numPixels++;
                        intersect = true;
                    }
                }
            }

            // Returns true only if this call found a shared opaque pixel, even when earlier calls
            // already added to the totals.
            return intersect;
        }

        /// <summary>
        /// Determines the sum of the center of the intersection masks. numPixels is also incremented between masks, roughly indirectly determining
        /// the total size of the mask.
        /// </summary>
        /// <remarks>
        /// This overload allows you to check against non-object masks (i.e., masks that aren't associated with a source image or entity).
        /// </remarks>
        /// <param name="rectangleA">The bounding box of the mask to check.</param>
        /// <param name="maskA">A maskto intersect on.</param>
        /// <param name="rectangleB">The bounding box of the other object to check.</param>
        /// <param name="centerX">The sum of the center of the intersection.</param>
        /// <param name="centerY">The sum of the center of the intersection.</param>
        /// <param name="numPixels">The number of intersesections between the mask and the rectangle.</param>
        /// <returns>True if any pixel of the mask lies inside rectangleB, false otherwise.</returns>
        public static bool AccumulateIntersectionCenter(Rectangle rectangleA, PixMask maskA, Rectangle rectangleB, ref float centerX, ref float centerY, ref int numPixels)
        {
            int top1 = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom1 = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left1 = Math.Max(rectangleA.Left, rectangleB.Left);
            int right1 = Math.Min(rectangleA.Right, rectangleB.Right);

            // This does the same accumulation as the two-mask overload, but tests only maskA's
            // opacity; rectangleB acts as a solid box.
            bool intersect = false;

            for (int y1 = top1; y1 < bottom1; y1++)
            {
                for (int x1 = left1; x1 < right1; x1++)
                {
                    PixColor ACol = maskA.MaskData[(x1 - rectangleA.Left + maskA.MaskOffsetX) + (y1 - rectangleA.Top + maskA.MaskOffsetY) * maskA.MaskSpan];
                    if (ACol.A == 255)
                    {
                        centerX += x1 + 0.5f; //Account for middle of pixel
                        centerY += y1 + 0.5f;
                        numPixels++;
                        intersect = true;
                    }
                }
            }
            return intersect;
        }

        /// <summary>
        /// Determines the UV center of the intersection between a circle and a pixel mask.
        /// </summary>
        /// <param name="circleX">The X position of the circle to test.</param>
        /// <param name="circleY">The Y position of the circle to test.</param>
        /// <param name="radius">The radius of the circle to test.</param>
        /// <param name="rectangle">The bounding box of the pixel mask to test.</param>
        /// <param name="mask">The pixel mask itself.</param>
        /// <param name="centerX">The X position of the intersection center. If the pixel and circle don't intersect, this will be 0.</param>
        /// <param name="centerY">The Y position of the intersection center. If the pixel and circle don't intersect, this will be 0.</param>
        public static void GetCircleIntersectionCenter(float circleX, float circleY, float radius, Rectangle rectangle, PixMask mask, out float centerX, out float centerY)
        {
            centerX = 0;
            centerY = 0;
            int numPixels = 0;
            int top = Math.Max((int)Math.Floor(circleY - radius), rectangle.Top);
            int bottom = Math.Min((int)Math.Ceiling(circleY + radius), rectangle.Bottom);
            int left = Math.Max((int)Math.Floor(circleX - radius), rectangle.Left);
            int right = Math.Min((int)Math.Ceiling(circleX + radius), rectangle.Right);

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    PixColor color = mask.MaskData[(x - rectangle.Left + mask.MaskOffsetX) + (y - rectangle.Top + mask.MaskOffsetY) * mask.MaskSpan];
                    if (color.A == 255)
                    {
                        float distance = (float)Math.Sqrt((((x + 0.5f) - circleX) * ((x + 0.5f) - circleX)) + (((y + 0.5f) - circleY) * ((y + 0.5f) - circleY)));
                        if (distance < radius)
                        {
                            centerX += x + 0.5f; //Account for middle of pixel
                            centerY += y + 0.5f;
                            numPixels++;
                        }
                    }
                }
            }

            // With no hits numPixels is 0. Returning here leaves both outputs at 0 instead of
            // dividing 0 by 0.
            if (numPixels == 0)
                return;

            centerX /= numPixels;
            centerY /= numPixels;
        }
    }
}
