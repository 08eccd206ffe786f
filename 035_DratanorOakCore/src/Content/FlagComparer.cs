/*
 * Compares flag values so that strings match regardless of case while any other object falls back
 * to its own Equals, and hash codes follow the same split so equal strings hash alike. A null on
 * either side is never equal to anything.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Content;

public sealed class FlagComparer : IEqualityComparer<object>
{
    private bool Equals(string x, string y) => x.Equals(y, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Upper-casing before hashing makes "abc" and "ABC" give the same hash code, which matches the
    /// case-insensitive string equality above.
    /// </summary>
    private int GetHashCode(string str) => str.ToUpper().GetHashCode();

    public bool Equals(object? x, object? y)
    {
        // Two nulls also return false here, because this check runs before the reference check.
        if (x is null || y is null)
        {
            return false;
        }

        if (ReferenceEquals(x, y))
        {
            return true;
        }

        // If both are strings, use string-specific comparison
        if (x is string xs && y is string ys)
        {
            return Equals(xs, ys);
        }

        // For all other types, use default equality
        return x.Equals(y);
    }

    public int GetHashCode(object obj) => obj switch
    {
        string str => GetHashCode(str),
        _          => obj.GetHashCode()
    };
}
