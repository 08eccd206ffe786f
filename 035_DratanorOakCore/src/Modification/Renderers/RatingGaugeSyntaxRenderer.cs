/*
 * Draws a rating as a row of icon shapes. The first part of the row is painted in the primary fill
 * and the rest in the secondary fill, with the split set by a calculated value. Render gets the
 * value, resolves icon, count, colors and layout properties, and builds a grid with one equal
 * column per icon. GetIconElements yields the icons in column order, and CreateIconElement paints
 * each one. The grid is wrapped in a ratio decorator and then a size decorator whose unit size is
 * one icon wide per icon.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using global::Grunt.Chromatics;

public sealed class RatingGaugeSyntaxRenderer
: IModifierSyntaxNodeRenderer<RatingGaugeSyntaxAnnotation>
{
    public static Element Render(ISyntaxNodePath path,
        RatingGaugeSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties)
    {
        // The calculated value is scaled by iconCount below, so it acts as the filled fraction of
        // the row.
        var value = properties.Calculations.GetCalculation<double>(annotation.Calculation,
            path, properties);

        var zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var iconCount = properties.ResolveValue<int, IconCountProperty>(path);
        var fill = properties.ResolveValue<Color, FillProperty>(path);
        var secondaryFill = properties.ResolveValue<Color, SecondaryFillProperty>(path);
        var icon = properties.ResolveValue<IconDefinition, IconProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);

        // Unit size for a single icon at scale 1. It is multiplied by iconCount for the decorator
        // width further down.
        var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, 1, GraphicsKind.Icon);
        // Rounds half away from zero. A value of 0.7 with 5 icons gives 3.5, which rounds to 4
        // colored icons, and 0.3 gives 1.5, which rounds to 2.
        var colorIconCount = (int)Math.Round(value * iconCount, MidpointRounding.AwayFromZero);
        var iconPath = icon.PathData;

        var grid = GridPanel.Create()
            .WithRows([GridDimensionDefinition.Star])
            .WithColumns(Enumerable.Repeat(GridDimensionDefinition.Star, iconCount).ToImmutableArray())
            .WithChildren(GetIconElements(iconPath, iconCount, colorIconCount, fill, secondaryFill, zOrder).ToArray());

        // The ratio is set to iconCount, matching the grid's iconCount equal columns in its single
        // row.
        var ratioDecorator = RatioDecorator.Create()
            .WithRatio(iconCount)
            .WithChild(RatingGaugeElement.Create(path).WithChild(grid));

        return SizeCalculation.CreateDecorator(ratioDecorator, width, height, margin, unitSize * iconCount, unitSize,
            horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Lazily yields one element per column. Columns 0 to coloredIcons-1 use the primary fill, and
    /// the rest up to iconCount-1 use the secondary fill. The caller materializes the sequence with
    /// ToArray before handing it to the grid.
    /// </summary>
    private static IEnumerable<Element> GetIconElements(PathData icon, int iconCount, int coloredIcons,
        Color primaryFill, Color secondaryFill, int zOrder)
    {
        var i = 0;

        for (; i < coloredIcons; i++)
        {
            yield return CreateIconElement(icon, primaryFill, zOrder)
                .WithLayoutTag(new GridPanel.GridLayoutTag(i, 0));
        }

        // The counter is reset to coloredIcons, so the second loop continues in the column right
        // after the last primary icon.
        for (i = coloredIcons; i < iconCount; i++)
        {
            yield return CreateIconElement(icon, secondaryFill, zOrder)
                .WithLayoutTag(new GridPanel.GridLayoutTag(i, 0));
        }
    }

    /// <summary>
    /// Every icon gets its own brush and path shape, all built from the same path data.
    /// </summary>
    private static PathShape CreateIconElement(PathData icon, Color fill, int zOrder)
    {
        var brush = new SolidColorBrush(fill);
        return PathShape.Create(icon).WithZOrder(zOrder).WithBackgroundBrush(brush);
    }
}
