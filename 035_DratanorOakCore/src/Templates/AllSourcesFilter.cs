/*
 * Marker adjustment that clears navigation so templates from every source show.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class AllSourcesFilter : ITemplateFilterAdjustment
{
}
