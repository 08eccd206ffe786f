/*
 * Exposes a single font's name, which can be read but not set.
 */
namespace Dratanor.PowerPoint
{
    public interface IFont
    {
        string Name { get; }
    }
}
