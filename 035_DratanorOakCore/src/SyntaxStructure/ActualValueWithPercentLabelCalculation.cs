/*
 * Builds a two-line label from a series value and its percentage. The series data must be a single
 * number run, which is kept as is. It is followed by a line break and the percentage as plain text
 * in parentheses. A flag chooses which percentage calculation GetPercentForSeries uses, and
 * equality, hashing and serialization all follow that flag.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Implements a calculation that gets series number and percentage value.
/// </summary>
public sealed class ActualValueWithPercentLabelCalculation : ILabelCalculation
{
    /// <summary>
    /// True selects the absolute-sum percentage calculation, while Percentage gives a new instance
    /// with false on each read.
    /// </summary>
    public static ActualValueWithPercentLabelCalculation AbsoluteSumPercentage = new(true);

    public static ActualValueWithPercentLabelCalculation Percentage
    {
        get { return new ActualValueWithPercentLabelCalculation(false); }
    }

    private ActualValueWithPercentLabelCalculation(bool useAbsoluteSumPercentageCalculation)
    {
        UseAbsoluteSumPercentageCalculation = useAbsoluteSumPercentageCalculation;
    }

    public bool UseAbsoluteSumPercentageCalculation { get; }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        Text data = LabelCalculationModule.GetDataForSeries(path, ambientContext, properties, calculations);
        // The percentage is flattened to plain text, so any styling it carried does not appear
        // inside the parentheses.
        string percent = LabelCalculationModule.GetPercentForSeries(path, ambientContext, properties, calculations, UseAbsoluteSumPercentageCalculation).ToPlainText();

        // Data that is not exactly one number run, such as empty or multi-inline text, gives an
        // empty label even though the percent was already computed.
        if (!data.IsSingleInline(out NumberRun dataRun))
        {
            return Text.Empty;
        }

        return Text.FromInlines(
            ImmutableCollectionsMarshal.AsImmutableArray<IInline>(
            [
                dataRun,
                new LineBreak(),
                new TextRun(string.Concat("(", percent, ")"), TextStyle.Empty)
            ]));
    }

    public override bool Equals(object? obj)
        => obj is ActualValueWithPercentLabelCalculation other
        && other.UseAbsoluteSumPercentageCalculation == UseAbsoluteSumPercentageCalculation;

    /// <summary>
    /// There are two distinct hashes, one per flag value, consistent with Equals.
    /// </summary>
    public override int GetHashCode() => UseAbsoluteSumPercentageCalculation ? 4 : 3;

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public class Serializer : CompositeSerializer<ActualValueWithPercentLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(ActualValueWithPercentLabelCalculation.UseAbsoluteSumPercentageCalculation));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // During migration field 0 defaults to true, so migrated data without it gets the
            // absolute-sum variant.
            message.SetMigrationDefaultValue(fieldNumber: 0, defaultValue: true);
        }
    }
}
