using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// An entry of a quick-find list: shown with its name and icon under its category, and found by
    /// its keywords.
    /// </summary>
    public interface IQuickFindItem
    {
        string Category { get; }

        AbstractIcons Icon { get; }

        Keywords Keywords { get; }

        string Name { get; }
    }
}
