using System.Runtime.CompilerServices;

namespace Dratanor.Serialization;

public static class IReaderExtensions
{
	/// <summary>
	/// Reads a record count (collection extent), passing the in-memory size of <typeparamref name="T"/>
	/// plus <paramref name="recordBytes"/> as the per-item allocation size of the reader.
	/// </summary>
	public static int ReadCount<T>(this IReader reader, int recordBytes = 0, int minimumBytesPerItem = 1)
		=> reader.ReadCount(minimumBytesPerItem, Unsafe.SizeOf<T>() + recordBytes);
}
