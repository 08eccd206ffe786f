/*
 * Points are counted and fetched by index through Item; this interface declares no enumeration.
 */
namespace Dratanor.PowerPoint
{
    public interface IPointCollection
    {
        int Count { get; }
        IPoint Item(int index);
    }
}
