/*
 * Describes the normal-size "Clear Text" ribbon button, with the label, screen tip, super tip and
 * key tip all enabled, and builds the working button that dispatches a new ClearTextCommand
 * through the action factory. The constructor fetches one id that both CreateElement and Create
 * use, which ties the layout element to the button.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class ClearTextCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
	{
		private readonly string _id;

		public ClearTextCommandFactory(
			IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<ClearTextCommandFactory>();
		}

		public ButtonElement CreateElement()
		{
			Size size = Size.Normal;
			RibbonLabelDisplay display = RibbonLabelDisplay.Always;
			var labelAttribute = new LabelAttributeElement(s_name, display);
			return ButtonElement.Create(_id, labelAttribute, size, showScreenTip: true, showSuperTip: true, showKeyTip: true);
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			// Each Create call makes a fresh ClearTextCommand. It holds no data, so the handler
			// reads the selection itself when it runs.
			var clearTextCommand = buttonActionFactory.Create(new ClearTextCommand());
			return new SimpleRibbonButton(_id, s_name, clearTextCommand, s_icon, s_screenTip, s_superTip, s_keyTip);
		}

		private static readonly AbstractIcons s_icon = AbstractIcons.GruntModeClearTextAdapt;
		private static readonly string s_keyTip = "CT";
		private static readonly string s_name = "Clear Text";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Clears the text from the selected shapes.";
	}
}
