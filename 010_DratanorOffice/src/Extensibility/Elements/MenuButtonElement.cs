/*
 * Builds a menu element with a custom id. Its image, show-image state and optional tips are bound
 * to named callbacks, while its label text and showLabel flag come from a LabelAttributeElement.
 * Children are IMenuChild items, held in a container typed for IChild.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class MenuButtonElement : ElementChildrenContainer<IChild>, IGroupChild, IBoxChild
    {
        public static MenuButtonElement Create(string id, LabelAttributeElement label, bool showScreenTip, bool showSuperTip, bool showKeyTip, Size size)
        {
            // When all six arguments are given, this overload is preferred over the one with
            // defaults; both produce the same element with no children.
            return Create(id, label, showScreenTip, showSuperTip, showKeyTip, size, Enumerable.Empty<IMenuChild>());
        }

        public static MenuButtonElement Create(string id, LabelAttributeElement label, bool showScreenTip = false, bool showSuperTip = false, bool showKeyTip = false, Size size = Size.Normal, IEnumerable<IMenuChild> children = null)
        {
            return new MenuButtonElement(
                id: IdAttribute.Custom(id),
                children: children ?? Enumerable.Empty<IMenuChild>(),
                iconAttribute: new IconAttribute(new Callback("ImageCallback")),
                keytip: showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
                label: label.GetAttribute(),
                screentip: showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                showImage: new ShowImageAttribute(new Callback("GetShowImage")),
                showLabel: new ShowLabelAttribute(label.ShowLabel),
                supertip: showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null,
                size: new ItemSizeAttribute(size));
        }

        private MenuButtonElement(IdAttribute id, IEnumerable<IChild> children, IconAttribute iconAttribute, KeytipAttribute keytip, LabelAttribute label, ScreentipAttribute screentip, ShowImageAttribute showImage, ShowLabelAttribute showLabel, SupertipAttribute supertip, ItemSizeAttribute size)
            : base("menu", new IAttribute[] { id, iconAttribute, keytip, label, screentip, showImage, showLabel, supertip, size }, children)
        {
        }
    }
}
