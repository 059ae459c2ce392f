/*
 * Geometry helpers for the framework's Rectangle: how deeply two rectangles overlap, the midpoint
 * of a rectangle's bottom edge, a blend between two rectangles, and a componentwise sum. None of
 * the members keep state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarWrapper
{
    public static class RectangleExtensions
    {
        /// <summary>
        /// Each component is the distance A must move along that axis to stop overlapping B, with
        /// the sign giving the direction. For A=(0,0,10,10) and B=(6,0,10,10), the centre X values
        /// are 5 and 11, so distanceX is -6 and depthX is -10+6=-4. Along Y, distanceY is 0, which
        /// takes the negative branch and gives -10. Rectangles whose edges only touch count as not
        /// overlapping and return zero.
        /// </summary>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }

        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }

        /// <summary>
        /// Each field is cast to int, which truncates toward zero. The amount is not clamped, so
        /// values outside 0 to 1 extrapolate past either rectangle.
        /// </summary>
        public static Rectangle Lerp(Rectangle minRect, Rectangle maxRect, float amount)
        {
            return new Rectangle()
            {
                X = (int)MathHelper.Lerp(minRect.X, maxRect.X, amount),
                Y = (int)MathHelper.Lerp(minRect.Y, maxRect.Y, amount),
                Width = (int)MathHelper.Lerp(minRect.Width, maxRect.Width, amount),
                Height = (int)MathHelper.Lerp(minRect.Height, maxRect.Height, amount)
            };
        }

        /// <summary>
        /// Width and Height are summed too, so the second rectangle changes the size as well as
        /// shifting the position.
        /// </summary>
        public static Rectangle Add(Rectangle rect1, Rectangle rect2)
        {
            return new Rectangle(rect1.X + rect2.X, rect1.Y + rect2.Y, rect1.Width + rect2.Width, rect1.Height + rect2.Height);
        }

    }
}
