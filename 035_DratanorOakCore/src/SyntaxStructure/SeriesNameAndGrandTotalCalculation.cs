/*
 * Builds a label from the series name and the series value as a percent of the grand total. It
 * gives empty text if there is no number-run cache or if either value cannot be calculated.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public class SeriesNameAndGrandTotalCalculation : ILabelCalculation
    {
        /// <summary>
        /// Returns a new object on each access, but all instances compare equal.
        /// </summary>
        public static SeriesNameAndGrandTotalCalculation Instance => new SeriesNameAndGrandTotalCalculation();

        private SeriesNameAndGrandTotalCalculation() { }

        public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The null-conditional call makes a missing cache give a null grand total, which leads
            // to the empty result below.
            var grandTotal = ambientContext.NumberRunCache?.GetGrandTotal(path, ambientContext, properties, calculations);
            var seriesValue = LabelCalculationModule.CalculateSeriesValue(path, ambientContext, properties, calculations);
            if (grandTotal == null || seriesValue == null)
                return Text.Empty;

            var seriesName = LabelCalculationModule.GetNameForSeries(path, ambientContext);
            var percentRun =  LabelCalculationModule.CreatePercentRun(seriesValue, grandTotal);
            return TextExtensions.Merge(seriesName, Text.FromInlines([ percentRun ]));
        }

        /// <summary>
        /// The type has no state, so equality depends on type alone, and the fixed hash code is
        /// consistent with that.
        /// </summary>
        public override bool Equals(object obj) => obj is SeriesNameAndGrandTotalCalculation;
        public override int GetHashCode() => 0;

        public class Serializer : CompositeSerializer<SeriesNameAndGrandTotalCalculation>
        {
            protected override void Configure()
            {
                // Skips the constructor when deserializing; no members are registered because
                // there is no state to restore.
                SkipConstructor = true;
            }
        }
    }
}
