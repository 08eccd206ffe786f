/*
 * A single query, HasFocus, that returns a bool.
 */
namespace Dratanor.Oak.UI.Resizing
{
    public interface IResizeService
    {
        bool HasFocus();
    }
}
