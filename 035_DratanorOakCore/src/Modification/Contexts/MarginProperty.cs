/*
 * A sealed ISyntaxProperty of Thickness whose private constructor means instances can be created
 * only inside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class MarginProperty : ISyntaxProperty<Thickness>
    {
        private MarginProperty()
        {
        }
    }
}
