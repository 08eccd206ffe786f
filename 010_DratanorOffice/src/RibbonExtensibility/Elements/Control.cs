/*
 * Builds a generic "control" element for a built-in Office control named by idMso, with an
 * optional size and an optional showLabel flag.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	public class Control : RibbonElement, IBoxChild
	{
		#region Factory Methods

		public static Control Create(string idMso, Size? size, bool? showLabel)
		{
			// Only the id is always set. ShowLabel and size become attributes only when their
			// nullable arguments have values, and every other slot in the array handed to the base
			// is null.
			return new Control(
				null,
				null,
				new IdAttribute(new BuiltinProperty(idMso)),
				null,
				null,
				null,
				null,
				null,
				showLabel.HasValue ? new ShowLabelAttribute(showLabel.Value) : null,
				size.HasValue ? new SizeAttribute(size.Value) : null,
				null
				);
		}

		#endregion

		#region Constructor

		private Control(
			DescriptionAttribute description,
			EnabledAttribute enabled,
			IdAttribute id,
			IconAttribute icon,
			KeytipAttribute keytip,
			LabelAttribute label,
			OnActionAttribute onAction,
			ScreentipAttribute screentip,
			ShowLabelAttribute showLabel,
			SizeAttribute size,
			SupertipAttribute supertip)
			: base(
			"control",
			new RibbonAttribute[] { description, enabled, id, icon, keytip, label, onAction, screentip, showLabel, size, supertip }
			)
		{
		}

		#endregion
	}
}
