/*
 * A sealed ISyntaxProperty of DoubleT whose private constructor means instances can be created
 * only inside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Serializable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LineHeightProperty : ISyntaxProperty<DoubleT>
    {
        private LineHeightProperty()
        {
        }
    }
}
