/*
 * Builds a tabs element with no attributes whose children are ITabsChild items such as TabElement;
 * because it is an IChild, it can itself sit in an IChild container.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class TabsElement : ElementChildrenContainer<ITabsChild>, IChild
    {
        public TabsElement(IEnumerable<ITabsChild> children)
            : base("tabs", Array.Empty<RibbonAttribute>(), children)
        {
        }
    }
}
