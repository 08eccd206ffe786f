/*
 * Defines the full-size Same Size ribbon button, with key tip "SS". It differs from
 * SameSizeFactory in three ways: it produces a ButtonElement of Size.Normal, it uses default label
 * display, and it supplies a key tip. The click likewise sends a SameSizeCommand with both width
 * and height flags to SameSizeCommandHandler. The constructor reserves the ID per factory type.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Augmentation.Types;
using Dratanor.Office.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SameSizeMainFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
	{
		public SameSizeMainFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SameSizeMainFactory>();
		}

		public ButtonElement CreateElement()
        {
			return ButtonElement.Create(_id, new LabelAttributeElement( s_name, RibbonLabelDisplay.Default ), Dratanor.Office.Extensibility.Attributes.Size.Normal, true, true, true );
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create<SameSizeCommand>(new SameSizeCommand(SizeFlag.Width | SizeFlag.Height));
			// The last argument is the key tip. The other texts repeat the compact Same Size
			// button's name and super tip.
			return new SimpleRibbonButton( _id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip );
		}

		private readonly string _id;
		private static readonly AbstractIcons s_icon = AbstractIcons.Icon315;
		private static readonly string s_keyTip = "SS";
		private static readonly string s_name = "Same Size";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Press CTRL to make objects same size as slide.";
	}
}
