/*
 * Defines a compact ribbon button that makes selected objects equal in both width and height. The
 * constructor reserves an ID from the provider, keyed on this factory type. CreateElement
 * describes the button with its label shown. Create binds the click to a SameSizeCommand with
 * SizeFlag.Width | SizeFlag.Height, handled by SameSizeCommandHandler.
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
	public sealed class SameSizeFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
	{
		public SameSizeFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SameSizeFactory>();
		}

		public UnsizedButtonElement CreateElement()
        {
			return UnsizedButtonElement.CreateAction( _id, new LabelAttributeElement( s_name, RibbonLabelDisplay.Show ), true, true, false );
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			// With both flags combined, the handler resizes both dimensions. In Ctrl or
			// single-object mode it also aligns the results to both the top and left slide edges.
			var action = buttonActionFactory.Create<SameSizeCommand>( new SameSizeCommand( SizeFlag.Width | SizeFlag.Height ) );
			return new SimpleRibbonButton( _id, s_name, action, s_icon, s_screenTip, s_superTip, null );
		}

		private readonly string _id;
		private static readonly AbstractIcons s_icon = AbstractIcons.Icon315;
		private static readonly string s_name = "Same Size";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Press CTRL to make objects same size as slide.";
	}
}
