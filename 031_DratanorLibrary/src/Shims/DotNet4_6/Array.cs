/*
 * Back-fills Array.Empty: each T gets one cached zero-length array in EmptyArray<T>, so repeated
 * calls return it without allocating.
 */
using System;

namespace Dratanor.Library.Shims.DotNet4_6
{
    public static class Array
    {
        public static T[] Empty<T>()
        {
            return EmptyArray<T>.Value;
        }
    }

    internal static class EmptyArray<T>
    {
        public static readonly T[] Value = new T[0];
    }
}
