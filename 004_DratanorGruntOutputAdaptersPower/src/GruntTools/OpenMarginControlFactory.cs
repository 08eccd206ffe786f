/*
 * Builds the Custom Margins ribbon button, whose action sends an OpenMarginControlCommand that
 * carries no data. CreateElement gives the element with its text label and Create gives the
 * runtime button with its icon and tips. Both use the id the provider issues for this factory
 * type.
 */
using Dratanor.Library.Meta;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public sealed class OpenMarginControlFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
   {
      private static readonly AbstractIcons s_icon = AbstractIcons.A_C_Custom_Margins;
      /// <summary>
      /// This button has no key tip field, so Create passes null instead.
      /// </summary>
      private static readonly string s_name = "Custom Margins";
      private static readonly string s_screenTip = s_name;
      private static readonly string s_superTip = "Specify custom margins for selected shapes.";

      private readonly string _id;

      public OpenMarginControlFactory(
         IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
      {
         // The id is keyed by this factory's type, so CreateElement and Create agree on it.
         _id = buttonIdProvider.CreateID<OpenMarginControlFactory>();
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
         // Unlike the preset margin buttons, this action passes no margin option, and the command
         // itself carries nothing.
         var action = buttonActionFactory.Create(new OpenMarginControlCommand());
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
