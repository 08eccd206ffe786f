/*
 * Adds the two endpoints of a Cagr auxiliary, from and to; each is a category dimension key plus
 * an optional series key that may be null.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface ICagrAuxiliarySyntaxAnnotation : IAuxiliarySyntaxAnnotation
{
    StructureDimensionKey FromCategory { get; }
    SeriesKey? FromSeries { get; }
    StructureDimensionKey ToCategory { get; }
    SeriesKey? ToSeries { get; }
}
