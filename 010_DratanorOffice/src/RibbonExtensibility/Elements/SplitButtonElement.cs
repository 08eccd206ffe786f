/*
 * Builds a splitButton element with an id, a size, an optional keytip and child controls.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SplitButtonElement : ElementChildrenContainer<IChild>, IBoxChild, IGroupChild
    {
        /// <summary>
        /// A null keytip, which is the default, omits the attribute, while any other string, even
        /// an empty one, becomes a fixed keytip property. The children are passed through as given.
        /// </summary>
        public static SplitButtonElement Create(
            string id, Size size, IEnumerable<IChild> children, string keytip = null)
        {
            return new SplitButtonElement(
                new IdAttribute(new Property(id)),
                new SizeAttribute(size),
                (keytip == null) ? null : new KeytipAttribute(new Property(keytip)),
                children);
        }

        /// <summary>
        /// The attributes keep the order id, size, keytip, and a null keytip is handed to the base
        /// as is.
        /// </summary>
        private SplitButtonElement(
            IdAttribute id,
            SizeAttribute size,
            KeytipAttribute keytip,
            IEnumerable<IChild> children)
            : base("splitButton", new RibbonAttribute[] { id, size, keytip }, children)
        {
        }
    }
}
