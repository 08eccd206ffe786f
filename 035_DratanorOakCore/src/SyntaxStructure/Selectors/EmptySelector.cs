namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Matches when the data reached through the constraint is empty, not when it is missing.
/// </summary>
public class EmptySelector : ISyntaxNodeSelector
{
    private readonly DataPointerConstraint _constraint;

    public EmptySelector(DataPointerConstraint constraint)
    {
        _constraint = constraint;
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var data = DataPointer.GetData(path, ambientContext, _constraint);
        if (data == null) return false;

        // callers can turn off the no data input selector (which accepts empty data) and use
        // any constrained selector though. so we have to deal with no data coming in
        return data.IsEmpty;
    }
}
