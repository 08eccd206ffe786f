/*
 * Lists auxiliary kinds with explicit values; Callout and Arrow sit at 9998 and 9999, apart from
 * the contiguous range 0 to 6.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public enum AuxiliaryType
{
    ClusteredCagr = 0,
    ClusteredValueJump = 1,
    LevelDifference = 2,
    StackedCagr = 3,
    StackedValueJump = 4,
    ValueLine = 5,
    Connector = 6,
    Callout = 9998,
    Arrow = 9999,
}
