/*
 * Describes a focused window by the title text it reports.
 */
namespace Dratanor.Oak.UI.Services
{
    public interface IFocusedWindow
    {
        string WindowTitle { get; }
    }
}
