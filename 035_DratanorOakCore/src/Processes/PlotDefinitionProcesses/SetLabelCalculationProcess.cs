/*
 * Sets the label calculation on plot definitions with a static style, and also switches their
 * label number format to one taken from data. The target is first expanded into customizations. A
 * single total label target becomes a category total label target with the same category key. A
 * composite target is expanded recursively into its members. Any other target is used as given.
 * Each customization is pushed in order onto the style's label calculation, then a from-data
 * number format is pushed for the original target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Sets the label calculation setting for a plot definition.
    /// </summary>
    public sealed class SetLabelCalculationProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly ILabelCalculation _labelCalculation;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructs a new instance of the SetLabelCalculationProcess.
        /// </summary>
        /// <param name="labelCalculation">The label calculation to set.</param>
        public SetLabelCalculationProcess(
            ILabelCalculation labelCalculation,
            IStaticCustomizationTarget target)
        {
            _labelCalculation = labelCalculation
                ?? throw new ArgumentNullException(nameof(labelCalculation));
            _target = target
                ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// This is a lazy iterator whose recursion depth follows the nesting of composite targets.
        /// For example, a composite of [single total for category A, target T] yields a
        /// category-total customization for A, then one for T.
        /// </summary>
        private static IEnumerable<StaticCustomization<ILabelCalculation>> GetLabelCalculationCustomizations(
            IStaticCustomizationTarget target,
            ILabelCalculation labelCalculation)
        {
            if (target is SingleTotalLabelCustomizationTarget singleTotalTarget)
            {
                yield return new StaticCustomization<ILabelCalculation>(
                    new CategoryTotalLabelCustomizationTarget(singleTotalTarget.CategoryKey),
                    labelCalculation
                );

                // Stops here so a single total target is not also yielded as a plain customization
                // below.
                yield break;
            } else if (target is CompositeCustomizationTarget composite)
            {
                foreach (var customization in composite
                    .Targets
                    .SelectMany(x => GetLabelCalculationCustomizations(x, labelCalculation)))
                {
                    yield return customization;
                }

                // The composite itself is never yielded as a target, only its expanded members.
                yield break;
            }

            yield return new StaticCustomization<ILabelCalculation>(target, labelCalculation);
        }

        /// <summary>
        /// Returns a new plot definition with the label calculation set.
        /// </summary>
        /// <param name="input">Input plot definition.</param>
        /// <returns>Returns a new plot definition with the label calculation set.</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Inputs without a static style are returned unchanged, with neither the label
            // calculation nor the number format touched.
            if (input is not IStaticStylePlotDefinition plotDefinition)
            {
                return input;
            }

            // The lazy sequence is enumerated only once, by the loop below.
            var customizations = GetLabelCalculationCustomizations(_target, _labelCalculation);

            var result = plotDefinition
                .Style
                .LabelCalculation;

            foreach (var customization in customizations)
            {
                // Customizations are pushed in the order the iterator yields them.
                result = result.Push(customization);
            }

            var udpatedPlotDefinition = result
                .Pipe(plotDefinition.Style.WithLabelCalculation)
                .Pipe(plotDefinition.WithStyle);

            // The number format uses _target as given, not the expanded targets. For a single
            // total target, the calculation goes to the category total target, while the from-data
            // number format attaches to the original single total target.
            udpatedPlotDefinition = udpatedPlotDefinition
                .Style
                .NumberFormat
                .Push(new StaticCustomization<INumberFormatValue>(_target, new FromDataNumberFormatValue()))
                .Pipe(udpatedPlotDefinition.Style.WithNumberFormat)
                .Pipe(udpatedPlotDefinition.WithStyle);

            return udpatedPlotDefinition;
        }
    }
}
