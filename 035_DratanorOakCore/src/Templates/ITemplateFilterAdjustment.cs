namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A change to the template navigation filter, such as showing one source or all of them.
/// </summary>
public interface ITemplateFilterAdjustment
{
}
