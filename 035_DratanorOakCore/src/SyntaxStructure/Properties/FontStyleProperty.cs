/*
 * Syntax property key whose values are the FontStyle named by the using alias; private
 * constructor.
 */
using FontStyle = Dratanor.Library.Serializable.Typography.FontStyle;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class FontStyleProperty : ISyntaxProperty<FontStyle>
{
    FontStyleProperty() { }
}
