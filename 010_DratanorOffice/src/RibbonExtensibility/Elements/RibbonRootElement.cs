/*
 * Represents the ribbon root element, which has no attributes. Its only constructor passes an
 * empty child sequence, so it never has children.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class RibbonRootElement : ElementChildrenContainer<IChild>
    {
        public RibbonRootElement()
            : base("ribbon", Enumerable.Empty<RibbonAttribute>(), Enumerable.Empty<IChild>())
        {
        }
    }
}
