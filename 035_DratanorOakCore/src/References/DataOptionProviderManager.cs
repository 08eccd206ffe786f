/*
 * Keeps one option provider for column dimensions and one for row dimensions, and refreshes both
 * from pipeline data. UpdateData passes the data to a private overload. For non-null data, that
 * overload builds one option per dimension definition, taking its key and name, and hands the
 * whole array to the matching provider. The two providers are created once, and the same instances
 * are exposed through the properties.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.References
{
    /// <remarks>This service should be replaced by a service that respects the pipeline, and thus is updated
    /// *after* the pipeline has run (not before, like now).</remarks>
    [Obsolete("This service should be replaced by a service that respects the pipeline, and thus is updated *after* the pipeline has run (not before, like now)")]
    public sealed class DataOptionProviderManager
    {
        private readonly DataOptionProvider _columnDataOptionProvider;
        private readonly DataOptionProvider _rowDataOptionProvider;
        public DataOptionProvider ColumnDataOptionProvider => _columnDataOptionProvider;
        public DataOptionProvider RowDataOptionProvider => _rowDataOptionProvider;
        internal DataOptionProviderManager()
        {
            _columnDataOptionProvider = new DataOptionProvider();
            _rowDataOptionProvider = new DataOptionProvider();
        }
        internal void UpdateData(PipelineData data)
        {
            UpdateOptionProvider(data);
        }
        private void UpdateOptionProvider(ImmutableList<DataDimensionDefinition> dimensionDefinitions, DataOptionProvider dataOptionProvider)
        {
            // Capacity is set to the count, and options keep the order of the definitions; an
            // empty list sends an empty array.
            ImmutableArray<DataOption>.Builder builder = ImmutableArray.CreateBuilder<DataOption>(dimensionDefinitions.Count);
            foreach (DataDimensionDefinition dimensionDefinition in dimensionDefinitions)
            {
                builder.Add(new DataOption(dimensionDefinition.Key, dimensionDefinition.Name));
            }

            // Each call gives the provider a complete new array rather than individual changes.
            dataOptionProvider.Update(builder.ToImmutable());
        }
        private void UpdateOptionProvider(PipelineData data)
        {
            // Null data leaves both providers as they were.
            if (data == null)
            {
                return;
            }

            // Columns are updated before rows, each from its own list of definitions.
            UpdateOptionProvider(data.Columns, _columnDataOptionProvider);
            UpdateOptionProvider(data.Rows, _rowDataOptionProvider);
        }
    }
}
