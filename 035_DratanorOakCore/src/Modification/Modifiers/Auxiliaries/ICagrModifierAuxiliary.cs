/*
 * Stacked auxiliary that adds optional from and to series keys beside the inherited categories.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

public interface ICagrModifierAuxiliary : IStackedModifierAuxiliary
{
    SeriesKey? FromSeries { get; }
    SeriesKey? ToSeries { get; }
}
