/*
 * Two kinds of total label, Positive (0) and Negative (1).
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public enum TotalLabelType
{
    Positive,
    Negative
}
