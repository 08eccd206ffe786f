/*
 * Streams the template list filtered by the chosen filter functions.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface IFilteredTemplateSourceService
{
	IObservable<FunctionalList<ITemplatePointer>> Templates(FilterFunction filterFunction);
}
