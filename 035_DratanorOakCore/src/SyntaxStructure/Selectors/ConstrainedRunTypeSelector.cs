using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Accepts when all of the constrained data pointed to by incoming paths (via
/// <see cref="DataPointerConstraint"/>) is a single inline element of runtype
/// <typeparamref name="TRun"/>.
/// </summary>
/// <typeparam name="TRun">The inline element <see cref="Type"/> to check for.</typeparam>
public sealed class ConstrainedRunTypeSelector<TRun> : ISyntaxNodeSelector
    where TRun : class, IInline
{
    private readonly DataPointerConstraint _constraint;

    public ConstrainedRunTypeSelector(DataPointerConstraint constraint) => _constraint = constraint;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // Null means the constraint found no data for this path, which counts as no match.
        var data = DataPointer.GetData(path, ambientContext, _constraint);
        if (data == null) return false;

        // callers can turn off the no data input selector (which accepts empty data) and use
        // any constrained selector though. so we have to deal with no data coming in
        return data.IsSingleInline<TRun>(out _);
    }
}
