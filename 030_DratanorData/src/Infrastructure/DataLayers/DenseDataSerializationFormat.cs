/*
 * Holds a dense cell grid in serializable form: the column and row definitions plus flat arrays of
 * numeric values, colors, border styles and fonts, and preset lists for custom data, number
 * formats, text styles, interior styles and formulas.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

using Dratanor.Data.Infrastructure.DataLayers.DenseData;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.Infrastructure.DataLayers;

public sealed record DenseDataSerializationFormat(ImmutableArray<DataDimensionDefinition> Columns, ImmutableArray<DataDimensionDefinition> Rows, ImmutableArray<Preset<ICustomData>> CustomData, ImmutableArray<LongOrDouble> NumericData, ImmutableArray<Color> Colors, ImmutableArray<BorderStyle> BorderStyles, ImmutableArray<string> Fonts, ImmutableArray<Preset<INumberFormatDefinition>> NumberFormats, ImmutableArray<Preset<TextStyleDefinition>> TextStyles, ImmutableArray<Preset<InteriorStyleDefinition>> InteriorStyles, ImmutableArray<Preset<string>> Formulas);
