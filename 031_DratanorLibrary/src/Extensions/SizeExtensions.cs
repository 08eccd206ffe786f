using System;
using System.Linq;
using System.Windows;

namespace Dratanor.Library.Extensions
{
    /// <summary>
    /// Extensions that uses the <see cref="System.Windows.Size"/> struct.
    /// </summary>
    public static class SizeExtensions
    {
        /// <summary>
        /// Determines if either the Width or the Height property in the <see cref="Size"/> object is <see cref="double.NaN"/>.
        /// </summary>
        /// <remarks>
        /// You can use the <see cref="double.IsNaN(double)"/> to check a single state, whereas this method checks two.
        /// If you need to check many sizes, use one method over two here.
        /// </remarks>
        /// <param name="self">The caller.</param>
        /// <returns><c>true</c> if either the <see cref="Size.Width"/> or <see cref="Size.Height"/> properties are <see cref="double.NaN">not a number</see>. <c>false</c> otherwise.</returns>
        public static bool IsNaN(this Size self)
        {
            // True when either dimension is NaN; infinities count as numbers here.
            return double.IsNaN(self.Width) || double.IsNaN(self.Height);
        }

        /// <summary>
        /// Takes the maximum width and height from two <see cref="Size">sizes</see> and returns a new <see cref="Size"/>
        /// </summary>
        /// <param name="arg0">The first size.</param>
        /// <param name="arg1">The 2nd size.</param>
        /// <returns>A new <see cref="Size"/> which has the maximum width and height from both of <paramref name="arg0"/> and <paramref name="arg1"/>.</returns>
        public static Size Max(this Size arg0, Size arg1)
        {
            // Example: (10, 40) and (30, 20) give (30, 40). A NaN in either size carries into that
            // dimension.
            var w = Math.Max(arg0.Width, arg1.Width);
            var h = Math.Max(arg0.Height, arg1.Height);
            return new Size(w, h);
        }

        /// <summary>
        /// Takes the minimum width and height from two <see cref="Size">sizes</see> and returns a new <see cref="Size"/>
        /// </summary>
        /// <param name="arg0">The first size.</param>
        /// <param name="arg1">The 2nd size.</param>
        /// <returns>A new <see cref="Size"/> which has the minimum width and height from both of <paramref name="arg0"/> and <paramref name="arg1"/>.</returns>
        public static Size Min(this Size arg0, Size arg1)
        {
            // Size.Empty has negative-infinite width and height, which the Size constructor
            // rejects. Min with Size.Empty therefore throws ArgumentException.
            var w = Math.Min(arg0.Width, arg1.Width);
            var h = Math.Min(arg0.Height, arg1.Height);
            return new Size(w, h);
        }

        /// <summary>
        /// Takes the rounded width and height from two <see cref="Size"/> and returns a new <see cref="Size"/>, using <see cref="Math.Round(double)"/>.
        /// </summary>
        /// <remarks>
        /// Use these very carefully, if at all. Prefer <see cref="Size"/>s from <see cref="FrameworkElement"/> instead of approximating them yourself in this method.
        /// </remarks>
        /// <param name="self">The caller.</param>
        /// <returns>A new <see cref="Size"/> which has the rounded width and height from both of <paramref name="self"/>., using <see cref="Math.Round(double)"/>.</returns>
        public static Size Rounded(this Size self)
        {
            // Math.Round(double) rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            // Size.Empty's negative infinities survive rounding and make the constructor throw.
            return new Size(Math.Round(self.Width), Math.Round(self.Height));
        }
    }
}
