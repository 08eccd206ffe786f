namespace System.Runtime.CompilerServices
{
	/// <summary>
	///     Reserved to be used by the compiler for tracking metadata.
	///     This class should not be used by developers in source code.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
		AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
		AllowMultiple = false, Inherited = false)]
	internal sealed class NullableAttribute : Attribute
	{
		/// <summary>
		/// One flag per type position; the single-byte constructor stores one flag for the whole
		/// type.
		/// </summary>
		public readonly byte[] NullableFlags;

		public NullableAttribute(byte value)
		{
			NullableFlags = new[] { value };
		}

		public NullableAttribute(byte[] value)
		{
			// The array is stored as given, not copied.
			NullableFlags = value;
		}
	}
}
