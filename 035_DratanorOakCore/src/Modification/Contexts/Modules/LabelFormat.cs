/*
 * Immutable record pairing a composite number format with a text style, compared by value.
 */
namespace Dratanor.Oak.Core.Modification.Contexts.Modules;

public sealed record LabelFormat(Dratanor.Data.NumberFormatting.ICompositeNumberFormat NumberFormat, Dratanor.Data.Infrastructure.TextStyle TextStyle);
