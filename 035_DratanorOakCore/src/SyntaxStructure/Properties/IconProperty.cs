/*
 * Syntax property key for IconDefinition values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class IconProperty : ISyntaxProperty<IconDefinition>
{
    IconProperty() { }
}
