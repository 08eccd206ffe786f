/*
 * Builds a menuSeparator with a custom id and an optional title; it can be placed in boxes,
 * groups, menus and context menus.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class MenuSeperatorElement : ElementBase, IBoxChild, IGroupChild, IMenuChild, IContextMenuChild

    {
        public static MenuSeperatorElement Create(string id)
        {
            return Create(id, null);
        }

        public static MenuSeperatorElement Create(string id, string title)
        {
            return new MenuSeperatorElement(
                id: IdAttribute.Custom(id),
                titleAttribute: title is null ? null : new TitleAttribute(new Property(title)));
        }
        private MenuSeperatorElement(IdAttribute id, TitleAttribute titleAttribute) : base("menuSeparator", new IAttribute[] { id, titleAttribute })
        {
        }
    }
}
