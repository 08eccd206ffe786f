/*
 * Syntax property key for DateTimeInvariantFormat values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class DateFormatProperty : ISyntaxProperty<DateTimeInvariantFormat>
{
    DateFormatProperty() { }
}
