/*
 * Builds the "Send to Back" ribbon button. CreateElement produces its layout element with the
 * label beneath the icon. Create binds the button to an ArrangeCommand carrying
 * ZOrderCmd.SendToBack, which the arrange handler applies to the selected shapes on the active
 * slide. One id, created in the constructor, is shared by both methods.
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
	public sealed class SendToBackFactory :
		IRibbonButtonFactory,
		IIdentifiableElementFactory,
		IElementFactory<UnsizedButtonElement>
	{
		private readonly string _id;
		
		public SendToBackFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SendToBackFactory>();
		}
		
		public UnsizedButtonElement CreateElement()
		{
			var display = RibbonLabelDisplay.TextBelow;

			var label = new LabelAttributeElement(s_name, display);
			return UnsizedButtonElement.CreateAction(_id, label, VISIBLE, ENABLED, CONTROL);
		}
		
		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create(new ArrangeCommand(ZOrderCmd.SendToBack));
			// This button uses key tip "BA", with the name reused as its screen tip.
			return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
		}

		private const bool CONTROL = true;
		private const bool ENABLED = true;
		private const bool VISIBLE = true;

		/// <summary>
		/// The icon and texts are static, so all buttons from this factory share them.
		/// </summary>
		private static readonly AbstractIcons s_icon = AbstractIcons.Ppt_SendToBack_32x32;
		private static readonly string s_name = "Send to Back";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Send the selected object behind all other objects.";
		private static readonly string s_keyTip = "BA";
	}
}
