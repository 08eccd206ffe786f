/*
 * A sealed ISyntaxProperty of Position whose private constructor means instances can be created
 * only inside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PositionProperty : ISyntaxProperty<Position>
    {
        private PositionProperty()
        {
        }
    }
}
