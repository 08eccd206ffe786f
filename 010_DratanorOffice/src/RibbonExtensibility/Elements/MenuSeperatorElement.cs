/*
 * Builds a menuSeparator element with an id and, when a title is given, a title attribute.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class MenuSeperatorElement : RibbonElement, IBoxChild, IGroupChild, IMenuChild
    {
        /// <summary>
        /// Forwards a null title, which leaves the title attribute out.
        /// </summary>
        public static MenuSeperatorElement Create(string id) => Create(id, null);

        public static MenuSeperatorElement Create(string id, string title)
        {
            // A null title yields a null TitleAttribute rather than an empty one, while an empty
            // string still creates the attribute.
            return new MenuSeperatorElement(
                new IdAttribute(new Property(id)),
                (title == null) ? null : new TitleAttribute(new Property(title)));
        }

        private MenuSeperatorElement(IdAttribute id, TitleAttribute titleAttribute)
            : base("menuSeparator", new RibbonAttribute[] { id, titleAttribute })
        {
        }
    }
}
