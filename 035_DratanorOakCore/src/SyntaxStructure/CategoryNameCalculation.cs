/*
 * Label calculation that returns only the category name, delegating entirely to
 * LabelCalculationModule.GetNameForCategory with the label path and the ambient context; the
 * property and calculation collections go unused.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class CategoryNameCalculation :
    ILabelCalculation
{
    /// <summary>
    /// Returns a fresh object on each read; Equals treats every instance as equal, and the hash is
    /// a fixed 0 to match.
    /// </summary>
    public static CategoryNameCalculation Instance => new();

    private CategoryNameCalculation(
    )
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    )
    {
        return LabelCalculationModule.GetNameForCategory(path, ambientContext);
    }

    public override bool Equals(object? obj) => obj is CategoryNameCalculation;

    public override int GetHashCode() => 0;

    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<CategoryNameCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
