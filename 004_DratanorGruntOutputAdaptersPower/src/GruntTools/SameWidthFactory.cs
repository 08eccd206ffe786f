/*
 * Defines the ribbon button that resizes selected objects to a common width. The constructor
 * reserves an ID keyed on this factory type. CreateElement describes the button with its label
 * shown. Create binds the click to a SameSizeCommand with only SizeFlag.Width, so in Ctrl or
 * single-object mode the handler aligns the results to the slide's left edge.
 */
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class SameWidthFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
	{
		public SameWidthFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SameWidthFactory>();
		}

		public UnsizedButtonElement CreateElement()
        {
			// Unlike the compact Same Height and Same Size buttons, this button passes true as the
			// last flag.
			return UnsizedButtonElement.CreateAction( _id, new LabelAttributeElement( s_name, RibbonLabelDisplay.Show ), true, true, true );
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create<SameSizeCommand>( new SameSizeCommand( SizeFlag.Width ) );
			return new SimpleRibbonButton( _id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip );
		}

		private readonly string _id;
		private static readonly AbstractIcons s_icon = AbstractIcons.Icon316;
		private static readonly string s_keyTip = "SS";
		private static readonly string s_name = "Same Width";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Make selected objects the same width as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Press CTRL to make objects same width as slide.";
	}
}
