/*
 * Partial interface part that reports whether a structure dimension's data is visible.
 */
namespace Dratanor.Oak.Core.Tables;

public partial interface IVisibilityInspector
{
    bool IsDataVisible(StructureDimensionDefinition input);
}
