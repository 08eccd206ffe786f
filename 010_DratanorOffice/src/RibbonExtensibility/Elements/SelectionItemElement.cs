/*
 * Builds an item element from an id and a label, both stored as fixed property values.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SelectionItemElement : RibbonElement, IDropDownChild, IGalleryChild
    {
        public SelectionItemElement(IdAttribute id, LabelAttribute label)
            : base("item", new RibbonAttribute[] { id, label })
        {
        }

        /// <summary>
        /// The constructor is also public, so callers can pass prebuilt attributes instead of the
        /// two strings this factory wraps.
        /// </summary>
        public static SelectionItemElement Create(string id, string label)
        {
            return new SelectionItemElement(
                new IdAttribute(new Property(id)),
                new LabelAttribute(new Property(label)));
        }
    }
}
