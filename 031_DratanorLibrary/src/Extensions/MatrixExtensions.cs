using System.Windows;
using System.Windows.Media;

using Dratanor.Library.Extensions;

namespace Dratanor.Library.Extensions
{
    /// <summary>
    /// Extensions that use the <see cref="System.Windows.Media.Matrix"/> class.
    /// </summary>
    public static class MatrixExtensions
    {
        /// <summary>
        /// Gets the rotation angle of the matrix.
        /// </summary>
        /// <param name="source">The caller.</param>
        /// <returns>The rotation angle in degrees, between -180 and 180.</returns>
        public static double GetRotationAngle(this Matrix source)
        {
            var xaxis = new Vector(1, 0);
            // Only the x axis is transformed, and Vector.Multiply ignores the matrix offsets.
            // Example: a 90° rotation maps (1,0) to (0,1), giving 90. Skew also changes the
            // result.
            var translatedaxis = Vector.Multiply(xaxis, source);
            return Vector.AngleBetween(xaxis, translatedaxis);
        }
    }
}
