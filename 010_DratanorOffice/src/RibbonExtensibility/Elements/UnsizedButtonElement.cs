/*
 * Builds a button element with no size attribute that, by its interfaces, can appear in
 * drop-downs, button groups, menus and context menus. CreateAction wires enabled, icon and action
 * to fixed callback names, so every button built this way shares the action callback name
 * ActionButtonCallback. The three tip attributes are on by default, and each is left null when its
 * flag is false; description is always null.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class UnsizedButtonElement
        : ElementBase, IDropDownChild, IButtonGroupChild, IMenuChild, IContextMenuChild
    {
        /// <summary>
        /// Because the defaults are true, a call with only id and label gets keytip, screentip and
        /// supertip callbacks.
        /// </summary>
        public static UnsizedButtonElement CreateAction(
            string id,
            LabelAttributeElement label,
            bool showScreenTip = true,
            bool showSuperTip = true,
            bool showKeyTip = true)
        {
            return new UnsizedButtonElement(
                new IdAttribute(new Property(id)),
                new EnabledAttribute(new Callback("GetEnabled")),
                new IconAttribute(new Callback("ImageCallback")),
                null,
                showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
                label.GetAttribute(),
                new OnActionAttribute("ActionButtonCallback"),
                showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                new ShowLabelAttribute(label.ShowLabel),
                showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null);
        }

        /// <summary>
        /// Id comes first here and description follows icon, unlike in ToggleButtonElement, and the
        /// attribute array follows this parameter order.
        /// </summary>
        private UnsizedButtonElement(
            IdAttribute id,
            EnabledAttribute enabled,
            IconAttribute icon,
            DescriptionAttribute description,
            KeytipAttribute keytip,
            LabelAttribute label,
            OnActionAttribute onAction,
            ScreentipAttribute screentip,
            ShowLabelAttribute showLabel,
            SupertipAttribute supertip)
            : base(
                "button",
                new IAttribute[] {
                    id,
                    enabled,
                    icon,
                    description,
                    keytip,
                    label,
                    onAction,
                    screentip,
                    showLabel,
                    supertip,
                })
        {
        }
    }
}
