/*
 * Pairs an optional composite number format with a text style, with member-wise record equality.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.Modification.Contexts;

public sealed record class LabelFormat(
    ICompositeNumberFormat? NumberFormat,
    TextStyle TextStyle);
