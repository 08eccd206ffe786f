/*
 * Builds the Set Language menu button. CreateElement returns a menu element with no text label,
 * and Create returns the runtime button with its icon, tips and key tip L. Both use the id the
 * provider issues for this factory type. The button's action sends a SetLanguageMenuCommand, which
 * its handler ignores.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public class SetLanguageMenuButtonFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<MenuButtonElement>
   {
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_Language;
      private static readonly string s_keyTip = "L";
      private static readonly string s_name = "Set Language";
      private static readonly string s_screenTip = s_name;
      /// <summary>
      /// The handler for SetLanguageCommand acts on the whole presentation, which matches the
      /// all-slides wording.
      /// </summary>
      private static readonly string s_superTip = "Set proofing language for all slides.";

      private readonly string _id;

      public SetLanguageMenuButtonFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         _id = buttonIdProvider.CreateID<SetLanguageMenuButtonFactory>();
      }
      
      public MenuButtonElement CreateElement()
      {
         // The label display is None, as it is for the Shape Margins menu button.
         var displays = RibbonLabelDisplay.None;
         var label = new LabelAttributeElement(s_name, displays);
         var element = MenuButtonElement.Create(_id, label, true, true, true);
         return element;
      }

      public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
      {
         // This command carries no data; only SetLanguageCommand changes a language.
         var action = buttonActionFactory.Create(new SetLanguageMenuCommand());
         return new SimpleRibbonButton(
            id: _id,
            name: s_name,
            buttonAction: action,
            icon: s_icon,
            screenTip: s_screenTip,
            superTip: s_superTip,
            keyTip: s_keyTip
         );
      }
   }
}
