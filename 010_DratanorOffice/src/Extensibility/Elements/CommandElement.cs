/*
 * Builds "command" elements that take over a built-in control, named by the string form of a
 * repurposed command id, and route its click to an add-in callback chosen by control type.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Primitives;
using System;

namespace Dratanor.Office.Extensibility.Elements
{
    public class CommandElement : ElementBase, IChild, IElement
    {
        // Methods
        public static CommandElement Create(RepurposedCommandID id, Dratanor.Office.Repurposing.RepurposableControlType type)
        {
            string onActionCallback;

            // For example, a CheckBox maps to RepurposedCommandCheckboxCallback, giving a command
            // with the built-in id and that onAction, and no enabled callback.
            switch (type)
            {
                case Dratanor.Office.Repurposing.RepurposableControlType.ToggleButton:
                    onActionCallback = "RepurposedCommandToggleButtonCallback";
                    break;

                case Dratanor.Office.Repurposing.RepurposableControlType.CheckBox:
                   onActionCallback = "RepurposedCommandCheckboxCallback";
                   break;

                case Dratanor.Office.Repurposing.RepurposableControlType.Button:
                   onActionCallback = "RepurposedCommandButtonCallback";
                   break;

                // Only toggle buttons, checkboxes and buttons can be taken over; any other type
                // throws here.
                // The built-in control keeps its click but asks the add-in whether it is enabled.
                case Dratanor.Office.Repurposing.RepurposableControlType.DisabledDefaultRibbon:
                    // This path returns directly so it can use the three-attribute constructor
                    // that adds the GetEnabled callback.
                    return new CommandElement(id.ToString(), "RepurposedCommandButtonCallback", "GetEnabled");

                default:
                    throw new InvalidOperationException("Cannot repurpose the given control type");
            }

            return new CommandElement(id.ToString(), onActionCallback);
        }

        /// <summary>
        /// Attributes are stored as the built-in id, then onAction.
        /// </summary>
        private CommandElement(string idMso, string onActionCallBack)
            : base("command", new IAttribute[] { IdAttribute.BuiltIn(idMso), new OnActionAttribute(onActionCallBack) })
        {
        }

        /// <summary>
        /// Same as the two-argument form, with the enabled callback appended after onAction.
        /// </summary>
        private CommandElement(string idMso, string onActionCallBack, string getEnabledCallBack)
            : base("command", new IAttribute[] { IdAttribute.BuiltIn(idMso), new OnActionAttribute(onActionCallBack), new EnabledAttribute(new Callback(getEnabledCallBack)) })
        {
        }
    }
}
