/*
 * Describes the ribbon menu button labelled "Arrange". CreateElement supplies its label-only
 * layout element, and Create supplies the clickable button with icon, tips and key tip "AZ". The
 * button's action dispatches an ArrangeMenuCommand, whose handler has an empty body, so clicking
 * it changes nothing in the presentation.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class ArrangeMenuButtonFactory :
		IRibbonButtonFactory,
		IIdentifiableElementFactory,
		IElementFactory<MenuButtonElement>
	{
		private readonly string _id;
		
		public ArrangeMenuButtonFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			// The id is created once per factory instance and reused by both CreateElement and
			// Create, so the layout element and the button refer to the same control.
			_id = buttonIdProvider.CreateID<ArrangeMenuButtonFactory>();
		}
		
		public MenuButtonElement CreateElement()
		{
			var display = RibbonLabelDisplay.LabelOnly;

			var label = new LabelAttributeElement(s_name, display);
			return MenuButtonElement.Create(_id, label, VISIBLE, ENABLED, CONTROL, Size.Normal);
		}
		
		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create(new ArrangeMenuCommand());
			return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
		}

		private const bool CONTROL = true;
		private const bool ENABLED = true;
		private const bool VISIBLE = true;

		private static readonly AbstractIcons s_icon = AbstractIcons.Ppt_ObjectArrangeMenu_32x32;
		private static readonly string s_name = "Arrange";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Arrange the visibility order of objects by bringing them forward or sending them backward.";
		private static readonly string s_keyTip = "AZ";
	}
}
