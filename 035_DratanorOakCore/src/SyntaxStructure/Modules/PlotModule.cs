/*
 * Immutable records with value equality: a number format paired with a text style, a from/to range
 * with its label format, and a series key with its text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public sealed record LabelFormat(ICompositeNumberFormat NumberFormat, TextStyle TextStyle);

public sealed record FromToCalculation(double From, double To, LabelFormat Format);

public sealed record SeriesItem(SeriesKey Key, Text Content);
