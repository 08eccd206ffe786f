/*
 * Builds the "Bring Forward" ribbon button. CreateElement returns its layout element with the
 * label below the icon. Create wraps an ArrangeCommand carrying ZOrderCmd.BringForward in an
 * office action, so a click runs the arrange handler on the current selection. The element and the
 * button share the id created once in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class BringForwardFactory :
		IRibbonButtonFactory,
		IIdentifiableElementFactory,
		IElementFactory<UnsizedButtonElement>
	{
		private readonly string _id;
		
		public BringForwardFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<BringForwardFactory>();
		}
		
		public UnsizedButtonElement CreateElement()
		{
			var display = RibbonLabelDisplay.TextBelow;

			var label = new LabelAttributeElement(s_name, display);
			return UnsizedButtonElement.CreateAction(_id, label, VISIBLE, ENABLED, CONTROL);
		}
		
		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create(new ArrangeCommand(ZOrderCmd.BringForward));
			// The button also gets key tip "FR", and the name is reused as its screen tip.
			return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
		}

		private const bool CONTROL = true;
		private const bool ENABLED = true;
		private const bool VISIBLE = true;

		/// <summary>
		/// The icon, name, tips and key tip are static, so every instance of this factory shows the
		/// same text and image.
		/// </summary>
		private static readonly AbstractIcons s_icon = AbstractIcons.Ppt_BringForward_32x32;
		private static readonly string s_name = "Bring Forward";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Bring the selected object forward one level, so that it's hidden behind fewer objects.";
		private static readonly string s_keyTip = "FR";
	}
}
