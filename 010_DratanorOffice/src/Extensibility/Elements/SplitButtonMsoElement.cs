/*
 * Builds a splitButton that targets a built-in control by idMso, with a required size and a list
 * of children.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SplitButtonMsoElement : ElementChildrenContainer<IChild>, IBoxChild, IGroupChild
    {
        public static SplitButtonMsoElement Create(string idMso, Size size, List<IChild> children)
        {
            return new SplitButtonMsoElement(IdAttribute.BuiltIn(idMso), new SizeAttribute(size), children);
        }

        /// <summary>
        /// Chains to the three-argument constructor with a new empty list, which gives a split
        /// button with no children.
        /// </summary>
        private SplitButtonMsoElement(IdAttribute id, SizeAttribute size) : this(id, size, new List<IChild>())
        {
        }

        private SplitButtonMsoElement(IdAttribute id, SizeAttribute size, List<IChild> children) : base("splitButton", new IAttribute[] { id, size }, children)
        {
        }
    }
}
