/*
 * Display data for an item: an icon and a name.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI
{
    public interface IUIMetaData
    {
        AbstractIcons Icon { get; }

        string Name { get; }
    }
}
