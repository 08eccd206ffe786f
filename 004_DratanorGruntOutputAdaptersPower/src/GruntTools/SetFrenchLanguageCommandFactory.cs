/*
 * Builds the French ribbon button, whose action sends a SetLanguageCommand for Language.France.
 * SetLanguageCommandHandler then applies that language to the whole presentation. CreateElement
 * returns the element with its text label and Create returns the runtime button, both under the id
 * the provider issues for this factory type.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public class SetFrenchLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
   {
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_Language_France;
      private static readonly string s_name = "French";
      private static readonly string s_screenTip = s_name;
      /// <summary>
      /// The handler sets the language on the presentation, not just on the selected shapes.
      /// </summary>
      private static readonly string s_superTip = "Set proofing language to French.";

      private readonly string _id;

      public SetFrenchLanguageCommandFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         // The id is keyed by this factory's type, so the element and the button share one id.
         _id = buttonIdProvider.CreateID<SetFrenchLanguageCommandFactory>();
      }
      
      public UnsizedButtonElement CreateElement()
      {
         var displays = RibbonLabelDisplay.Text;
         var label = new LabelAttributeElement(s_name, displays);
         var element = UnsizedButtonElement.CreateAction(_id, label);
         return element;
      }

      public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
      {
         // Each call makes a new command, always with Language.France.
         var action = buttonActionFactory.Create(new SetLanguageCommand(Language.France));
         return new SimpleRibbonButton(
            id: _id,
            name: s_name,
            buttonAction: action,
            icon: s_icon,
            screenTip: s_screenTip,
            superTip: s_superTip,
            keyTip: null
            );
      }
   }
}
