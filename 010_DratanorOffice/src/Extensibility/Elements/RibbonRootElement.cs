/*
 * Represents the ribbon root tag, created with no attributes and no children.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class RibbonRootElement : ElementChildrenContainer<IChild>
    {
        public RibbonRootElement() : base("ribbon", Enumerable.Empty<IAttribute>(), Enumerable.Empty<IChild>())
        {
        }
    }
}
