/*
 * A sealed ISyntaxProperty of MarkerKind whose private constructor means instances can be created
 * only inside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class MarkerKindProperty : ISyntaxProperty<MarkerKind>
    {
        private MarkerKindProperty()
        {
        }
    }
}
