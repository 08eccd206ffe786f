/*
 * A sealed ISyntaxProperty of int; its private constructor blocks creating instances from outside.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ZOrderProperty : ISyntaxProperty<int>
    {
        private ZOrderProperty()
        {
        }
    }
}
