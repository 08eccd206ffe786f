/*
 * Labels a series with its percentage alone, handing the whole computation to
 * LabelCalculationModule.GetPercentForSeries along with a flag that selects the absolute-sum
 * variant. The flag is the instance's only state: it decides equality and is the only member the
 * serializer stores.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PercentageLabelCalculation : ILabelCalculation
{
    /// <summary>
    /// Percentage yields a new instance on each read, while AbsoluteSumPercentage is a single
    /// static field. Equals compares only the flag, so both behave alike in comparisons.
    /// </summary>
    public static PercentageLabelCalculation Percentage => new PercentageLabelCalculation(false);
    public static PercentageLabelCalculation AbsoluteSumPercentage = new PercentageLabelCalculation(true);

    private PercentageLabelCalculation(bool useAbsoluteSumPercentageCalculation)
    {
        UseAbsoluteSumPercentageCalculation=useAbsoluteSumPercentageCalculation;
    }
    
    public bool UseAbsoluteSumPercentageCalculation { get; }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => LabelCalculationModule.GetPercentForSeries(path, ambientContext, properties, calculations, UseAbsoluteSumPercentageCalculation);


    public override bool Equals(object? obj)
    {
        return obj is PercentageLabelCalculation other
            && UseAbsoluteSumPercentageCalculation == other.UseAbsoluteSumPercentageCalculation;
    }

    /// <summary>
    /// One constant serves both flag values, which still agrees with Equals because equal instances
    /// share it.
    /// </summary>
    public override int GetHashCode() => 2;

    public class Serializer : CompositeSerializer<PercentageLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(PercentageLabelCalculation.UseAbsoluteSumPercentageCalculation));
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // Migrated data gets true for member 0, selecting the absolute-sum percentage.
            message.SetMigrationDefaultValue(0, true);
        }
    }
}
