using System.Runtime.CompilerServices;

namespace Dratanor.Office.NativeExtensionMethods
{
    /// <summary>
    /// Contains extension methods for the Int type. This is where the Zero index to One index magic can occur as
    /// there is a mismatch in .Net (0) and Office (1)
    /// </summary>
    internal static class IntExtensions
    {
        /// <summary>
        /// Converts the integer from zero index (.Net) to one index (Office)
        /// </summary>
        /// <param name="zIndex">Zero index integer value</param>
        /// <returns>One index integer value</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int ToOneIndex(this int zIndex) => zIndex + 1;

        /// <summary>
        /// Converts the integer from one index (Office) to zero index (.Net)
        /// </summary>
        /// <param name="oIndex">One index integer value</param>
        /// <returns>Zero index integer value</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int ToZeroIndex(this int oIndex) => oIndex - 1;
    }
}
