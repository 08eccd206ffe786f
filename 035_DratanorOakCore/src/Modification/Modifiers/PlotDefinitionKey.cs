/*
 * Wraps a Guid as a typed key whose equality, hash code and string form all come straight from
 * that Guid. Two keys built from the same Guid are therefore interchangeable in dictionaries and
 * comparisons.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
public struct PlotDefinitionKey(Guid id) : IEquatable<PlotDefinitionKey>
{
    /// <summary>
    /// Equal to default(PlotDefinitionKey), because an unset Guid is Guid.Empty. CreateUnique is
    /// what gives a fresh key.
    /// </summary>
    public static PlotDefinitionKey Empty => new (Guid.Empty);

    public static PlotDefinitionKey Create(Guid guid) => new(guid);
    public static PlotDefinitionKey CreateUnique() => new(Guid.NewGuid());

    public Guid Id { get; } = id;

    private string DebuggerDisplay =>
        $"PlotDefinitionKey = {Id}";

    public bool Equals(PlotDefinitionKey other) =>
        Id.Equals(other.Id);

    public override bool Equals(object? obj) =>
        obj is PlotDefinitionKey pk && Equals(pk);

    public override int GetHashCode() => Id.GetHashCode();

    public override string ToString() => Id.ToString();

    public static bool operator ==(PlotDefinitionKey x, PlotDefinitionKey y) => x.Equals(y);

    public static bool operator !=(PlotDefinitionKey x, PlotDefinitionKey y) => !(x == y);

    /// <summary>
    /// Stores only Id, at index 0.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<PlotDefinitionKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
