/*
 * Syntax property key for INumberFormat values; the private constructor stops other instantiation.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class NumberFormatProperty : ISyntaxProperty<INumberFormat>
{
    NumberFormatProperty() { }
}
