/*
 * Finds the fill color of the graphics annotation tied to the nearest owner annotation on a path.
 * It takes the closest TOwner, then that owner's first direct TGraphics descendant, and resolves
 * the FillProperty of that descendant.
 */
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

internal static class LinkedGraphicsColorBinding {
    public static Color Resolve<TOwner, TGraphics>(
        ISyntaxAmbientContext ambientContext,
        ISyntaxNodePath path,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        where TOwner : class, ISyntaxNodeAnnotation
        where TGraphics : class, ISyntaxNodeAnnotation {
        var owner = path.GetClosest<TOwner>();
        var graphics = owner?.GetDirectDescendents<TGraphics>().FirstOrDefault();
        // Black is returned both when no owner is on the path and when the owner has no graphics
        // child.
        if (graphics is null) {
            return Colors.Black;
        }

        return properties.ResolveValue<Color, FillProperty>(
            graphics,
            ambientContext,
            calculations);
    }
}
