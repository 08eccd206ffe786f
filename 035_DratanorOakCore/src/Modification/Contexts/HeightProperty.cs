/*
 * A sealed ISyntaxProperty of ModableLength; its private constructor blocks creating instances
 * from outside.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class HeightProperty : ISyntaxProperty<ModableLength>
    {
        private HeightProperty()
        {
        }
    }
}
