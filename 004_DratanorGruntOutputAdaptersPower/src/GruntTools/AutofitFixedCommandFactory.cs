/*
 * Builds the "Fixed Size" ribbon button. CreateElement returns its layout element with the label
 * below the icon. Create binds the button to an AutofitCommand in Fixed mode, which the autofit
 * handler applies as manual sizing with word wrap on. The element and the button share one id,
 * which is obtained once in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class AutofitFixedCommandFactory :
		IRibbonButtonFactory,
		IIdentifiableElementFactory,
		IElementFactory<UnsizedButtonElement>
	{
		private readonly string _id;
		
		public AutofitFixedCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<AutofitFixedCommandFactory>();
		}
		
		public UnsizedButtonElement CreateElement()
		{
			var display = RibbonLabelDisplay.TextBelow;

			var label = new LabelAttributeElement(s_name, display);
			return UnsizedButtonElement.CreateAction(_id, label, VISIBLE, ENABLED, CONTROL);
		}
		
		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create(new AutofitCommand(AutofitMode.Fixed));
			// Unlike the arrange buttons, this one passes null for the key tip, while the name
			// doubles as the screen tip.
			return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, null);
		}

		/// <summary>
		/// CONTROL is false here, whereas the arrange buttons set it to true.
		/// </summary>
		private const bool CONTROL = false;
		private const bool ENABLED = true;
		private const bool VISIBLE = true;

		private static readonly AbstractIcons s_icon = AbstractIcons.Ppt_TextStrict_32x32;
		private static readonly string s_name = "Fixed Size";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Set selected shapes and text boxes to remain a fixed size independent of expanding text.";
	}
}
