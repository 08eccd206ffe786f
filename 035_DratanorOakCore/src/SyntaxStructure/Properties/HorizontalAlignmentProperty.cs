/*
 * Syntax property key for HorizontalAlignment values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class HorizontalAlignmentProperty : ISyntaxProperty<HorizontalAlignment>
{
    HorizontalAlignmentProperty() { }
}
