namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Selects every total label of the plot, whatever its category or type.
/// </summary>
public sealed class AllTotalLabelsSelection : ILabelSelection, IEquatable<AllTotalLabelsSelection>
{
    public bool Equals(AllTotalLabelsSelection? other) => other is not null;

    public override bool Equals(object? obj) => obj is AllTotalLabelsSelection;

    public override int GetHashCode() => typeof(AllTotalLabelsSelection).GetHashCode();
}
