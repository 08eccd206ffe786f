/*
 * A sealed ISyntaxProperty of TickmarkPosition with a private constructor, so it cannot be created
 * from outside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TickmarkPositionProperty : ISyntaxProperty<TickmarkPosition>
    {
        private TickmarkPositionProperty()
        {
        }
    }
}
