/*
 * Produces a two-line data label: the series percentage, then the plotted value in parentheses on
 * the next line. The percentage comes from LabelCalculationModule.GetPercentForSeries, with the
 * instance's flag choosing the absolute-sum variant. The value comes from GetDataForSeries,
 * rendered as plain text. Instances compare by that flag alone, and the serializer persists only
 * that flag.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PercentWithActualValueLabelCalculation : ILabelCalculation
{
    /// <summary>
    /// Percentage builds a new instance on each read, while AbsoluteSumPercentage is a static field
    /// created once. Equals compares the flag, so two reads of Percentage are still equal.
    /// </summary>
    public static PercentWithActualValueLabelCalculation Percentage => new PercentWithActualValueLabelCalculation(false);
    public static PercentWithActualValueLabelCalculation AbsoluteSumPercentage = new PercentWithActualValueLabelCalculation(true);

    private PercentWithActualValueLabelCalculation(bool useAbsoluteSumPercentageCalculation)
    {
        UseAbsoluteSumPercentageCalculation=useAbsoluteSumPercentageCalculation;
    }

    public bool UseAbsoluteSumPercentageCalculation { get; }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var text = LabelCalculationModule.GetPercentForSeries(path, ambientContext, properties, calculations, UseAbsoluteSumPercentageCalculation);

        var plotted = LabelCalculationModule.GetDataForSeries(path, ambientContext, properties, calculations);
        var valueText = plotted.ToPlainText();

        // The composed label needs exactly one inline from the percent text, so any other shape of
        // percent text yields empty text.
        if (!text.IsSingleInline(out IInline run))
        {
            return Text.Empty;
        }

        // For example, a percent run reading 25% and a value text of 40 give 25%, a line break,
        // then (40).
        return Text.FromInlines(
            [
                run,
                new LineBreak(),
                new Dratanor.Data.Infrastructure.TextRun($"({valueText})", TextStyle.Empty),
            ]
        );
    }

    public override bool Equals(object? obj)
    {
        return obj is PercentWithActualValueLabelCalculation other
           && UseAbsoluteSumPercentageCalculation == other.UseAbsoluteSumPercentageCalculation;
    }

    /// <summary>
    /// Returns 3 or 4 depending on the flag, so instances that are equal under Equals always share
    /// a hash.
    /// </summary>
    public override int GetHashCode() => UseAbsoluteSumPercentageCalculation ? 3 : 4;

    public class Serializer : CompositeSerializer<PercentWithActualValueLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(PercentWithActualValueLabelCalculation.UseAbsoluteSumPercentageCalculation));
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // When stored data is migrated, member 0 defaults to true, which selects the
            // absolute-sum percentage.
            message.SetMigrationDefaultValue(0, true);
        }
    }
}
