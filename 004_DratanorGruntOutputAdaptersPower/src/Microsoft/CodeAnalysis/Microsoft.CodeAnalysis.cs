/*
 * Declares an empty internal marker attribute named EmbeddedAttribute that carries no data.
 */
namespace Microsoft.CodeAnalysis
{
    using System;

    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
