/*
 * Builds "button" elements for built-in Office controls: every factory wraps its idMso in a
 * BuiltinProperty, whereas the custom ButtonElement wraps its id in a plain Property.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	public class ButtonMsoElement : RibbonElement, IBoxChild
	{
		#region Constructor

		/// <summary>
		/// Each private constructor fixes one attribute set, and each of the three Create overloads
		/// picks one by whether a label or a showLabel flag is given.
		/// </summary>
		private ButtonMsoElement(IdAttribute id, LabelAttribute label, SizeAttribute size) : base("button", new RibbonAttribute[] { id, label, size }) { }

		private ButtonMsoElement(IdAttribute id, SizeAttribute size) : base("button", new RibbonAttribute[] { id, size }) { }

		private ButtonMsoElement(IdAttribute id, SizeAttribute size, ShowLabelAttribute showLabel) : base("button", new RibbonAttribute[] { id, size, showLabel }) { }

		#endregion

		#region Factory Methods

		public static ButtonMsoElement Create(string idMso, Size size)
		{
			return new ButtonMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new SizeAttribute(size));
		}

		public static ButtonMsoElement Create(string idMso, Size size, bool showLabel)
		{
			return new ButtonMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new SizeAttribute(size), new ShowLabelAttribute(showLabel));
		}

		public static ButtonMsoElement Create(string idMso, string label, Size size)
		{
			// Here the label is a fixed text Property, not a callback.
			return new ButtonMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new LabelAttribute(new Attributes.Property(label)), new SizeAttribute(size));
		}

		#endregion
	}
}
