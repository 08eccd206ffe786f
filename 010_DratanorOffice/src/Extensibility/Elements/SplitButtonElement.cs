/*
 * Builds a custom splitButton with a size, an optional fixed keytip and children supplied by the
 * caller.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SplitButtonElement : ElementChildrenContainer<IChild>, IBoxChild, IGroupChild
    {
        public static SplitButtonElement Create(string id, Size size, IEnumerable<IChild> children, string keytip = null)
        {
            // A null keytip leaves the attribute out. A given keytip is a static Property, unlike
            // the callback keytips in GroupElement and MenuButtonElement.
            return new SplitButtonElement(IdAttribute.Custom(id), new SizeAttribute(size), keytip is null ? null : new KeytipAttribute(new Property(keytip)), children);
        }

        private SplitButtonElement(IdAttribute id, SizeAttribute size, KeytipAttribute keytip, IEnumerable<IChild> children) : base("splitButton", new IAttribute[] { id, size, keytip }, children)
        {
        }
    }
}
