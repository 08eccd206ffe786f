/*
 * Builds dropDown elements with a custom id and a fixed label, with the enabled state and the
 * action wired to named callbacks. Children are IDropDownChild items such as SelectionItemElement.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class DropDownElement : ElementChildrenContainer<IDropDownChild>, IGroupChild, IBoxChild
    {
        public static DropDownElement Create(string id, string label)
        {
            // Starts with a new empty list, so the drop-down has no items.
            return Create(id, label, new List<IDropDownChild>());
        }

        public static DropDownElement Create(string id, string label, IEnumerable<IDropDownChild> children)
        {
            return new DropDownElement(
                id: IdAttribute.Custom(id),
                label: new LabelAttribute(new Property(label)),
                enabled: new EnabledAttribute(new Callback("GetEnabled")),
                onAction: new OnActionAttribute("CommandDropdownCallback"),
                children: children);
        }

        public DropDownElement(IdAttribute id, LabelAttribute label, EnabledAttribute enabled, OnActionAttribute onAction, IEnumerable<IDropDownChild> children) :
            base("dropDown", new IAttribute[] { id, label, enabled, onAction }, children)
        {
        }
    }
}
