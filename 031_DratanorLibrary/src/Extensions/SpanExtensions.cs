using System.Runtime.InteropServices;

namespace Dratanor.Library.Extensions;

public static class SpanExtensions
{
	/// <summary>
	/// Views the elements as another struct of the same layout (a record struct over one key as
	/// that key), without copying.
	/// </summary>
	public static ReadOnlySpan<TTo> Reinterpret<TFrom, TTo>(this ReadOnlySpan<TFrom> span)
		where TFrom : struct
		where TTo : struct =>
		MemoryMarshal.Cast<TFrom, TTo>(span);
}
