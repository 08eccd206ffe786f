/*
 * Syntax property key for IPattern values; the private constructor stops other code instantiating
 * it.
 */
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class PatternProperty : ISyntaxProperty<IPattern>
{
    PatternProperty() { }
}
