/*
 * Stores border settings per cell, keyed by cell structure key, in an immutable dictionary and
 * exposes them to syntax processing. ApplyProperties registers five border property values, each
 * built with this instance, on nodes annotated as horizontal or vertical borders. Changes are made
 * through ToBuilder, which leaves this instance untouched.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class TableBorderCustomization : IEquatable<TableBorderCustomization>
{
    /// <summary>
    /// Shared instance with no cell entries, so TryGetBorders on it always returns false.
    /// </summary>
    public static readonly TableBorderCustomization Empty = new(ImmutableDictionary<CellStructureKey, StaticCellBorders>.Empty);

    private readonly ImmutableDictionary<CellStructureKey, StaticCellBorders> _cellData;

    public TableBorderCustomization(ImmutableDictionary<CellStructureKey, StaticCellBorders> cellData)
    {
        _cellData = cellData;
    }

    public void ApplyProperties(SyntaxPackageBuilder builder)
    {
        // A single selector matches nodes carrying either a horizontal or a vertical border
        // annotation. It is built once and reused for all five property registrations below.
        var horizontalAndVerticalSelector = Oak.Core.SyntaxStructure.Selectors.AnySelector.Create(
            new ISyntaxNodeSelector[]
            {
                new Oak.Core.SyntaxStructure.Selectors.AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
                new Oak.Core.SyntaxStructure.Selectors.AnnotationTypeSelector<VerticalBorderSyntaxAnnotation>(),
            }.ToImmutableArray());


        var thicknessValue = new StaticBorderStyleThicknessValue(this);
        builder.SetProperty<BorderThicknessProperty, double>(
            value: thicknessValue,
            selector: horizontalAndVerticalSelector);

        var zValue = new StaticBorderStyleZOrderValue(this);
        builder.SetProperty<ZOrderProperty, int>(
            value: zValue,
            selector: horizontalAndVerticalSelector);

        var visibilityValue = new StaticBorderStyleVisibilityValue(this);
        builder.SetProperty<BorderVisibilityProperty, bool>(
            value: visibilityValue,
            selector: horizontalAndVerticalSelector);

        var colorValue = new StaticBorderStyleColorValue(this);
        builder.SetProperty<BorderColorProperty, Color>(
            value: colorValue,
            selector: horizontalAndVerticalSelector);

        var lineStyleValue = new StaticBorderStyleLineStyleValue(this);
        builder.SetProperty<BorderLineStyleProperty, BorderLineStyle>(
            value: lineStyleValue,
            selector: horizontalAndVerticalSelector);
    }

    /// <summary>
    /// SequenceEqual compares key/value pairs in enumeration order, so equality also depends on
    /// both dictionaries listing their entries in the same order.
    /// </summary>
    public bool Equals(TableBorderCustomization? other) =>
        other != null && _cellData.SequenceEqual(other._cellData);

    public override bool Equals(object? other) => other is TableBorderCustomization tbc && Equals(tbc);

    /// <summary>
    /// Adds keys and values in enumeration order, the same order in which Equals walks the pairs.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        foreach (var pair in _cellData)
        {
            hash.Add(pair.Key);
            hash.Add(pair.Value);
        }
        return hash.ToHashCode();
    }

    public TableBorderCustomizationBuilder ToBuilder() => new(_cellData);

    public bool TryGetBorders(CellStructureKey cellKey, [NotNullWhen(true)] out StaticCellBorders? borders)
    {
        return _cellData.TryGetValue(cellKey, out borders);
    }

    public sealed class Serializer : CompositeSerializer<TableBorderCustomization>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The field is bound by a string literal rather than nameof, so renaming the field
            // would break serialization without a compiler error.
            RegisterMember<ImmutableDictionary<CellStructureKey, StaticCellBorders>>(0, "_cellData");
        }
    }
}
