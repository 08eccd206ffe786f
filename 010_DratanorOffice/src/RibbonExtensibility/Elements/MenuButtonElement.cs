/*
 * Builds a menu element whose icon, image visibility and optional tips come from fixed callback
 * names, and whose children are menu items. The shorter Create overload forwards with an empty
 * child list. Each show flag decides whether its tip attribute is created; when a flag is false,
 * null is passed, and the attribute list goes through ExceptNulls in RibbonElement. The label text
 * and showLabel flag come from the LabelAttributeElement.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class MenuButtonElement : ElementChildrenContainer<IChild>, IBoxChild, IGroupChild
    {
        public static MenuButtonElement Create(
            string id,
            LabelAttributeElement label,
            bool showScreenTip,
            bool showSuperTip,
            bool showKeyTip)
            => Create(id, label, showScreenTip, showSuperTip, showKeyTip, Enumerable.Empty<IMenuChild>());

        /// <summary>
        /// The callback names are fixed strings such as "ImageCallback" and "GetKeytip", so all
        /// menus built here share the same callback names and differ only in id, label and
        /// children.
        /// </summary>
        public static MenuButtonElement Create(
            string id,
            LabelAttributeElement label,
            bool showScreenTip,
            bool showSuperTip,
            bool showKeyTip,
            IEnumerable<IMenuChild> children)
        {
            // IEnumerable<T> covariance lets the IMenuChild sequence be passed where the
            // constructor expects IEnumerable<IChild>.
            return new MenuButtonElement(
                new IdAttribute(new Property(id)),
                children,
                new IconAttribute(new Callback("ImageCallback")),
                showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
                label.GetAttribute(),
                showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                new ShowImageAttribute(new Callback("GetShowImage")),
                new ShowLabelAttribute(label.ShowLabel),
                showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null);
        }

        /// <summary>
        /// The attribute array keeps this fixed order, and the null entries for omitted tips are
        /// handed on to the base unchanged.
        /// </summary>
        private MenuButtonElement(
            IdAttribute id,
            IEnumerable<IChild> children,
            IconAttribute iconAttribute,
            KeytipAttribute keytip,
            LabelAttribute label,
            ScreentipAttribute screentip,
            ShowImageAttribute showImage,
            ShowLabelAttribute showLabel,
            SupertipAttribute supertip)
            : base(
                "menu",
                new RibbonAttribute[] {
                    id,
                    iconAttribute,
                    keytip,
                    label,
                    screentip,
                    showImage,
                    showLabel,
                    supertip,
                },
                children)
        {
        }
    }
}
