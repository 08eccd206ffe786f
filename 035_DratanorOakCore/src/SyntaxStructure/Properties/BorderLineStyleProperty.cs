/*
 * Syntax property key for BorderLineStyle values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Data.Infrastructure.Content;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class BorderLineStyleProperty : ISyntaxProperty<BorderLineStyle>
{
    BorderLineStyleProperty() { }
}
