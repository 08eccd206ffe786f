/*
 * Identifies a total-label selection by its category key and total-label type, and compares
 * instances by those two values rather than by reference.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

public class TotalLabelSelection(StructureDimensionKey categoryKey, TotalLabelType type) 
    : ILabelSelection, IEquatable<TotalLabelSelection>
{
    public StructureDimensionKey CategoryKey { get; } = categoryKey;
    
    public TotalLabelType Type { get; } = type;

    public bool Equals(TotalLabelSelection? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        
        if (other is null)
        {
            return false;
        }

        return CategoryKey == other.CategoryKey && Type == other.Type;
    }

    public override bool Equals(object? obj) => 
        obj is TotalLabelSelection other && Equals(other);

    /// <summary>
    /// Mixes the hashes of the two values that Equals compares; unchecked lets the multiplications
    /// wrap instead of throwing on overflow.
    /// </summary>
    public override int GetHashCode() => 
        unchecked((-1995904795 * -1521134295 + CategoryKey.GetHashCode()) * -1521134295 + Type.GetHashCode());
}
