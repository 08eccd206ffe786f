using System.Linq;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents the xml root element of a collection of commands to hook up to custom Ui
	/// </summary>
	public class CommandCollectionElement : ElementChildrenContainer<IChild>, IChild
	{
		#region Constructor

		/// <summary>
		/// Always starts with no attributes and no children; commands are added through Add.
		/// </summary>
		public CommandCollectionElement() : base("commands", Enumerable.Empty<RibbonAttribute>(), Enumerable.Empty<IChild>()) { }

		#endregion
	}
}
