/*
 * Builds navigation predicates. With no current source every pointer passes; otherwise a pointer
 * passes only when its Source is the very same object as the crate's Source.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateNavigationFunction : ITemplateNavigationFunction
{
    public Func<ITemplatePointer, bool> BuildFilter(ITemplateNavigationFilter filter)
    {
        return template => IsMatch(template, filter);
    }

    public bool IsMatch(ITemplatePointer templatePointer, ITemplateNavigationFilter filter)
    {
        if (filter.CurrentSource is null)
        {
            return true;
        }
        return ReferenceEquals(templatePointer.Source, filter.CurrentSource.Source);
    }
}
