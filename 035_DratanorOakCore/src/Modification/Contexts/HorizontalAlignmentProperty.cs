/*
 * A sealed ISyntaxProperty of HorizontalAlignment whose private constructor means instances can be
 * created only inside the class itself.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class HorizontalAlignmentProperty : ISyntaxProperty<HorizontalAlignment>
    {
        private HorizontalAlignmentProperty()
        {
        }
    }
}
