/*
 * Builds the Narrow ribbon button, whose action sends a SetMarginCommand carrying a shared
 * MarginNarrowOption for the selected shapes. CreateElement gives the element with its text label
 * and Create gives the runtime button. Both use the id the provider issues for this factory type,
 * which ties the element to its action.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public sealed class MarginNarrowCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
   {
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_Narrow;
      private static readonly string s_keyTip = "NA";
      /// <summary>
      /// This single option instance is held in a static field, so every command this factory
      /// creates shares it.
      /// </summary>
      private static IMarginOption s_marginOption = new MarginNarrowOption();
      private static readonly string s_name = "Narrow";
      private static readonly string s_screenTip = s_name;
      /// <summary>
      /// The tip only describes the values; the values themselves come from MarginNarrowOption.
      /// </summary>
      private static readonly string s_superTip = "Set all margins to 0.13 cm (0.05 in) for selected shapes.";

      private readonly string _id;

      public MarginNarrowCommandFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         _id = buttonIdProvider.CreateID<MarginNarrowCommandFactory>();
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
         // Each call wraps a new SetMarginCommand around the shared option.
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
