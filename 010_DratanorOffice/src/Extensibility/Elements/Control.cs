/*
 * Builds a control element that refers to a built-in command by its idMso, and can optionally fix
 * its size and whether its label shows. The constructor is private, so Create is the only way to
 * build one, and Create passes null for every attribute it does not set.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class Control : ElementBase, IGroupChild, IBoxChild
    {
        public static Control Create(string idMso, Size? size, bool? showLabel = null)
        {
            return new Control(
                description: null,
                enabled: null,
                id: IdAttribute.BuiltIn(idMso),
                icon: null,
                keytip: null,
                label: null,
                onAction: null,
                screentip: null,
                showLabel: showLabel.HasValue ? new ShowLabelAttribute(showLabel.Value) : null,
                size: size.HasValue ? new SizeAttribute(size.Value) : null,
                supertip: null);
        }
        private Control(DescriptionAttribute description, EnabledAttribute enabled, IdAttribute id, IconAttribute icon, KeytipAttribute keytip, LabelAttribute label, OnActionAttribute onAction, ScreentipAttribute screentip, ShowLabelAttribute showLabel, SizeAttribute size, SupertipAttribute supertip) : base("control", new IAttribute[] { description, enabled, id, icon, keytip, label, onAction, screentip, showLabel, size, supertip })
        {
        }
    }
}
