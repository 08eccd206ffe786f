/*
 * Shows a child window under a parent identifier, using a content creator.
 */
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface INavigationService
    {
        void ShowChildWindow(string parentIdentifier, UIOperationContentCreator factory);
    }
}
