/*
 * A sealed ISyntaxProperty of bool; its private constructor blocks creating instances from
 * outside.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class VisibilityProperty : ISyntaxProperty<bool>
    {
        private VisibilityProperty()
        {
        }
    }
}
