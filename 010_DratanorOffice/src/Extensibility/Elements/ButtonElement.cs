/*
 * Builds "button" elements for custom controls whose enabled state, image, label and tips come
 * from named add-in callbacks rather than fixed values. Both Create overloads fill the same eleven
 * attribute slots and hand them to the private constructor, which fixes the order in which they
 * are stored in ElementBase. The overloads differ only in where the label comes from: a prepared
 * label element, or a GetLabel callback that is attached only when a label is shown.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ButtonElement : ElementBase, IBoxChild, IElement, IChild, IGroupChild, IGalleryChild
    {
        /// <summary>
        /// Both the label attribute and the showLabel flag come from the passed label element, so
        /// label must not be null. The three tip flags default to true, so a caller that names only
        /// id, label and size gets keytip, screentip and supertip callbacks.
        /// </summary>
        public static ButtonElement Create(
            string id,
            LabelAttributeElement label,
            Size size,
            bool showScreenTip = true,
            bool showSuperTip = true,
            bool showKeyTip = true)
        {
            // Description is always null here, and each tip whose flag is false is passed as null,
            // so those slots hold null entries in the attribute array. Enabled state, image and
            // click are always wired to GetEnabled, ImageCallback and ActionButtonCallback.
            return new ButtonElement(
                // NOTE: The ordering of the attributes generated here are critical
                // and must be adhereted to:
                // https://msdn.microsoft.com/en-us/library/office/ee691847.aspx?f=255&MSPPError=-2147217396
                //
                // 1) description
                // 2) enabled
                // 3) image
                // 4) keytip
                // 5) id
                // 6) label
                // 7) screentip
                // 8) showLabel
                // 9) size
                // 10) onAction
                // 11) visible
                //
                // (We don't support visible)

                description: null,

                enabled: new EnabledAttribute(
                    new Callback("GetEnabled")),
                
                icon: new IconAttribute(
                    new Callback("ImageCallback")),

                keytip: showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,

                id: IdAttribute.Custom(id),

                label: label.GetAttribute(),

                screentip: showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,

                showLabel: new ShowLabelAttribute(label.ShowLabel),

                size: new SizeAttribute(size),

                onAction: new OnActionAttribute("ActionButtonCallback"),

                supertip : showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null);
        }

        /// <summary>
        /// Every flag must be given here, and showLabel drives two things: whether a GetLabel
        /// callback is attached, and the value of the showLabel attribute, which is written even
        /// when it is false.
        /// </summary>
        public static ButtonElement Create(string id, Size size, bool showLabel, bool showScreenTip, bool showSuperTip, bool showKeyTip)
        {
            // For example, showLabel false with all three tip flags false leaves label, keytip,
            // screentip, supertip and description null, so only enabled, icon, id, showLabel, size
            // and onAction carry values.
            return new ButtonElement(
                // NOTE: The ordering of the attributes generated here are critical
                // and must be adhereted to:
                // https://msdn.microsoft.com/en-us/library/office/ee691847.aspx?f=255&MSPPError=-2147217396
                //
                // 1) description
                // 2) enabled
                // 3) image
                // 4) keytip
                // 5) id
                // 6) label
                // 7) screentip
                // 8) showLabel
                // 9) size
                // 10) onAction
                // 11) visible
                //
                // (We don't support visible)

                description: null,

                enabled: new EnabledAttribute(
                    new Callback("GetEnabled")),

                icon: new IconAttribute(
                    new Callback("ImageCallback")),

                keytip: showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,

                id: IdAttribute.Custom(id),

                label: showLabel ? new LabelAttribute(new Callback("GetLabel")) : null,

                screentip: showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,

                showLabel: new ShowLabelAttribute(showLabel),

                size: new SizeAttribute(size),

                onAction: new OnActionAttribute("ActionButtonCallback"),

                supertip: showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null);
        }

        // Methods
        private ButtonElement(
            DescriptionAttribute description,
            EnabledAttribute enabled,
            IconAttribute icon,
            KeytipAttribute keytip,
            IdAttribute id,
            LabelAttribute label,
            ScreentipAttribute screentip,
            ShowLabelAttribute showLabel,
            SizeAttribute size,
            OnActionAttribute onAction,
            SupertipAttribute supertip)
            : base("button", new IAttribute[]
            {
                description,
                enabled,
                icon,
                keytip,
                id,
                label,
                screentip,
                supertip,
                showLabel,
                size,
                onAction
            })
        {
        }
    }
}
