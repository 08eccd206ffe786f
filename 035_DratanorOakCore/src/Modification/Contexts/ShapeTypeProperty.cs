/*
 * A sealed ISyntaxProperty of ShapeType with a private constructor, so it cannot be created from
 * outside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ShapeTypeProperty : ISyntaxProperty<ShapeType>
    {
        private ShapeTypeProperty()
        {
        }
    }
}
