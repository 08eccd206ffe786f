/*
 * Builds a toggleButton element whose enabled state, icon, pressed state, action and optional tips
 * are all wired to fixed callback names, so every toggle button made here shares the same callback
 * names. The label and showLabel flag come from a LabelAttributeElement, and the size is a fixed
 * value. The show flags decide whether each tip attribute is created or replaced by null.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ToggleButtonElement : ElementBase, IBoxChild, IGroupChild
    {
        public static ToggleButtonElement Create(
            string id,
            LabelAttributeElement label,
            Size size,
            bool showScreenTip,
            bool showSuperTip,
            bool showKeyTip)
        {
            // Description is always null here, so this factory never sets the description
            // attribute.
            return new ToggleButtonElement(
                null,
                new EnabledAttribute(new Callback("GetEnabled")),
                new IconAttribute(new Callback("ImageCallback")),
                showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
                new IdAttribute(new Property(id)),
                label.GetAttribute(),
                new GetPressedAttribute("ToggleButtonGetPressedCallback"),
                showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                new ShowLabelAttribute(label.ShowLabel),
                new SizeAttribute(size),
                new OnActionAttribute("ToggleButtonActionCallback"),
                showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null);
        }

        /// <summary>
        /// The base receives the attributes as an IAttribute array in this fixed order, with the
        /// nulls for description and omitted tips included.
        /// </summary>
        private ToggleButtonElement(
            DescriptionAttribute description,
            EnabledAttribute enabled,
            IconAttribute icon,
            KeytipAttribute keytip,
            IdAttribute id,
            LabelAttribute label,
            GetPressedAttribute getPressed,
            ScreentipAttribute screentip,
            ShowLabelAttribute showLabel,
            SizeAttribute size,
            OnActionAttribute onAction,
            SupertipAttribute supertip)
            : base("toggleButton", new IAttribute[]
            {
                description,
                enabled,
                icon,
                keytip,
                id,
                label,
                getPressed,
                screentip,
                showLabel,
                size,
                onAction,
                supertip,
            })
        {
        }
    }
}
