/*
 * Tags are read by name through the indexer, or by position through Name(index) and Value(index).
 * Add and Delete work by name.
 */
namespace Dratanor.PowerPoint
{
    public interface ITagCollection
    {
        int Count { get; }
        string this[string name] { get; }
        void Add(string name, string value);
        void Delete(string name);
        string Name(int index);
        string Value(int index);
    }
}
