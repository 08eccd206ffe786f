/*
 * Declares an empty internal attribute for classes in System.Runtime.CompilerServices, not
 * inherited by subclasses and excluded from code coverage.
 */
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
#pragma warning disable CA1050 // Declare types in namespaces
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal sealed class CompilerLoweringPreserveAttribute : Attribute
#pragma warning restore CA1050
	{
	}
}
