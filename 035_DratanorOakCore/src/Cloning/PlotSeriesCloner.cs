/*
 * Remaps a series definition's value axis key and data key through a given key map, leaving each
 * unchanged when the map has no entry for it; it produces no key map of its own.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Cloning
{
    public sealed class PlotSeriesCloner : IUniqueCloner<SeriesDefinition>
    {
        public PlotSeriesCloner()
        {}

        /// <summary>
        /// Each key is looked up on its own, so a map with only a value axis entry yields a series
        /// that differs just in its axis key.
        /// </summary>
        public SeriesDefinition CloneWithKeyMap(SeriesDefinition original, KeyMap keyMap)
        {
            if (keyMap.TryGet(original.ValueAxisKey, out ValueAxisKey newValueAxisKey))
            {
                original = original.WithValueAxisKey(newValueAxisKey);
            }

            if (keyMap.TryGet(original.DataKey, out DataDimensionKey newDataKey))
            {
                original = original.WithDataKey(newDataKey);
            }

            return original;
        }

        /// <summary>
        /// Returning the empty map means cloning a series introduces no new keys.
        /// </summary>
        public KeyMap GenerateKeyMap(SeriesDefinition original)
        {
            // the series are owned by the plot definition, which have been precreated.
            return KeyMap.Empty;
        }
    }
}
