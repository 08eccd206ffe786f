/*
 * Double-valued syntax property key; the private constructor stops other code instantiating it.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class RulerFirstLineIndentationProperty : ISyntaxProperty<double>
{
    RulerFirstLineIndentationProperty() { }
}
