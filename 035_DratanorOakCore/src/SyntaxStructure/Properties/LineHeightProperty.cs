/*
 * Syntax property key for DoubleT values; the private constructor stops other code instantiating
 * it.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class LineHeightProperty : ISyntaxProperty<Dratanor.Library.Serializable.DoubleT>
{
    LineHeightProperty() { }
}
