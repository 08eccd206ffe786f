/*
 * Lists the category and series key pairs of plot series annotations in a page object's syntax
 * tree that belong to one plot definition.
 */
using System.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes
{
	public static class ModifiablePageObjectResultExtensions
	{
		public static IEnumerable<(StructureDimensionKey CategoryKey, SeriesKey SeriesKey)> GetPlotCrossSections(this IModifiablePageObjectResult self, PlotDefinitionKey plotDefinitionKey)
		{
			// Keeps annotations produced by a PlotDefinitionProducer with the given key, then
			// drops pairs lacking a category key, so the ! unwrap cannot fail.
			return self.Package.SyntaxTree.RootPath()
				.GetDescendents<IPlotSeriesAnnotation>()
				.Where(x => x.Annotation.Producer is PlotDefinitionProducer producer && producer.PlotDefinitionKey == plotDefinitionKey)
				.Select(x => (CategoryKey: x.GetPlotCategoryKey(), x.Annotation.Key))
				.Where(x => x.CategoryKey.HasValue)
				.Select(x => (x.CategoryKey!.Value, x.Key));
		}
	}
}
