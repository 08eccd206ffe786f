/*
 * Defines the ribbon button that resizes selected objects to a common height. The constructor
 * reserves an ID from the provider, keyed on this factory type. CreateElement describes the button
 * with its label shown. Create binds the click to a SameSizeCommand carrying only SizeFlag.Height,
 * which SameSizeCommandHandler executes.
 */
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
	public sealed class SameHeightFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
	{
		public SameHeightFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SameHeightFactory>();
		}

		public UnsizedButtonElement CreateElement()
        {
			// The label is built from s_name, and the screen tip is also set from s_name, so the
			// ribbon text and the screen tip always read the same.
			return UnsizedButtonElement.CreateAction( _id, new LabelAttributeElement( s_name, RibbonLabelDisplay.Show ), true, true, false );
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create<SameSizeCommand>( new SameSizeCommand( SizeFlag.Height ) );
			// No key tip is passed (the last argument is null).
			return new SimpleRibbonButton( _id, s_name, action, s_icon, s_screenTip, s_superTip, null );
		}

		private readonly string _id;
		private static readonly AbstractIcons s_icon = AbstractIcons.Icon314;
		private static readonly string s_name = "Same Height";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Make selected objects the same height as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Press CTRL to make objects same height as slide.";
	}
}
