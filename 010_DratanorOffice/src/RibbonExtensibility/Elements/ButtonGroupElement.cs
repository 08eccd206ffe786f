/*
 * Builds a "buttonGroup" element that holds IButtonGroupChild items and can itself be placed in a
 * box; its only attribute is a plain id.
 */
using System.Collections.Generic;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a xml ribbon element with tag name "buttonGroup"
	/// </summary>
	public class ButtonGroupElement : ElementChildrenContainer<IButtonGroupChild>, IBoxChild
	{
		#region Constructor

		private ButtonGroupElement(
			IdAttribute id, 
			IEnumerable<IButtonGroupChild> children) : base("buttonGroup", new RibbonAttribute[] { id }, children)
		{
		}

		#endregion

		#region Factory Methods

		public static ButtonGroupElement Create(string id)
		{
			// This overload starts with an empty list, so children can be added later through Add.
			return ButtonGroupElement.Create(id, new List<IButtonGroupChild>());
		}

		public static ButtonGroupElement Create(string id, IEnumerable<IButtonGroupChild> children)
		{
			// A null children sequence is rejected by the base constructor with
			// ArgumentNullException.
			return new ButtonGroupElement(new Attributes.IdAttribute(new Attributes.Property(id)), children);
		}

		#endregion
	}
}
