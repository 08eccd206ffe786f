/*
 * Tree node for a page object that is selectable through a selection built from the object's key.
 */
using System;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Selections;
using Dratanor.SelectionSystem;
using NotSupportedException = System.NotSupportedException;
using Range = Dratanor.Data.Primitives.Excel.Range;

namespace Dratanor.Oak.UI.ViewModels
{
    public class PageObjectTreeNodeVM : TreeViewItemVM, ISelectable
    {
        private readonly IPageObject _pageObject;

        public PageObjectTreeNodeVM(IPageObject pageObject, ISelectionManager selectionManager) : base(selectionManager)
        {
            _pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            // A table gets the "Table " prefix and anything else "Linked text ".
            PreHeader = _pageObject is TableObject ? "Table " : "Linked text ";
            // Only a TableObject gets a selection; for any other page object type the constructor
            // ends in NotSupportedException.
            switch (_pageObject)
            {
                case TableObject tableObject:
                    SelectionDefinition = new PageObjectSelectionOld(tableObject.Key);
                    return;
            }
            throw new NotSupportedException($"This page object type is not supported: [{_pageObject.GetType()}]");
        }

        public ISelection SelectionDefinition { get; }

        /// <summary>
        /// Returns the header text, so the node shows up readably in lists and in debugging.
        /// </summary>
        public override string ToString() => Header;
    }
}
