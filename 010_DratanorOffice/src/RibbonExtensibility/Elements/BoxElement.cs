/*
 * Builds a "box" ribbon element whose attributes are an id and a box style and whose children are
 * IBoxChild items, so a box can itself be nested inside another box.
 */
using System.Collections.Generic;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a xml ribbon element with tag name "box"
	/// </summary>
	public class BoxElement : ElementChildrenContainer<IBoxChild>, IBoxChild
	{
		#region Constructor

		private BoxElement(
			IEnumerable<IBoxChild> children,
			IdAttribute id,
			BoxStyleAttribute boxStyle) : base("box", new RibbonAttribute[] { id, boxStyle }, children)
		{
		}

		#endregion

		#region Factory Methods

		public static BoxElement Create(string id, BoxStyle boxStyle, IEnumerable<IBoxChild> children)
		{
			// The id is wrapped as a plain Property, and a null children sequence makes the base
			// constructor throw ArgumentNullException.
			return new BoxElement(children, new IdAttribute(new Attributes.Property(id)), new BoxStyleAttribute(boxStyle));
		}

		#endregion
	}
}
