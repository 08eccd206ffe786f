/*
 * A sealed ISyntaxProperty of Color whose private constructor means instances can be created only
 * inside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class BorderColorProperty : ISyntaxProperty<Color>
    {
        private BorderColorProperty()
        {
        }
    }
}
