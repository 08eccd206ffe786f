using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modules;

/// <summary>
///   Contains methods for working with borders specified using <see cref="BorderSwitch" />.
/// </summary>
#pragma warning disable RS0032
public static class BorderModule
{
#pragma warning restore RS0032
    /// <summary>
    ///   Get the border selector from the given border switch
    /// </summary>
    /// <param name="borderSwitch">The border switch to use.</param>
    /// <param name="innerSelector">The selector to apply to the cell on which the border should be set.</param>
    /// <returns>A syntax node selector.</returns>
    public static AllSelector GetBorderSelector(BorderSwitch borderSwitch, ISyntaxNodeSelector innerSelector)
    {
        // Only nodes carrying a vertical or horizontal border annotation qualify. The border
        // position itself is picked by the outer selector.
        ISyntaxNodeSelector borderOrNot = AnySelector.Create([
            new AnnotationTypeSelector<VerticalBorderSyntaxAnnotation>(),
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>()
        ]);
        // If the switch enables no sides, the any-selector has no alternatives; what it then
        // matches depends on AnySelector.Create.
        var outerSelector = AnySelector.Create(CreateSelectors(borderSwitch, innerSelector).ToImmutableArray());
        return new AllSelector(borderOrNot, outerSelector);
    }

    /// <summary>
    ///   Set the provided border properties for the given cell selector.
    /// </summary>
    /// <param name="properties">The properties collection to add the properties to.</param>
    /// <param name="selector">The selector on which to set the properties.</param>
    /// <param name="color">The border color.</param>
    /// <param name="thickness">The border thickness.</param>
    /// <param name="lineStyle">The border line style.</param>
    /// <param name="propertyOrigin">The property origin for the style changes.</param>
    /// <returns>A new property collection with the set field properties.</returns>
    public static ISyntaxPropertyCollection SetBorderProperties(
        ISyntaxPropertyCollection properties,
        ISyntaxNodeSelector selector,
        ColorPropertyValue color,
        double thickness,
        BorderLineStyle lineStyle,
        PropertyOrigin propertyOrigin)
    {
        // The z-order is set to 1, presumably so styled borders draw over unstyled ones. Each Set
        // returns a new collection, so every step must be reassigned.
        properties = properties.SetProperty<ZOrderProperty, int>(1, selector, propertyOrigin);
        properties = properties.SetProperty<BorderVisibilityProperty, bool>(true, selector, propertyOrigin);
        // Unlike the other properties, color is set without propertyOrigin, so it takes whatever
        // default the overload uses.
        properties = properties.SetProperty<BorderColorProperty, Color>(color, selector);
        properties = properties.SetProperty<BorderThicknessProperty, double>(thickness, selector, propertyOrigin);
        properties = properties.SetProperty<BorderLineStyleProperty, BorderLineStyle>(lineStyle, selector,
            propertyOrigin);
        return properties;
    }

    /// <summary>
    ///   Generate a sequence of syntax node selectors given a border switch.
    /// </summary>
    /// <param name="borderSwitch">The border switch to use.</param>
    /// <param name="innerSelector">The selector to apply to the cells on which the border should be set.</param>
    private static IEnumerable<ISyntaxNodeSelector> CreateSelectors(
        BorderSwitch borderSwitch,
        ISyntaxNodeSelector innerSelector)
    {
        // Each side's border is the one whose neighbours on each side match innerSelector. The
        // west edge has an east neighbour in the selection but no west one; inner edges have both.
        if (borderSwitch.Vertical)
        {
            var eastSelector = new EastCellSelector(innerSelector);
            var westSelector = new WestCellSelector(innerSelector);

            // West, inner and east are independent, so any mix of these yields one selector each.
            if (borderSwitch.West)
            {
                yield return new AllSelector(new NotSelector(westSelector), eastSelector);
            }

            if (borderSwitch.InnerVertical)
            {
                yield return new AllSelector(westSelector, eastSelector);
            }

            if (borderSwitch.East)
            {
                yield return new AllSelector(westSelector, new NotSelector(eastSelector));
            }
        }

        // The same scheme as vertical: the north edge lacks a north neighbour in the selection,
        // and the south edge lacks a south one.
        if (borderSwitch.Horizontal)
        {
            var northSelector = new NorthCellSelector(innerSelector);
            var southSelector = new SouthCellSelector(innerSelector);

            if (borderSwitch.North)
            {
                yield return new AllSelector(new NotSelector(northSelector), southSelector);
            }

            if (borderSwitch.InnerHorizontal)
            {
                yield return new AllSelector(northSelector, southSelector);
            }

            if (borderSwitch.South)
            {
                yield return new AllSelector(northSelector, new NotSelector(southSelector));
            }
        }
    }
}
