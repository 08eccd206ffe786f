namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
   using System;
   using Dratanor.Foundation;
   using Dratanor.Library.Functional;
   using Dratanor.Library.Serializable.Typography;
   using Dratanor.Oak.Core.Chart;
   using Dratanor.Oak.Core.Modification.Modifiers.Settings;
   using Dratanor.Oak.Core.Modification.Styling;

   public sealed class SetLabelFontStyleProcess : IProcess<IPlotDefinition, IPlotDefinition>
   {
      private readonly ImmutableFontStyle _fontStyle;
      private readonly IStaticCustomizationTarget _target;

      public SetLabelFontStyleProcess(
         ImmutableFontStyle fontStyle,
         IStaticCustomizationTarget target)
      {
         // The font style is not null-checked, unlike the target.
         _fontStyle = fontStyle;
         _target = target ?? throw new ArgumentNullException(nameof(target));
      }

      public IPlotDefinition Resolve(IPlotDefinition input)
      {
         // Definitions without static styling pass through unchanged.
         if (!(input is IStaticStylePlotDefinition staticLabel)) return input;

         // The customization is pushed onto the existing font style stack, that stack is put into
         // a copy of the style, and that style into a copy of the definition; the input itself is
         // not changed.
         return
            new StaticCustomization<ImmutableFontStyle>(_target, _fontStyle)
               .Pipe(staticLabel.Style.FontStyle.Push)
               .Pipe(staticLabel.Style.WithFontStyle)
               .Pipe(staticLabel.WithStyle);
      }
   }
}
