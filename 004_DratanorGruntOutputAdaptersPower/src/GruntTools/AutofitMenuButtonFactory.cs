/*
 * Describes the "Autofit" menu button and builds its working counterpart, which wraps an
 * AutofitMenuCommand created by the action factory. Unlike the grow buttons, its label is always
 * shown and it enables the screen tip, super tip and key tip, with the key tip "TF" supplied in
 * Create. CreateElement and Create share the id fetched in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class AutofitMenuButtonFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<MenuButtonElement>
	{
		private readonly string _id;

		public AutofitMenuButtonFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
		{
			_id = buttonIdProvider.CreateID<AutofitMenuButtonFactory>();
		}

		public MenuButtonElement CreateElement()
		{
			RibbonLabelDisplay display = RibbonLabelDisplay.Always;
			var labelAttribute = new LabelAttributeElement(s_name, display);
			return MenuButtonElement.Create(
				_id,
				labelAttribute,
				showScreenTip: true,
				showSuperTip: true,
				showKeyTip: true);
		}

		public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
		{
			// AutofitMenuCommand takes no arguments, unlike AutofitCommand, which needs an
			// AutofitMode.
			var autofitMenuCommand = buttonActionFactory.Create(new AutofitMenuCommand());
			return new SimpleRibbonButton(_id, s_name, autofitMenuCommand, s_icon, s_screenTip, s_superTip, s_keyTip);
		}

		private static readonly AbstractIcons s_icon = AbstractIcons.GruntModeAutoDimensionAdapt;
		private static readonly string s_keyTip = "TF";
		private static readonly string s_name = "Autofit";
		/// <summary>
		/// This must stay after s_name, since static initializers run in textual order.
		/// </summary>
		private static readonly string s_screenTip = s_name;
		private static readonly string s_superTip = "Specify how shapes and text boxes adapt to expanding text - keeping a fixed size (default) or grow with text either horizontally or vertically.";
	}
}
