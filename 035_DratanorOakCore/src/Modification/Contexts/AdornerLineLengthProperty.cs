/*
 * A sealed ISyntaxProperty of double with a private constructor and no members, so no instance
 * exists outside it.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AdornerLineLengthProperty : ISyntaxProperty<double>
    {
        private AdornerLineLengthProperty()
        {
        }
    }
}
