// Stand-in for Microsoft.Office.Interop.PowerPoint.Tags, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Tags
    {
        void Add(string Name, string Value);
        int Count { get; }
        void Delete(string Name);
        string Item(string Name);
        string Name(int Index);
        string Value(int Index);
    }
}
