namespace Microsoft.CodeAnalysis;

/// <summary>
///     Indicates the attributed type is to be synthesized in the compilation in which it is used.
/// </summary>
internal sealed class EmbeddedAttribute : System.Attribute
{
}
