/*
 * Selection reactions for one page object type: double click, and left or right click with mouse
 * data, each on a PageObjectControl.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IPageObjectSelectionHandlerVariant<T> where T : IPageObject
    {
        void DoubleClick(PageObjectControl pageObjectControl);
        void LeftClick(PageObjectControl pageObjectControl, MouseData mouseData);
        void RightClick(PageObjectControl pageObjectControl, MouseData mouseData);
    }
}
