/*
 * Two places to insert: at the beginning or at the end.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum InsertPosition
    {
        AtBeginning,
        AtEnd
    }
}
