/*
 * Syntax property key for IImageResource values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class ImageProperty : ISyntaxProperty<IImageResource>
{
    ImageProperty() { }
}
