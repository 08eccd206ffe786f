/*
 * Pairs a display name with a line pattern and exposes a fixed set of named default patterns,
 * starting with a solid line.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core;

/// <summary>
/// As a record struct, two presets are equal when both Name and Line match.
/// </summary>
public record struct LinePreset(string Name, Line Line)
{
    /// <summary>
    /// AsImmutableArray wraps the collection-expression array without copying it, and the same
    /// instance is returned on every access.
    /// </summary>
    public static ImmutableArray<LinePreset> Defaults { get; } = ImmutableCollectionsMarshal.AsImmutableArray<LinePreset>(
    [
            new("Solid", Line.Solid),
            new("Dot", new(1, 1)),
            new("Spaced Dot", new(1, 3)),
            new("Dash", new(2, 3)),
            new("Medium dash", new(4, 3)),
            new("Long dash", new(6, 3))
        ]);
}
