using System;

namespace Dratanor.Library.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// A shallow copy of the array, made with one block copy.
        /// </summary>
        public static T[] CloneFast<T>(this T[] source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            var copy = new T[source.Length];
            Array.Copy(source, copy, source.Length);
            return copy;
        }
    }
}
