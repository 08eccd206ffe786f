/*
 * Block of text that can return its content as one string.
 */
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Text
{
    public interface ITextBlock
    {
        string GetText();
    }
}
