/*
 * Defines the Same Size menu button, a MenuButtonElement of normal size with key tip "SD". Its ID
 * comes from the provider, keyed on this factory type. Create binds the click to a
 * SameSizeMenuCommand, which carries no data. That command's handler has an empty Execute, so
 * clicking this button itself makes no size change.
 */
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class SameSizeMenuButtonFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<MenuButtonElement>
	{
		public SameSizeMenuButtonFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<SameSizeMenuButtonFactory>();
		}

		public MenuButtonElement CreateElement()
        {
			// The argument order differs from ButtonElement.Create: here the size comes last.
			return MenuButtonElement.Create(_id, new LabelAttributeElement( s_name, RibbonLabelDisplay.Default ), true, true, true,  Dratanor.Office.Extensibility.Attributes.Size.Normal );
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			var action = buttonActionFactory.Create<SameSizeMenuCommand>(new SameSizeMenuCommand());
			// No icon is passed (null), whereas the other Same Size factories each pass an icon.
			return new SimpleRibbonButton( _id, s_name, action, null, s_screenTip, s_superTip, s_keyTip );
		}

		private readonly string _id;
		private static readonly string s_keyTip = "SD";
		private static readonly string s_name = "Same Size";
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Press CTRL to make objects same size as slide.";
	}
}
