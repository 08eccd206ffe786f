/*
 * Groups a master's custom layouts, guides and theme, all of them read-only.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IMaster
    {
        ICustomLayoutCollection CustomLayouts { get; }
        IGuideCollection Guides { get; }
        ITheme Theme { get; }
    }
}
