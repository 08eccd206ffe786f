/*
 * Picks a foreground color that contrasts with whatever is drawn behind a node. The background is
 * found by walking from a node toward the root. Solid, fully opaque fills stop the walk, partly
 * transparent fills are alpha-blended over their parent's background, and the page background
 * color from the ambient context ends the walk. A ContrastBackground property set to Page skips
 * the walk and uses the page color directly. The background's high-contrast color then selects the
 * dark or light option, which default to black and white.
 */
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class HighContrastValueResolver
{
   /// <summary>
   /// Public entry that unpacks a package result into the recursive private overload; it returns
   /// the blended background of path itself rather than a contrast choice.
   /// </summary>
   public static Color? CalculateBackgroundColor(ISyntaxNodePath path, ISyntaxPackageResult syntaxPackageResult)
   {
       return CalculateBackgroundColor(path, syntaxPackageResult.AmbientContext,
           syntaxPackageResult.Properties,  syntaxPackageResult.Calculations);
   }

   public static Color ResolveValue(
      ISyntaxAmbientContext        ambientContext,
      ISyntaxChainedValueResolver<Color>   chainedProperty,
      ISyntaxPropertyCollection    properties,
      ISyntaxCalculationResultCollection calculations,
      Color?                    darkColor  = null,
      Color?                    lightColor = null)
   {
      // Starts from chainedProperty.Path; the two ResolveValue overloads differ only in where the
      // path and the collections come from.
      Color background = CalculateContrastBackgroundColor(chainedProperty.Path, ambientContext, properties, calculations);

      return SelectColor(background, darkColor, lightColor);
   }

   public static Color ResolveValue(
      ISyntaxNodePath path,
      ISyntaxPackageResult result,
      Color?    darkColor  = null,
      Color?    lightColor = null)
   {
      Color background = CalculateContrastBackgroundColor(path, result.AmbientContext, result.Properties, result.Calculations);

      return SelectColor(background, darkColor, lightColor);
   }

   private static Color CalculateContrastBackgroundColor(
      ISyntaxNodePath path,
      ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      ContrastBackground contrastBackground
         = properties.ResolveValue<ContrastBackground, ContrastBackgroundProperty>
         (path, ambientContext, calculations);

      // Unless the property says Page, the background is the one behind the node, computed from
      // its parent, so the node's own fill is not counted.
      if (contrastBackground != ContrastBackground.Page)
         return CalculateBackgroundColor(path.Parent, ambientContext, properties, calculations);

      return ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(
         new PageBackgroundColorPointer());
   }

   /// <summary>
   /// Selects a color based on the contrast relationship between the background and available options.
   /// </summary>
   /// <param name="background">The background color to compare against</param>
   /// <param name="darkColor">The color to use when the background has high contrast with black</param>
   /// <param name="lightColor">The color to use when the background has high contrast with white</param>
   /// <returns>The selected color based on contrast logic</returns>
   private static Color SelectColor(Color background, Color? darkColor, Color? lightColor)
   {
      Color highContrastToBackground = background.GetHighContrastColor();

      // Only an exact Colors.Black result picks the dark option; any other contrast color picks
      // the light one, with black or white as the defaults.
      if (highContrastToBackground == Colors.Black)
         return darkColor ?? Colors.Black;
      else
         return lightColor ?? Colors.White;
   }

   private static Color CalculateBackgroundColor(
      ISyntaxNodePath path,
      ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      // A null path means the walk has passed the root, so the page background is the base of
      // every blend.
      if (path == null)
         return ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(
            new PageBackgroundColorPointer());

      Color fillColor = Colors.Transparent;

      // Only a filled annotation with a solid pattern contributes its fill; any other node stays
      // transparent and passes its parent's color through.
      if (path.Current.Annotation.IsFilled &&
          properties.ResolveValue<IPattern, PatternProperty>(path, ambientContext, calculations)
             is SolidPattern)
      {
         fillColor = properties.ResolveValue<Color, FillProperty>(path, ambientContext, calculations);

         // An alpha of 255 hides everything beneath, so the recursion stops here.
         if (fillColor.A == 255)
            return fillColor;
      }

      Color parentBackground = CalculateBackgroundColor(
         path.Current.Annotation is TextFlowGraphicsAnnotation { SkipParentFill: true } ? path.Parent?.Parent : path.Parent,
         ambientContext, properties, calculations);
      // Combines this node's fill, which stays transparent when it has none, with the background
      // computed behind it.
      return Dratanor.Library.BlendingModes.AlphaBlendingMode.StaticBlendColors(fillColor, parentBackground);
   }
}
