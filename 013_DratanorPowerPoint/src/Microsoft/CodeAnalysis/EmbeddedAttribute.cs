/*
 * Declares an internal sealed attribute class that is itself tagged with the Embedded attribute.
 */
#pragma warning disable IDE0040 // Add accessibility modifiers

namespace Microsoft.CodeAnalysis
{
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        public EmbeddedAttribute() { }
    }
}
