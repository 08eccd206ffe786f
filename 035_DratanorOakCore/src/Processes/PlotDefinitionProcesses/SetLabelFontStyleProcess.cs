namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
   using System;
   using Dratanor.Foundation;
   using Dratanor.Library.Functional;
   using Dratanor.Library.Serializable.Typography;
   using Dratanor.Oak.Core.Chart;
   using Dratanor.Oak.Core.Modification.Modifiers.Settings;
   using Dratanor.Oak.Core.Modification.Styling;
   using Dratanor.Oak.Core.SyntaxStructure;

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

         // The weight, style and underline of the font style are pushed onto the style's font weight,
         // font style and font underline stacks, that style is put into a copy of the definition; the
         // input itself is not changed.
         return staticLabel.Style
            .Pipe(s => s.WithFontWeight(s.FontWeight.Push(_target, new ActualFontWeightValue(_fontStyle.Weight))))
            .Pipe(s => s.WithFontStyle(s.FontStyle.Push(_target, new ActualFontStyleValue(_fontStyle.Style))))
            .Pipe(s => s.WithFontUnderline(s.FontUnderline.Push(_target, new ActualFontUnderlineValue(_fontStyle.Underline))))
            .Pipe(staticLabel.WithStyle);
      }
   }
}
