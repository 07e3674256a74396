/*
 * Provides extension helpers on the XNA Rectangle: clipping to a bound, overlap, bounding union,
 * growing a running box, and stepping toward a goal rectangle. The file also holds a small class
 * that pairs a name with a play screen.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    public static class RectangleExtensions
    {
        /// <summary>
        /// Return a rectangle that is clipped to the given clip rectangle
        /// </summary>
        public static Rectangle GetClippedRect(this Rectangle rectToClip, Rectangle clipper)
        {
            // left is greatest of left edges
            Rectangle result = rectToClip;
            // The top-left corner moves to whichever edge is further in, and the size shrinks by
            // the distance moved. Clipping (-2,-1,10,7) to (0,0,5,5) gives a corner of (0,0) and a
            // size of 8 by 6 at this point.
            result.X = Math.Max(rectToClip.Left, clipper.Left);
            result.Y = Math.Max(rectToClip.Top, clipper.Top);

            result.Width = result.Width - (result.X - rectToClip.X);
            result.Height = result.Height - (result.Y - rectToClip.Y);

            // The far edges are then trimmed. Continuing the example, a right edge of 8 and a
            // bottom of 6 both exceed 5, giving (0,0,5,5).
            if( result.Right > clipper.Right )
            {
                result.Width = result.Width - ( result.Right - clipper.Right );
            }
            if( result.Bottom > clipper.Bottom )
            {
                result.Height = result.Height - ( result.Bottom - clipper.Bottom );
            }

            // A rectangle wholly outside the clipper comes out empty, not negative.
            result.Width = Math.Max( result.Width, 0 );
            result.Height = Math.Max( result.Height, 0 );

            return result;
        }

        /// <summary>
        /// Return an intersecting rectangle
        /// </summary>
        public static Rectangle GetIntersecting(this Rectangle r1, Rectangle r2)
        {
            Rectangle intersection = Rectangle.Empty;
            // Rectangles that do not intersect give Rectangle.Empty. Otherwise the result spans
            // from the larger near edges to the smaller far edges.
            if( !r1.Intersects( r2 ) )
            {
                return intersection;
            }

            intersection.X = Math.Max( r1.Left, r2.Left );
            intersection.Y = Math.Max( r1.Top, r2.Top );
            intersection.Width = Math.Min( r1.Right, r2.Right ) - intersection.X;
            intersection.Height = Math.Min( r1.Bottom, r2.Bottom ) - intersection.Y;

            return intersection;
        }

        /// <summary>
        /// Return a merged rectangle
        /// </summary>
        public static Rectangle GetMergedRect(this Rectangle r1, Rectangle r2)
        {
            Rectangle merged = Rectangle.Empty;
            // Returns the bounding box of both rectangles, including any gap between them. Merging
            // (0,0,2,2) with (5,5,1,1) gives (0,0,6,6).
            merged.X = Math.Min( r1.Left, r2.Left );
            merged.Y = Math.Min( r1.Top, r2.Top );

            merged.Width = Math.Max( r1.Right, r2.Right ) - merged.X;
            merged.Height = Math.Max( r1.Bottom, r2.Bottom ) - merged.Y;

            return merged;
        }

        /// <summary>
        /// Returns the union of the two Rectangle
        /// </summary>
        public static Rectangle GetGrowRect(this Rectangle original, Rectangle newRect)
        {
            // Empty stands for "no box yet", so growing from Empty returns the new rectangle as it
            // is instead of stretching the box back to the origin. A real zero-sized rectangle at
            // (0,0) is treated the same way.
            if( original == Rectangle.Empty ) return newRect;
            if( newRect == Rectangle.Empty ) return original;
            return GetMergedRect( original, newRect );
        }

        public static Rectangle GetTransition(this Rectangle target, Rectangle goal, int rate)
        {
            // Each component moves by the step that MathFunctions.InterpolateValue returns for its
            // current value, goal and rate. Rectangle is a struct, so the caller's rectangle is
            // unchanged and only the returned value reflects the move.
            target.X = target.X + MathFunctions.InterpolateValue( target.X, goal.X, rate );
            target.Y = target.Y + MathFunctions.InterpolateValue( target.Y, goal.Y, rate );
            target.Width = target.Width + MathFunctions.InterpolateValue( target.Width, goal.Width, rate );
            target.Height = target.Height + MathFunctions.InterpolateValue( target.Height, goal.Height, rate );
            return target;
        }

        public static void PerformRectClippingTest()
        {
            // By the trace in GetClippedRect, clipping these two rectangles yields (0,0,5,5).
            Rectangle r1 = new Rectangle( -2, -1, 10, 7 );
            Rectangle r2 = new Rectangle( 0, 0, 5, 5 );

            RectangleExtensions.GetClippedRect( r1, r2 );
        }
    }

    /// <summary>
    /// Pairs a name with a PlayScreen instance.
    /// </summary>
    public class ScreenEntry
    {
        public String name;
        public PlayScreen screen;

        public ScreenEntry( String name, PlayScreen screen )
        {
            this.name = name;
            this.screen = screen;
        }
    }
}
