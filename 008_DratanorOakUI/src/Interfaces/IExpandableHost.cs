/*
 * A host that is told to expand an element and is told of changes to its IsExpanded value.
 */
namespace Dratanor.Oak.UI.Interfaces
{
    public interface IExpandableHost
    {
        void Expand(IExpandableVM element);
        void IsExpandedHasChanged(IExpandableVM element, bool newValue);
    }
}
