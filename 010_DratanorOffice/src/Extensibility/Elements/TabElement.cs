/*
 * Builds tab elements with a custom id and a fixed label; a tab can optionally be placed after a
 * built-in tab and given a fixed keytip. Every overload removes null children, so callers can pass
 * GroupElement.Create results directly, since that method returns null for an empty group. Visible
 * is always null from these overloads.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class TabElement : ElementChildrenContainer<ITabChild>, ITabsChild
    {
        public static TabElement Create(string label, string id, params ITabChild[] children)
        {
            return new TabElement(
                children: children.Where(x => x != null),
                keytip: null,
                label: new LabelAttribute(new Property(label)),
                visible: null,
                id: IdAttribute.Custom(id));
        }

        public static TabElement Create(string label, string id, string insertAfterMso, params ITabChild[] children)
        {
            return new TabElement(
                children: children.Where(x => x != null),
                keytip: null,
                label: new LabelAttribute(new Property(label)),
                visible: null,
                id: IdAttribute.Custom(id),
                insertAfter: new InsertAfterAttribute(new BuiltinProperty(insertAfterMso)));
        }

        public static TabElement Create(string label, string id, string insertAfterMso, string keyTip, params ITabChild[] children)
        {
            var ch = children.Where(x => x != null);
            var kt = new KeytipAttribute(new Property(keyTip));

            return new TabElement(
                children: ch,
                keytip: kt,
                label: new LabelAttribute(new Property(label)),
                visible: null,
                id: IdAttribute.Custom(id),
                insertAfter: new InsertAfterAttribute(new BuiltinProperty(insertAfterMso)));
        }

        /// <summary>
        /// The two private constructors differ only in whether an insertAfter attribute is
        /// included.
        /// </summary>
        private TabElement(IEnumerable<ITabChild> children, KeytipAttribute keytip, LabelAttribute label, VisibleAttribute visible, IdAttribute id) : base("tab", new IAttribute[] { keytip, label, visible, id }, children)
        {
        }

        private TabElement(IEnumerable<ITabChild> children, KeytipAttribute keytip, LabelAttribute label, VisibleAttribute visible, IdAttribute id, InsertAfterAttribute insertAfter) : base("tab", new IAttribute[] { keytip, label, visible, id, insertAfter }, children)
        {
        }
    }
}
