/*
 * Small helpers for WPF Rect values. Because Rect is a struct, each method works on a copy, so
 * Inflated and Intersection return a changed rectangle and leave the caller's value as it was.
 */
using System;
using System.Windows;

namespace Dratanor.Library.Extensions
{
    public static class RectExtension
    {
        public static double CalculateArea(this Rect self)
        {
            // An empty Rect has negative-infinity width and height, so it is mapped to 0 here
            // rather than multiplied.
            return self.IsEmpty ? 0 : self.Width*self.Height;
        }

        public static Point Center(this Rect self)
        {
            return new Point(self.Left + self.Width/2, self.Top + self.Height/2);
        }

        public static Rect Inflated(this Rect self, double size)
        {
            self.Inflate(size, size);

            return self;
        }

        public static Rect Inflated(this Rect self, Size size)
        {
            self.Inflate(size);

            return self;
        }

        /// <summary>
        /// Rect.Intersect turns the copy into Rect.Empty when the two rectangles do not overlap.
        /// </summary>
        public static Rect Intersection(this Rect self, Rect other)
        {
            self.Intersect(other);

            return self;
        }

        public static bool IsCloseTo(this Rect dbl, Rect value)
        {
            return dbl.X.IsCloseTo(value.X) &&
                   dbl.Y.IsCloseTo(value.Y) &&
                   dbl.Width.IsCloseTo(value.Width) &&
                   dbl.Height.IsCloseTo(value.Height);
        }

        public static Geometry.Rectangle ToRectangle(this Rect self)
        {
            return new Geometry.Rectangle(self.X, self.Y, self.Width, self.Height);
        }

        /// <summary>
        /// Math.Round uses banker's rounding by default, so a width of 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public static Rect Rounded(this Rect self)
        {
            return new Rect(
                Math.Round(self.X), 
                Math.Round(self.Y),
                Math.Round(self.Width),
                Math.Round(self.Height));
        }
    }
}
