/*
 * Combines a stored dimension definition with facts from one calculation (its position and whether
 * the data makes it visible) and exposes the result as a tabular dimension. Most properties pass
 * straight through to the definition. DimensionType and IsVisible merge the definition with the
 * data, and the definition wins wherever it sets a value. Equality compares only the definitions,
 * so Index, IsDataVisible and the type hint are ignored.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.StructureProcesses;

public sealed class StructureDimensionResult :
    ITabularDataDimension,
    IDataEquatable<
        StructureDimensionResult>
{
    private readonly StructureDimensionDefinition _definition;

    public StructureDimensionResult(
        StructureDimensionDefinition definition,
        int index,
        bool isDataVisible,
        DimensionType? dimensionTypeDataHint = null)
    {
        _definition = definition;
        Index = index;
        IsDataVisible = isDataVisible;
        DimensionTypeDataHint = dimensionTypeDataHint;
    }

    public Maybe<string> CustomName => _definition.CustomName;

    public DataDimensionKey DataKey => _definition.DataKey;

    internal StructureDimensionDefinition Definition => _definition;

    public DimensionType? DimensionTypeDataHint { get; }

    /// <summary>
    /// A hint only replaces Normal: a Normal definition with hint H reports H, while any other
    /// stored type, or no hint at all, keeps the stored type.
    /// </summary>
    public DimensionType DimensionType => _definition.DimensionType == DimensionType.Normal && DimensionTypeDataHint is { } hint
        ? hint
        : _definition.DimensionType;

    public int Index { get; }

    public bool IsDataVisible { get; }

    /// <summary>
    /// An explicit visibility in the definition overrides the data; when it is null, visibility
    /// follows IsDataVisible.
    /// </summary>
    public bool IsVisible => _definition.IsVisible ?? IsDataVisible;

    public GridLength Size => _definition.Size;

    public StructureDimensionKey StructureKey => _definition.StructureKey;

    public DataDimensionKey TabularKey => _definition.DataKey;

    /// <summary>
    /// Through the interface, an unset definition visibility counts as visible whatever the data
    /// says, unlike the public IsVisible.
    /// </summary>
    bool ITabularDataDimension.IsVisible => _definition.IsVisible ?? true;

    public bool IsDataEqual(
        StructureDimensionResult? other)
    {
        if (other is null)
        {
            return false;
        }

        return _definition.IsDataEqual(
            other._definition);
    }

    public bool IsDataEqual(
        ITabularDataDimension? other)
    {
        // Null, or any other ITabularDataDimension type, is never equal.
        if (other is StructureDimensionResult result)
        {
            return _definition.IsDataEqual(result._definition);
        }

        return false;
    }
}
