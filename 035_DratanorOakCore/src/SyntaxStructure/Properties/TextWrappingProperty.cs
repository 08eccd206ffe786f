/*
 * Syntax property key for TextWrapping values; the private constructor stops other instantiation.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class TextWrappingProperty : ISyntaxProperty<TextWrapping>
{
    TextWrappingProperty() { }
}
