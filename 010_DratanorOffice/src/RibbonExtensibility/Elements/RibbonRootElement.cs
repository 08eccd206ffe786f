using Dratanor.Office.RibbonExtensibility.Attributes;
using Dratanor.Office.RibbonExtensibility.Interfaces;
using System.Linq;

namespace Dratanor.Office.RibbonExtensibility.Elements
{
    /// <summary>
    /// The top-level ribbon element; it has no attributes and no children.
    /// </summary>
    public class RibbonRootElement : ElementChildrenContainer<IChild>
    {
        public RibbonRootElement()
            : base("ribbon", Enumerable.Empty<RibbonAttribute>(), Enumerable.Empty<IChild>())
        {
        }
    }
}
