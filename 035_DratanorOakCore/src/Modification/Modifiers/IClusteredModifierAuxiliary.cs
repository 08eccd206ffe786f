/*
 * Invertible auxiliary linking a from category and series to a to category and series; unlike
 * ICagrModifierAuxiliary, its series keys are not nullable.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Tables;

public interface IClusteredModifierAuxiliary : IModifierAuxiliary, IInvertibleAuxiliary
{
    StructureDimensionKey FromCategory { get; }
    SeriesKey FromSeries { get; }
    StructureDimensionKey ToCategory { get; }
    SeriesKey ToSeries { get; }
}
