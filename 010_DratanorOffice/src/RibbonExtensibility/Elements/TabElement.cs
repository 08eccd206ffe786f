/*
 * Builds a tab element from a label, an id and tab children, optionally placed after a built-in
 * tab and given a keytip. Each successive Create overload adds insertAfter and then a keytip, and
 * all three pass null for visible. Null entries in the params array are removed with Where before
 * the sequence reaches the base.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class TabElement : ElementChildrenContainer<ITabChild>, ITabsChild
    {
        /// <summary>
        /// Without insertAfter, the shorter constructor is used, so the attribute list is keytip,
        /// label, visible, id, with keytip and visible null.
        /// </summary>
        public static TabElement Create(string label, string id, params ITabChild[] children)
        {
            return new TabElement(
                children.Where(x => x != null),
                keytip: null,
                label: new LabelAttribute(new Property(label)),
                visible: null, id: new IdAttribute(new Property(id)));
        }

        public static TabElement Create(string label, string id, string insertAfterMso, params ITabChild[] children)
        {
            // insertAfterMso is wrapped in BuiltinProperty, which throws for null, so this
            // overload requires a built-in tab identifier.
            return new TabElement(
                children.Where(x => x != null),
                keytip: null,
                label: new LabelAttribute(new Property(label)),
                visible: null, id: new IdAttribute(new Property(id)),
                insertAfter: new InsertAfterAttribute(new BuiltinProperty(insertAfterMso)));
        }

        public static TabElement Create(string label, string id, string insertAfterMso, string keyTip, params ITabChild[] children)
        {
            // Unlike SplitButtonElement, this overload does not turn a null keyTip into an omitted
            // attribute; the value is wrapped in a Property like any other.
            return new TabElement(
                children.Where(x => x != null),
                keytip: new KeytipAttribute(new Property(keyTip)),
                label: new LabelAttribute(new Property(label)),
                visible: null, id: new IdAttribute(new Property(id)),
                insertAfter: new InsertAfterAttribute(new BuiltinProperty(insertAfterMso)));
        }

        /// <summary>
        /// The array fixes the attribute order as keytip, label, visible, id, and the second
        /// constructor appends insertAfter after id.
        /// </summary>
        public TabElement(
            IEnumerable<ITabChild> children,
            KeytipAttribute keytip,
            LabelAttribute label,
            VisibleAttribute visible,
            IdAttribute id)
            : base("tab",
                  new RibbonAttribute[] { keytip, label, visible, id },
                  children)
        {
        }

        public TabElement(
            IEnumerable<ITabChild> children,
            KeytipAttribute keytip,
            LabelAttribute label,
            VisibleAttribute visible,
            IdAttribute id,
            InsertAfterAttribute insertAfter)
            : base("tab",
                  new RibbonAttribute[] { keytip, label, visible, id, insertAfter },
                  children)
        {
        }
    }
}
