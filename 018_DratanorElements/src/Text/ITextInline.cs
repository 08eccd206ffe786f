/*
 * Declares inline text content that can be flattened to a plain string.
 */
namespace Dratanor.Elements.Text
{
    public interface ITextInline
    {
        string ToPlainString();
    }
}
