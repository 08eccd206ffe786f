using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class ImageProperty : ISyntaxProperty<IImageResource>
{
    ImageProperty() { }
}
