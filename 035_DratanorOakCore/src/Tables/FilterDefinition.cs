/*
 * Defines a filter definition that has no data of its own and a serializer for it.
 */
using System.Collections.Immutable;
using System.Security.Cryptography;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables;

public sealed class FilterDefinition : IDataEquatable<FilterDefinition>
{
    /// <summary>
    /// Answers true for any argument, including null, so every two definitions count as data-equal.
    /// </summary>
    public bool IsDataEqual(FilterDefinition? other)
    { return true; }

    //=== [Serializer] ========================================================

    public sealed class Serializer : CompositeSerializer<FilterDefinition>
    {
        protected override void Configure()
        { 
            // The serializer registers no members for this type.
            SkipConstructor = true;
        }
    }
}
