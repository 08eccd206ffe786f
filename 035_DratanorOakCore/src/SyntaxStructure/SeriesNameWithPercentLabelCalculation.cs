/*
 * Gives a label that merges the series name with the series percent. Its one setting chooses the
 * absolute-sum method of calculating that percent. Equality, hashing and serialization all depend
 * on that flag alone, so two instances with the same flag are interchangeable.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public sealed class SeriesNameWithPercentLabelCalculation : ILabelCalculation
    {
        /// <summary>
        /// Creates a new instance on each access, while AbsoluteSumPercentage below is one shared
        /// field; equality makes the difference harmless.
        /// </summary>
        public static SeriesNameWithPercentLabelCalculation Percentage => new SeriesNameWithPercentLabelCalculation(false);

        public static SeriesNameWithPercentLabelCalculation AbsoluteSumPercentage
            = new SeriesNameWithPercentLabelCalculation(true);

        private SeriesNameWithPercentLabelCalculation(bool useAbsoluteSumPercentageCalculation)
        {
            UseAbsoluteSumPercentageCalculation = useAbsoluteSumPercentageCalculation;
        }

        public bool UseAbsoluteSumPercentageCalculation { get; }

        public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var seriesName = LabelCalculationModule.GetNameForSeries(path, ambientContext);
            // The flag is passed to GetPercentForSeries, which calculates the percent.
            var seriesValue = LabelCalculationModule.GetPercentForSeries(path, ambientContext, properties, calculations, UseAbsoluteSumPercentageCalculation);
            return TextExtensions.Merge(seriesName, seriesValue);
        }

        public override bool Equals(object obj)
        {
            return obj is SeriesNameWithPercentLabelCalculation p && UseAbsoluteSumPercentageCalculation == p.UseAbsoluteSumPercentageCalculation;
        }

        public override int GetHashCode()
        {
            // Gives one fixed hash code per flag value, so equal instances hash alike.
            return UseAbsoluteSumPercentageCalculation ? 951 : 950;
        }

        public class Serializer : CompositeSerializer<SeriesNameWithPercentLabelCalculation>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // Member 0 holds the flag.
                RegisterMember<bool>(0u, nameof(UseAbsoluteSumPercentageCalculation));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Migration gives member 0 a default of true, so migrated data deserializes as the
                // absolute-sum variant.
                message.SetMigrationDefaultValue(0u, true);
            }
        }
    }
}
