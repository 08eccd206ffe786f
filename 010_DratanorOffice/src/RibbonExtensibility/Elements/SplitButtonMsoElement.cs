/*
 * Builds a splitButton element that refers to a built-in control, so its id uses BuiltinProperty
 * and takes the Mso name variant.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SplitButtonMsoElement : ElementChildrenContainer<IChild>, IBoxChild, IGroupChild
    {
        /// <summary>
        /// Supplies a new empty list when no children are given.
        /// </summary>
        private SplitButtonMsoElement(
            IdAttribute id, SizeAttribute size)
            : this(id, size, new List<IChild>())
        {
        }

        private SplitButtonMsoElement(
            IdAttribute id, SizeAttribute size, List<IChild> children)
            : base("splitButton", new RibbonAttribute[] { id, size }, children)
        {
        }

        /// <summary>
        /// The caller's list is passed on as the children sequence, and BuiltinProperty throws
        /// ArgumentNullException for a null idMso.
        /// </summary>
        public static SplitButtonMsoElement Create(
            string idMso, Size size, List<IChild> children)
        {
            return new SplitButtonMsoElement(
                new IdAttribute(new BuiltinProperty(idMso)),
                new SizeAttribute(size),
                children);
        }
    }
}
