/*
 * Builds the None ribbon button, which sends a SetMarginCommand carrying a MarginNoneOption for
 * the selected shapes. The element from CreateElement shows its text label. Create pairs that same
 * provider-issued id, keyed by this factory type, with the action, icon, tips and the key tip NN.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public sealed class MarginNoneCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
   {
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_No_Margins;
      private static readonly string s_keyTip = "NN";
      /// <summary>
      /// The field is static, so every command from this factory carries the same option instance.
      /// </summary>
      private static IMarginOption s_marginOption = new MarginNoneOption();
      private static readonly string s_name = "None";
      private static readonly string s_screenTip = s_name;
      private static readonly string s_superTip = "Remove all margins for selected shapes.";

      private readonly string _id;

      public MarginNoneCommandFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         _id = buttonIdProvider.CreateID<MarginNoneCommandFactory>();
      }

      public UnsizedButtonElement CreateElement()
      {
         // Text display puts the name None on the button.
         var displays = RibbonLabelDisplay.Text;
         var label = new LabelAttributeElement(s_name, displays);
         var element = UnsizedButtonElement.CreateAction(_id, label);
         return element;
      }

      public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
      {
         // Each call builds a fresh command around the shared option.
         var action = buttonActionFactory.Create(new SetMarginCommand(s_marginOption));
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
