namespace System.Runtime.CompilerServices
{
	/// <summary>
	///     Reserved to be used by the compiler for tracking metadata.
	///     This class should not be used by developers in source code.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface |
		AttributeTargets.Delegate,
		AllowMultiple = false,
		Inherited = false)]
	internal sealed class NullableContextAttribute : Attribute
	{
		/// <summary>
		/// Default nullability flag for the attributed scope, which a NullableAttribute on a member
		/// can override.
		/// </summary>
		public readonly byte Flag;

		public NullableContextAttribute(byte value)
		{
			Flag = value;
		}
	}
}
