namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The name the legend and its processes use for a page object that points at a plot definition.
/// </summary>
public interface IPlotReferencePageObject : IPlotDefinitionReference
{
}
