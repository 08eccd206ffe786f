/*
 * Builds the Normal (default) ribbon button, whose action sends a SetMarginCommand carrying a
 * shared MarginNormalOption for the selected shapes. CreateElement and Create use the same
 * provider-issued id, so the ribbon element and the button, with its icon, tips and key tip NM,
 * refer to one control.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public sealed class MarginNormalCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
   {
      /// <summary>
      /// The Shape Margins menu button uses this same icon.
      /// </summary>
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_Normal;
      private static readonly string s_keyTip = "NM";
      private static IMarginOption s_marginOption = new MarginNormalOption();
      private static readonly string s_name = "Normal (default)";
      private static readonly string s_screenTip = s_name;
      /// <summary>
      /// 0.1 in and 0.05 in equal 7.2 and 3.6 points, the defaults MarginEditService falls back to
      /// when a selection is mixed.
      /// </summary>
      private static readonly string s_superTip = "Set top & bottom margins to 0.13 cm (0.05 in) and left & right margins to 0.25 cm (0.1 in) for selected shapes.";

      private readonly string _id;

      public MarginNormalCommandFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         _id = buttonIdProvider.CreateID<MarginNormalCommandFactory>();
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
         // Each call makes a new command, while the option instance is shared.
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
