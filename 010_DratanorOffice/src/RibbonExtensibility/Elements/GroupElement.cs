/*
 * Builds a "group" element for a tab, holding IGroupChild items, with a plain id and label,
 * optional keytip, screentip and supertip callbacks, and a GetGroupIsVisible callback for
 * visibility.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a ribbon group
	/// </summary>
	public class GroupElement : ElementChildrenContainer<IGroupChild>, ITabChild
	{
		#region Factory Methods

		public static GroupElement Create(string label, string ID, bool showScreenTip, bool showSuperTip, bool showKeyTip, params IGroupChild[] children)
		{
			// An empty children array makes Create return null instead of a group, so callers must
			// check the result; for example, Create("Tools", "grp1", false, false, false) yields
			// null.
			if (!children.Any())
			{
				return null;
			}

			var group = new GroupElement(
				new IdAttribute(new Attributes.Property(ID)),
				children,
				null,
				showKeyTip ? new KeytipAttribute(new Callback("GetKeytip")) : null,
				new LabelAttribute(new Attributes.Property(label)),
				showScreenTip ? new ScreentipAttribute(new Callback("GetScreentip")) : null,
                showSuperTip ? new SupertipAttribute(new Callback("GetSupertip")) : null,
				new VisibleAttribute(new Callback("GetGroupIsVisible"))
				);

			return group;
		}

		#endregion

		#region Constructor

		private GroupElement(
			IdAttribute id, 
			IEnumerable<IGroupChild> children, 
			IconAttribute icon, 
			KeytipAttribute keytip, 
			LabelAttribute label, 
			ScreentipAttribute screentip, 
            SupertipAttribute supertip,
			VisibleAttribute visible) : 
			base("group", new RibbonAttribute[] { id, icon, keytip, label, screentip, supertip, visible }, children)
		{
            // Label keeps the label attribute's Value, so it can be read without going through the
            // attribute array; the icon slot is always null when the group comes from Create.
            this.Label = label.Value;
		}

		#endregion

		#region Public Properties

		public string Label { get; }

		#endregion
	}
}
