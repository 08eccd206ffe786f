/*
 * Provides low-level helpers that view a fixed-size inline array struct as a span or reach one
 * element by reference. They do this by reinterpreting a reference to the buffer as a reference to
 * its first element. InlineBuffer68 is such a buffer, holding 68 elements of T. The helpers do not
 * compare length or index with the buffer size, so callers must keep both within it. A non-inlined
 * throw helper for unmatched switch values sits alongside.
 */
#pragma warning disable CS9282

namespace Dratanor.Oak.Core;

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Helper methods for dealing with inline arrays.
/// </summary>
internal static class InlineArrayHelpers
{
    public static ReadOnlySpan<TElement> InlineArrayAsReadOnlySpan<TBuffer, TElement>(
        in TBuffer buffer
        , int length)
    {
        // Unsafe.AsRef turns the in parameter into a plain reference only to reach the first
        // element; the result is exposed as a read-only span.
        ref var firstElementRef = ref Unsafe.As<TBuffer, TElement>(
            ref Unsafe.AsRef(in buffer));

        return MemoryMarshal.CreateReadOnlySpan(
            in firstElementRef
            , length);
    }

    public static Span<TElement> InlineArrayAsSpan<TBuffer, TElement>(
        ref TBuffer buffer
        , int length)
    {
        ref var firstElementRef = ref Unsafe.As<TBuffer, TElement>(
            ref buffer);

        return MemoryMarshal.CreateSpan(
            ref firstElementRef
            , length);
    }

    public static ref TElement InlineArrayElementRef<TBuffer, TElement>(
        ref TBuffer buffer
        , int index)
    {
        // Unsafe.Add counts in elements, not bytes: with TElement int, index 3 yields a reference
        // 12 bytes past the buffer start.
        return ref Unsafe.Add(ref Unsafe.As<TBuffer, TElement>(ref buffer), index);
    }

    /// <summary>
    /// Kept out of line, so its callers stay small. StackTraceHidden omits this frame from traces,
    /// and DoesNotReturn tells nullable analysis that control does not continue.
    /// </summary>
    [DoesNotReturn]
    [StackTraceHidden]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowSwitchExpressionException(object unmatchedValue)
    {
        throw new SwitchExpressionException(unmatchedValue);
    }
}

/// <summary>
/// A buffer skeleton that contains 68 elements.
/// </summary>
/// <typeparam name="T">The element type of the buffer.</typeparam>
[StructLayout(LayoutKind.Auto)]
[InlineArray(68)]
internal struct InlineBuffer68<T>
{
    /// <summary>
    /// The single field sets the element type; InlineArray(68) makes the runtime lay out 68
    /// consecutive copies of it.
    /// </summary>
    private T _element0;
}
