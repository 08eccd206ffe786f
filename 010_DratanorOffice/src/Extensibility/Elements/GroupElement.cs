/*
 * Builds a ribbon group with a custom id and a fixed label, and binds its visibility to the
 * GetGroupIsVisible callback. Screentip, supertip and keytip are added as callbacks only when
 * their flags are true. Create returns null for an empty child list, and TabElement.Create drops
 * null children, so an empty group simply disappears from its tab.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class GroupElement : ElementChildrenContainer<IGroupChild>, ITabChild
    {
        public static GroupElement Create(string label, string id, bool showScreenTip = false, bool showSuperTip = false, bool showKeyTip = false, params IGroupChild[] children)
        {
            // Any on a null array throws ArgumentNullException, so passing null explicitly fails
            // here instead of returning null.
            if (children.Any() == false)
            {
                return null;
            }

            return new GroupElement(
                id: IdAttribute.Custom(id),
                children: children,
                icon: null,
                keytip: showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
                label: new LabelAttribute(new Property(label)),
                screentip: showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                supertip: showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null,
                visible: new VisibleAttribute(new Callback("GetGroupIsVisible")));
        }

        private GroupElement(IdAttribute id, IEnumerable<IGroupChild> children, IconAttribute icon, KeytipAttribute keytip, LabelAttribute label, ScreentipAttribute screentip, SupertipAttribute supertip, VisibleAttribute visible) : base(
                "group",
                new IAttribute[] { id, icon, keytip, label, screentip, supertip, visible },
                children)
        {
            // Keeps the label's Value so callers can get the text without searching Attributes.
            Label = label.Value;
        }

        public string Label { get; }
    }
}
