/*
 * Immutable record holding a from and a to value, plus an optional label format.
 */
namespace Dratanor.Oak.Core.Modification.Contexts;

public sealed record class FromToCalculation(double From, double To, LabelFormat? Format);
