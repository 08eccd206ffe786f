/*
 * Represents the contextMenus element: a container with no attributes whose children are limited
 * to IContextMenusChild items.
 */
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public sealed class ContextMenusElement : ElementChildrenContainer<IContextMenusChild>
    {
        public ContextMenusElement(IEnumerable<IContextMenusChild> children) : base("contextMenus", new Attributes.IAttribute[0], children)
        {
        }
    }
}
