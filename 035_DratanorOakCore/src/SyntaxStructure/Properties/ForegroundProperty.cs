/*
 * Color-valued syntax property key; the private constructor stops other code instantiating it.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class ForegroundProperty : ISyntaxProperty<Color>
{
    ForegroundProperty() { }
}
