/*
 * Contract for asking whether an item is a descendant, or a direct one.
 */
namespace Dratanor.Oak.Core
{
    public interface IHaveDescendants<T>
    {
        bool IsDescendant(T item);
        bool IsDirectDescendant(T item);
    }
}
