/*
 * Partial interface part that returns a nullable dimension type for a structure dimension
 * definition.
 */
namespace Dratanor.Oak.Core.Tables;

public partial interface IDataDimensionTypeInspector
{
    DimensionType? GetDataDimensionType(StructureDimensionDefinition dimension);
}
