/*
 * A sealed ISyntaxProperty of BulletStyle with a private constructor, so it cannot be created from
 * outside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class BulletStyleProperty : ISyntaxProperty<BulletStyle>
    {
        private BulletStyleProperty()
        {
        }
    }
}
