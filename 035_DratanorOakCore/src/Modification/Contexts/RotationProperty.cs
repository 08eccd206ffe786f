/*
 * A sealed ISyntaxProperty of double; its private constructor blocks creating instances from
 * outside.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RotationProperty : ISyntaxProperty<double>
    {
        private RotationProperty()
        {
        }
    }
}
