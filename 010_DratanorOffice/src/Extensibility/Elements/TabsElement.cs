/*
 * Represents the tabs container: it has no attributes, takes only ITabsChild children such as
 * TabElement, and is itself an IChild.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class TabsElement : ElementChildrenContainer<ITabsChild>, IChild
    {
        public TabsElement(IEnumerable<ITabsChild> children) : base("tabs", new IAttribute[] { }, children)
        {
        }
    }
}
