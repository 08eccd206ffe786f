/*
 * Syntax property key for MarkerKind values; the private constructor stops other instantiation.
 */
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class MarkerKindProperty : ISyntaxProperty<MarkerKind>
{
    MarkerKindProperty() { }
}
