/*
 * Builds an item entry with a custom id and a fixed label for drop-downs and galleries. The
 * constructor is public, so callers can also pass attributes they built themselves.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SelectionItemElement : ElementBase, IDropDownChild, IGalleryChild
    {
        public static SelectionItemElement Create(string id, string label)
        {
            return new SelectionItemElement(IdAttribute.Custom(id), new LabelAttribute(new Property(label)));
        }
        public SelectionItemElement(IdAttribute id, LabelAttribute label) : base("item", new IAttribute[] { id, label })
        {
        }
    }
}
