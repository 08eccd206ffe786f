/*
 * Builds a "command" element that pairs a built-in control id with one of three onAction callback
 * names, chosen by the kind of control being repurposed.
 */
using System;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Repurposing;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a xml element that hooks a command to the MS Office UI
	/// </summary>
	public class CommandElement : RibbonElement, IChild
	{
		#region Constructor

		private CommandElement(string idMso, string onActionCallBack) :
			base(
			"command",
			new RibbonAttribute[] { new IdAttribute(new BuiltinProperty(idMso)), new OnActionAttribute(onActionCallBack) }
			)
		{
		}

		/// <summary>
		/// This overload adds an enabled callback to the id and action attributes.
		/// </summary>
		private CommandElement(string idMso, string onActionCallBack, string getEnabledCallBack) :
			base(
			"command",
			new RibbonAttribute[] { new IdAttribute(new BuiltinProperty(idMso)), new OnActionAttribute(onActionCallBack), new EnabledAttribute(new Callback(getEnabledCallBack)) }
			)
		{
		}

		#endregion

		#region Factory Methods

		public static CommandElement Create(Primitives.RepurposedCommandID id, RepurposableControlType type)
		{
			string onActionCallBack;
			// ToggleButton, CheckBox and Button each get their own callback name; for example,
			// CheckBox yields RepurposedCommandCheckboxCallback.
			switch (type)
			{
				case RepurposableControlType.ToggleButton:
					onActionCallBack = "RepurposedCommandToggleButtonCallback";
					break;

				case RepurposableControlType.CheckBox:
					onActionCallBack = "RepurposedCommandCheckboxCallback";
					break;

				case RepurposableControlType.Button:
					onActionCallBack = "RepurposedCommandButtonCallback";
					break;

				// Any other control type throws InvalidOperationException, so no element is built
				// for it.
				default:
					throw new InvalidOperationException("Cannot repurpose the given control type");
			}

			// The id's ToString result becomes the idMso value.
			return new CommandElement(id.ToString(), onActionCallBack);
		}

		#endregion
	}
}
