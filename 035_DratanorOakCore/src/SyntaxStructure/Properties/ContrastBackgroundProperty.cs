/*
 * Syntax property key for ContrastBackground values; the private constructor stops other
 * instantiation.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class ContrastBackgroundProperty : ISyntaxProperty<ContrastBackground>
{
    ContrastBackgroundProperty() { }
}
