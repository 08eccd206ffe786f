/*
 * Builds a custom "button" element that can sit in a box or a gallery, with callback names for its
 * enabled state, image, action and optional tips, and with its label attribute taken from a
 * LabelAttributeElement.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	public class ButtonElement : RibbonElement, IBoxChild, IGalleryChild
	{
		#region Factory Methods

		public static ButtonElement Create(string id, LabelAttributeElement label, Size size, bool showScreenTip, bool showSuperTip, bool showKeyTip)
		{
			// Description is always null here, and each tip attribute stays null unless its flag
			// is set, so the attribute array handed to the base can hold null entries.
			return new ButtonElement(
				null,
				new EnabledAttribute(new Callback("GetEnabled")),
				new IconAttribute(new Callback("ImageCallback")),
				showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
				new IdAttribute(new Property(id)),
				label.GetAttribute(),
				showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
				new ShowLabelAttribute(label.ShowLabel),
				new SizeAttribute(size),
				new OnActionAttribute("ActionButtonCallback"),
				showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null
				);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The base receives the attributes in the array order written below, which places supertip
		/// before showLabel, size and onAction rather than following the parameter order.
		/// </summary>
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
			: base(
			"button",
			new RibbonAttribute[] { description, enabled, icon, keytip, id, label, screentip, supertip, showLabel, size, onAction }
			)
		{
		}

		#endregion
	}
}
