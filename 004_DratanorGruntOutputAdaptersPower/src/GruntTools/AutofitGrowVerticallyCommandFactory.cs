/*
 * Describes the "Auto Height" ribbon button and builds the working button that sends an
 * AutofitCommand in GrowWithTextVertical mode through the given action factory. The layout element
 * from CreateElement and the button from Create share the id obtained in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	/// <summary>
	/// Command factory responsible for autofitting shapes, growing vertically with text
	/// </summary>
	public sealed class AutofitGrowVerticallyCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
	{
		private readonly string _id;

		public AutofitGrowVerticallyCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<AutofitGrowVerticallyCommandFactory>();
		}

		public UnsizedButtonElement CreateElement()
		{
			// The label appears only in the large rendering; showKeyTip is false, which matches
			// the null key tip passed in Create.
			RibbonLabelDisplay display = RibbonLabelDisplay.LargeOnly;
			var labelAttribute = new LabelAttributeElement(s_name, display);
			return UnsizedButtonElement.CreateAction(
				_id, labelAttribute, showScreenTip: true, showKeyTip: false);
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			// Only the mode argument sets this command apart from the horizontal variant.
			var autofitCommand = buttonActionFactory.Create(new AutofitCommand(AutofitMode.GrowWithTextVertical));
			return new SimpleRibbonButton(_id, s_name, autofitCommand, s_icon, s_screenTip, s_superTip, null);
		}

		private static readonly AbstractIcons s_icon = AbstractIcons.GruntModeAutoHeightAdapt;
		private static readonly string s_name = "Auto Height";
		/// <summary>
		/// Kept below s_name because static initializers run in textual order.
		/// </summary>
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Set selected shapes and text boxes to adapt size vertically with expanding text.";
	}
}
