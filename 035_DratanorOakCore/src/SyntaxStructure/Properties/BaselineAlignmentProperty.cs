/*
 * Syntax property key for BaselineAlignment values; the private constructor stops other code
 * instantiating it.
 */
using Dratanor.Elements.Text;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class BaselineAlignmentProperty : ISyntaxProperty<BaselineAlignment>
{
    BaselineAlignmentProperty() { }
}
