/*
 * Builds a "dropDown" element holding IDropDownChild items, with a plain id and label, a
 * GetEnabled callback and the CommandDropdownCallback action.
 */
using System.Collections.Generic;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a combobox that has a specified set of allowed input values
	/// </summary>
	public class DropDownElement : ElementChildrenContainer<IDropDownChild>, IBoxChild
	{
		#region Factory Methods

		public static DropDownElement Create(string id, string label)
		{
			// The two-argument overload starts with an empty list, and items can be added
			// afterwards with Add.
			return DropDownElement.Create(id, label, new List<IDropDownChild>());
		}

		public static DropDownElement Create(string id, string label, IEnumerable<IDropDownChild> children)
		{
			return new DropDownElement(
				new Attributes.IdAttribute(new Attributes.Property(id)),
				new LabelAttribute(new Attributes.Property(label)),
				new EnabledAttribute(new Callback("GetEnabled")),
				new OnActionAttribute("CommandDropdownCallback"),
				children);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Unlike most elements here, this constructor is public, so callers can supply their own
		/// attribute objects; a null children sequence throws ArgumentNullException in the base.
		/// </summary>
		public DropDownElement(IdAttribute id, LabelAttribute label, EnabledAttribute enabled, OnActionAttribute onAction, IEnumerable<IDropDownChild> children) : 
			base("dropDown", new RibbonAttribute[] { id, label, enabled, onAction }, children) { }

		#endregion
	}
}
