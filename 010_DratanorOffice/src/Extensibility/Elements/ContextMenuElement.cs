using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.ContextMenus;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    /// <summary>
    /// Extends a built-in context menu identified by its host id. Only the id attribute is emitted.
    /// </summary>
    public sealed class ContextMenuElement : ElementChildrenContainer<IContextMenuChild>, IContextMenusChild, IElement, IChild
    {
        private const string c_tag = "contextMenu";

        // It is the following ID attribute that delimits the context menu to a contextMenu node. Any other
        // attributes other than ID are ignored. Context menus don't have an onLoad callback.

        public static ContextMenuElement Create(PowerPointContextMenuIdMso idMso, params IContextMenuChild[] children)
        {
            // A null result means the menu id has no known host string, and creation fails with an
            // ArgumentException.
            String idMsoString = ContextMenuIdMsoService.From(idMso);
            if (null == idMsoString)
                throw new System.ArgumentException("Not a valid id", nameof(idMsoString));

            return new ContextMenuElement(
                new IAttribute[]
                {
                    IdAttribute.BuiltIn(idMsoString)
                },
                children
            );
        }

        private ContextMenuElement(IEnumerable<IAttribute> attributes, IEnumerable<IContextMenuChild> children)
            : base(c_tag, attributes, children)
        {
        }
    }
}
