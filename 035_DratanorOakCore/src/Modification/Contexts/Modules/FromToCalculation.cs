/*
 * Immutable record pairing a From and To value with a label format, compared by value.
 */
namespace Dratanor.Oak.Core.Modification.Contexts.Modules;

public sealed record FromToCalculation(double From, double To, LabelFormat Format);
