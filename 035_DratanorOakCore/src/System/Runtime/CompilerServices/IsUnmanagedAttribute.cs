/*
 * Internal declaration of the attribute that marks the unmanaged generic constraint.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsUnmanagedAttribute : Attribute { }
}
