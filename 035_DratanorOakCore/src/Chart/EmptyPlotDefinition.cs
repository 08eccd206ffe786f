/*
 * A plot definition that contributes nothing to output: Apply returns the package unchanged and it
 * names no resource keys. Create builds one with an empty series structure, empty lists and a page
 * color-scheme pointer. Every With method returns a new object that copies the other five stored
 * values and replaces one, so instances are never mutated. The fixed properties report a
 * horizontal, normal-axis, single-axis plot with the default icon value.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Chart
{
    public sealed class EmptyPlotDefinition : IPlotDefinition
    {
        /// <summary>
        /// Starts every list as ImmutableArray.Empty rather than a default array, so callers can
        /// enumerate them without hitting an uninitialized array.
        /// </summary>
        public static EmptyPlotDefinition Create(PlotDefinitionKey key)
        {
            return new EmptyPlotDefinition(
                key,
                SeriesStructure.Empty,
                PageColorSchemePointer.Create(),
                ImmutableArray<IModifierAuxiliary>.Empty,
                ImmutableArray<IAuxiliaryShape>.Empty,
                ImmutableArray<ValueAxisSettings>.Empty);
        }

        /// <summary>
        /// Stores its arguments as given with no checks; the With methods depend on this to copy
        /// values into a new object.
        /// </summary>
        private EmptyPlotDefinition(
            PlotDefinitionKey key,
            SeriesStructure series,
            IColorSchemePointer colorKey,
            ImmutableArray<IModifierAuxiliary> auxiliaries,
            ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
            ImmutableArray<ValueAxisSettings> valueAxisSettings)
        {
            Key = key;
            Series = series;
            ColorKey = colorKey;
            Auxiliaries = auxiliaries;
            AuxiliaryShapes = auxiliaryShapes;
            ValueAxisSettings = valueAxisSettings;
        }

        public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
        public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
        public ChartDirection ChartDirection => ChartDirection.Horizontal;
        public IColorSchemePointer ColorKey { get; }
        public AxisType DefaultAxisType => AxisType.Normal;
        /// <summary>
        /// Returns the type's default value rather than a chosen icon.
        /// </summary>
        public AbstractIcons Icon => default;
        public PlotDefinitionKey Key { get; }
        public SeriesStructure Series { get; }
        /// <summary>
        /// Fixed false whatever ValueAxisSettings holds.
        /// </summary>
        public bool SupportsMultipleAxis => false;
        public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
        {
            // Owner, plotConfiguration, nodeSelector and injectionMode are ignored, so applying
            // this plot leaves the syntax as it was.
            return package;
        }

        public IEnumerable<ResourceItemKey> GetResourceKeys()
        {
            // An empty sequence: the plot needs no resources.
            yield break;
        }

        public bool IsDataEqual(IPlotDefinition other)
        {
            // Checks only the type, so two empty definitions count as data-equal even when their
            // keys, series, colors, auxiliaries or axis settings differ.
            return other is EmptyPlotDefinition;
        }

        /// <summary>
        /// The result is still an EmptyPlotDefinition, so it goes on rendering nothing whatever
        /// auxiliaries it holds.
        /// </summary>
        public IPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
        {
            return new EmptyPlotDefinition(Key, Series, ColorKey, auxiliaries, AuxiliaryShapes, ValueAxisSettings);
        }

        public IPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
        {
            return new EmptyPlotDefinition(Key, Series, ColorKey, Auxiliaries, auxiliaryShapes, ValueAxisSettings);
        }

        public IPlotDefinition WithColorKey(IColorSchemePointer colorKey)
        {
            return new EmptyPlotDefinition(Key, Series, colorKey, Auxiliaries, AuxiliaryShapes, ValueAxisSettings);
        }

        public IPlotDefinition WithKey(PlotDefinitionKey key)
        {
            // A new key does not affect IsDataEqual, which never reads the key.
            return new EmptyPlotDefinition(key, Series, ColorKey, Auxiliaries, AuxiliaryShapes, ValueAxisSettings);
        }

        public IPlotDefinition WithSeries(SeriesStructure series)
        {
            return new EmptyPlotDefinition(Key, series, ColorKey, Auxiliaries, AuxiliaryShapes, ValueAxisSettings);
        }

        public IPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
        {
            // The stored axis settings are kept even though SupportsMultipleAxis stays false.
            return new EmptyPlotDefinition(Key, Series, ColorKey, Auxiliaries, AuxiliaryShapes, valueAxisSettings);
        }
    }
}
