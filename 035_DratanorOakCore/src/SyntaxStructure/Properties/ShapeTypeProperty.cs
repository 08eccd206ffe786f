/*
 * Syntax property key for ShapeType values; the private constructor stops other instantiation.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class ShapeTypeProperty : ISyntaxProperty<ShapeType>
{
    ShapeTypeProperty() { }
}
