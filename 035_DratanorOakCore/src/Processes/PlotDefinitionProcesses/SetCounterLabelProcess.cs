/*
 * Replaces the text content of one counter auxiliary shape in a plot definition. Resolve acts only
 * when the target is a SingleAuxiliaryShapeCustomizationTarget. It scans the auxiliary shapes for
 * a CounterAuxiliaryShape whose key matches, copies that shape with the new content through a
 * `with` expression, and passes the resulting array to WithAuxiliaryShapes.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetCounterLabelProcess
    /// </summary>
    public sealed class SetCounterLabelProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Text string</param>
        /// <param name="target">Target</param>
        public SetCounterLabelProcess(
            TextContentSetOperation data,
            IStaticCustomizationTarget target)
        {
            // Neither argument is null-checked. A null Target makes Resolve return the input
            // unchanged, because the type pattern fails on null.
            Data = data;
            Target = target;
        }

        /// <summary>
        /// Gets the text string.
        /// </summary>
        public TextContentSetOperation Data { get; }

        /// <summary>
        /// Gets the target.
        /// </summary>
        public IStaticCustomizationTarget Target { get; }

        /// <summary>
        /// The scan is linear and stops at the first match, so if several counter shapes share the
        /// key, only the first is changed.
        /// </summary>
        private ImmutableArray<IAuxiliaryShape> ResolveAuxiliaryShapes(
            ImmutableArray<IAuxiliaryShape> auxiliaries,
            SingleAuxiliaryShapeCustomizationTarget target)
        {

            for (var i = 0; i < auxiliaries.Length; i++)
            {
                // Shapes of other types are skipped even when they have the same key.
                if (auxiliaries[i] is CounterAuxiliaryShape item && item.Key == target.Key)
                {
                    var newItem = item with { Content = Data.Content };
                    return auxiliaries.SetItem(i, newItem);
                }
            }
            // When no counter matches, the array is passed back as it came in.
            return auxiliaries;
        }

        /// <summary>
        /// Returns a new plotDefinition
        /// </summary>
        /// <param name="input">Input plotDefinition</param>
        /// <returns>Returns a new plotDefinition</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Any other target type, including composite targets, leaves the input untouched.
            if (Target is not SingleAuxiliaryShapeCustomizationTarget auxShapeTarget)
                return input;

            return input
                .AuxiliaryShapes
                .Pipe(x => ResolveAuxiliaryShapes(x, auxShapeTarget))
                .Pipe(input.WithAuxiliaryShapes);
        }
    }
}
