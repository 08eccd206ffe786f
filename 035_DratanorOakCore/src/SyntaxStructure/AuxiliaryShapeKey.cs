/*
 * Identifies an auxiliary shape by a Guid. Guid.Empty serves as the empty key, and CreateUnique
 * produces new random ones. Equality comes from the record struct and hashing from the Guid alone.
 */
using Dratanor.Serialization.Composites;
using System.Diagnostics;

namespace Dratanor.Oak.Core.SyntaxStructure;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly record struct AuxiliaryShapeKey(Guid Id)
{
    public static AuxiliaryShapeKey Empty => new(Guid.Empty);

    public static AuxiliaryShapeKey CreateUnique() => new(Guid.NewGuid());

    private string DebuggerDisplay
    {
        get { return $"AuxiliaryShapeKey = {Id}"; }
    }

    public bool IsEmpty => Id == Guid.Empty;

    public override string ToString() => Id.ToString();

    public override int GetHashCode() => Id.GetHashCode();

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AuxiliaryShapeKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Field 0 stores the Guid, which is the key's only state.
            RegisterMember<Guid>(0, nameof(AuxiliaryShapeKey.Id));
        }
    }
}
