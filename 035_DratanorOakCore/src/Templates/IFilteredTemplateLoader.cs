/*
 * Exposes templates as an observable whose emissions are asynchronous sequences of template
 * pointers.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Templates;

public interface IFilteredTemplateLoader
{
	IObservable<IAsyncEnumerable<ITemplatePointer>> Templates { get; }
}
