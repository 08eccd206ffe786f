/*
 * Describes the "Auto Width" ribbon button and builds its working counterpart, which sends an
 * AutofitCommand in GrowWithTextHorizontal mode through the supplied action factory. CreateElement
 * gives the layout element and Create gives the working button. Both carry the same _id, which
 * keeps the two halves matched.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	/// <summary>
	/// Command factory responsible for autofitting shapes, growing horizontally with text
	/// </summary>
	public sealed class AutofitGrowHorizontallyCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
	{
		private readonly string _id;

		public AutofitGrowHorizontallyCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			// The id is requested once, keyed by this factory's type, and is reused by both
			// CreateElement and Create.
			_id = buttonIdProvider.CreateID<AutofitGrowHorizontallyCommandFactory>();
		}

		public UnsizedButtonElement CreateElement()
		{
			// LargeOnly shows the label only when the button is drawn large.
			RibbonLabelDisplay display = RibbonLabelDisplay.LargeOnly;
			var labelAttribute = new LabelAttributeElement(s_name, display);
			return UnsizedButtonElement.CreateAction(
				_id, labelAttribute, showScreenTip: true, showKeyTip: false);
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var autofitCommand = buttonActionFactory.Create(new AutofitCommand(AutofitMode.GrowWithTextHorizontal));
			// The null key tip goes with showKeyTip: false in CreateElement.
			return new SimpleRibbonButton(_id, s_name, autofitCommand, s_icon, s_screenTip, s_superTip, null);
		}

		private static readonly AbstractIcons s_icon = AbstractIcons.GruntModeAutoWidthAdapt;
		private static readonly string s_name = "Auto Width";
		/// <summary>
		/// Static initializers run in textual order, so this must stay below s_name or it would
		/// read null.
		/// </summary>
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Set selected shapes and text boxes to adapt size horizontally with expanding text.";
	}
}
