/*
 * Holds a flag's key, name and vector path data. The constructor rejects a null name or null path
 * data, and it records once whether the path data has any children.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Content;

public sealed class FlagDefinition
{
    public FlagDefinition(Key id, string name, MultiPathData multiPathData)
    {
        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        MultiPathData = multiPathData ?? throw new ArgumentNullException(nameof(multiPathData));
        // IsEmpty is true both when Children is a default immutable array and when it has zero
        // elements; it is not recomputed later.
        IsEmpty = MultiPathData.Children.IsDefaultOrEmpty;
    }

    public Key Id { get; }

    public bool IsEmpty { get; }

    public MultiPathData MultiPathData { get; }

    public string Name { get; }
}
